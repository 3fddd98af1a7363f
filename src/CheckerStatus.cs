using UnityEngine;

/// <summary>
/// A line segment from piece from to piece to (null while the end is open) in color. isHint marks
/// a segment laid by the Solution item.
/// </summary>
public class CheckerStatus : MonoBehaviour {
	public string color;
	public Transform from;
	public Transform to;
	public bool isHint;

	Color spriteColor;
	int layer;

	void Awake() {
		spriteColor = GetComponent<UISprite>().color;
		layer = gameObject.layer;
	}

	/// <summary>
	/// Clears the segment for the pool and undoes the red blocker tint and the "Deleted" layer.
	/// </summary>
	public void Reset() {
		color = string.Empty;
		from = null;
		to = null;
		isHint = false;
		GetComponent<UISprite>().color = spriteColor;
		gameObject.layer = layer;
	}
}
