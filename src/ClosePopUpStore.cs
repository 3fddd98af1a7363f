using UnityEngine;

public class ClosePopUpStore : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	private void OnClick(){
		// Hides the no-ads pop-up whatever the current game state is.
		GameObjectHelper.Instance.ShowNoAdsPop (false);
	}
}
