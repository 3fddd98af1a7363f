/*
 * After UICenterOnChild finishes centering a page, and only while the scroll view is enabled,
 * restarts that page's Nav fade from its panel's current alpha up to 1.
 */
using UnityEngine;

public class ScrollViewCallback : MonoBehaviour {

	UICenterOnChild ui;

	public TweenAlpha nav;
	public UIPanel panel;
	public UIScrollView scrollview;

	// Use this for initialization
	void Start () {
		ui = GetComponent<UICenterOnChild>();
		ui.onFinished += Ini;
	}
	
	// Update is called once per frame
	void Update () {
		

	}

	void Ini() {
		if(scrollview.enabled) {
			// nav and panel are found again on each call, replacing any inspector values.
			nav = ui.centeredObject.transform.FindChild("Panel/DeviceResolutionAdjuster/Nav").
				GetComponent<TweenAlpha>();
			panel = ui.centeredObject.transform.FindChild("Panel/DeviceResolutionAdjuster/Nav").GetComponent<UIPanel>();
			nav.from = panel.alpha;
			nav.to = 1.0f;
			nav.delay = 0f;
			nav.enabled = true;
			nav.ResetToBeginning();
		}
	}


}
