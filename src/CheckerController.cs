using UnityEngine;

/// <summary>
/// On a line segment: collide is true while it overlaps another segment.
/// </summary>
public class CheckerController : MonoBehaviour {
	public bool collide;

	void OnTriggerEnter(Collider other) {
		if (other.GetComponent<CheckerController>()) collide = true;
	}

	void OnTriggerExit(Collider other) {
		if (other.GetComponent<CheckerController>()) collide = false;
	}
}
