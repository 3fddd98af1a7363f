/*
 * Fits a scroll view to the screen's aspect against a 2000-unit height in a 1125-wide space. The
 * grid and the panel, or its tween target, shift by half the difference, and the clip shrinks by
 * all of it.
 */
using UnityEngine;

public class ScrollViewFixer : MonoBehaviour {

	public Transform Grid;
	UIPanel scrollView;
	TweenPosition tween;

	// Use this for initialization
	void Start () {
		scrollView = GetComponent<UIPanel>();
		tween = GetComponent<TweenPosition>();

		int height = Screen.height;
		int width = Screen.width;

		// On a 1536 x 2048 screen realHeight is 1500 and deltaHeight 500: grid down 250, panel up
		// 250, clip 500 shorter.
		float realHeight = 1125f*Screen.height/Screen.width;
		float deltaHeight = (2000-realHeight);

		Grid.localPosition = new Vector3(Grid.localPosition.x, Grid.localPosition.y - (deltaHeight/2), Grid.localPosition.z);

		if(tween==null)
			scrollView.transform.localPosition = new Vector3(scrollView.transform.localPosition.x, scrollView.transform.localPosition.y + (deltaHeight/2), scrollView.transform.localPosition.z);
		else {
			tween.to = new Vector3(tween.to.x, tween.to.y + (deltaHeight/2), tween.to.z);
		}

		scrollView.baseClipRegion = new Vector4(scrollView.baseClipRegion.x,scrollView.baseClipRegion.y,scrollView.baseClipRegion.z,scrollView.baseClipRegion.w - deltaHeight);
	}
	
	// Update is called once per frame
	void Update () {

	}
}
