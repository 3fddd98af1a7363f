using UnityEngine;

/// <summary>
/// Keeps a ring slightly larger than the sphere on every axis.
/// </summary>
public class SphereRing : MonoBehaviour 
{
	public Transform sphere;
	public float thick;
	
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		// thick is in hundredths of a unit: a thick of 5 on a sphere scaled 1 gives 1.05.
		transform.localScale = 
			new Vector3(sphere.localScale.x+thick/100,sphere.localScale.y+thick/100,sphere.localScale.z+thick/100);
	}
}
