using UnityEngine;

public class ParticleLayer : MonoBehaviour {

	public string LayerName;

	// Use this for initialization
	void Start () 
	{
		// Draws the particles on the named sorting layer, behind sorting order 0.
		particleSystem.renderer.sortingLayerName = LayerName;
		particleSystem.renderer.sortingOrder = -1;	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
