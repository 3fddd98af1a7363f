using UnityEngine;

public class ZoomBG : MonoBehaviour {
	
	private Transform myTransform;
	// Use this for initialization
	void Start () {
		myTransform = transform;
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	void OnEnable(){
		Debug.LogWarning("ZOOM");
	}
	
	void OnDisable(){
		// Resets scale on disable so the next enable starts unzoomed.
		myTransform.localScale = new Vector3(1, 1, 1);
		Debug.LogWarning("ZOOM FALSE");
	}

}
