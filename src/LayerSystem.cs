using UnityEngine;

public class LayerSystem : MonoBehaviour {
	public string LayerName;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Prints the attached renderer to the console every frame.
		print(renderer);
	}
}
