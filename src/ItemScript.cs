using UnityEngine;

public class ItemScript : MonoBehaviour {
	public TweenAlpha nav;
	public UIPanel panel;
	// Use this for initialization
	void Start () {
		panel = GetComponent<UIPanel>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Fades nav out from the panel's current alpha so there is no jump. Release does nothing.
	/// </summary>
	void OnPress(bool pressed){
		if(pressed){
			nav.from = panel.alpha;
			nav.to = 0;
			nav.delay = 0;
			nav.enabled = true;
			nav.ResetToBeginning();
		}
	}
}
