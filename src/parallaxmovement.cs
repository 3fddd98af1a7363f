/*
 * After delay seconds, moves every object but the first upward by its own speed each frame, until
 * the first object's local y reaches YTo.
 */
using UnityEngine;
using System.Collections;

public class ParallaxMovement : MonoBehaviour
{
	public float YTo;
	public Transform[] Object;
	public float[] speed;
	public float delay;
	// Use this for initialization
	void Start ()
	{
		StartCoroutine("ParallaxStart");
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	IEnumerator ParallaxStart()
	{
		yield return new WaitForSeconds(delay);

		while(Object[0].transform.localPosition.y < YTo)
		{
			// Index 0 serves only as the stop check. speed[i] is added per frame, not per second,
			// so the rate follows the frame rate.
			int i = 1;

			while(i< Object.Length)
			{
				
				Object[i].transform.localPosition = new Vector3(Object[i].transform.localPosition.x,Object[i].transform.localPosition.y + speed[i],Object[i].transform.localPosition.z);
				i++;
			}

			yield return null;
		}
	}
}
