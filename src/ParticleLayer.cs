using UnityEngine;

public class ParticleLayer : MonoBehaviour {

	public string LayerName;

	// Use this for initialization
	void Start () 
	{
		// Draws the particles behind sorting order 0.
		particleSystem.renderer.sortingOrder = -1;	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
