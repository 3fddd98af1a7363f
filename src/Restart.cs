using UnityEngine;

public class Restart : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}

	void OnClick()
	{
		// Loads by scene name; "Splash" must be in the build's scene list.
		Application.LoadLevel("Splash");
	}

}
