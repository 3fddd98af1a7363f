/*
 * Moves this object sideways against its parent's motion for a parallax effect. Update takes the
 * parent's x offset from startPosition, scales it by 100 and parallaxCoefficient, and sets that as
 * local x, keeping y and z.
 */
using UnityEngine;

public class Parallax : MonoBehaviour 
{
	public enum BasedOn
	{
		ScrollViewLength,
		ScreenCamera,
	}
	public BasedOn basedOn;
	public float parallaxCoefficient;

	public Vector3 startPosition;
	public Vector3 currentPosition;
	public float diffx;
	Transform myTransform;
	Transform parentTransform;
	// Use this for initialization
	void Start () 
	{
		if (basedOn == BasedOn.ScrollViewLength)
			startPosition = transform.parent.position;
		else
			startPosition = new Vector3 (7.5f, 1125f * Screen.height / Screen.width, 0f);
		parentTransform = transform.parent;
		myTransform = transform;
	}
	
	// Update is called once per frame
	void Update () 
	{
		currentPosition = parentTransform.position;
		// A parent moving from x 7.5 to 7.0 with a coefficient of 0.2 gives local x 0.5 × 100 ×
		// 0.2 = 10.
		diffx = (startPosition.x - currentPosition.x)*100*parallaxCoefficient;
		myTransform.localPosition = new Vector3(diffx,myTransform.localPosition.y, myTransform.localPosition.z);
	}
}
