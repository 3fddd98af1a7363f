using UnityEngine;
using System.Collections;

/// <summary>
/// Shares a screenshot on Twitter.
/// </summary>
public class TwitterController : MonoBehaviour {

	private static TwitterController instance;

	public static TwitterController Instance {
		get {
			return instance;
		}
	}

	void Awake() {
		instance = this;
	}

	/// <summary>
	/// ShareHighScore has moved the pop-ups out of the picture; they are put back once it is
	/// posted.
	/// </summary>
	public void PostNativeScreenshot(string text) {
		StartCoroutine(PostScreenshot(text));
	}

	IEnumerator PostScreenshot(string text) {
		yield return new WaitForEndOfFrame();
		Texture2D screenshot = new Texture2D(Screen.width, Screen.height);
		screenshot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
		screenshot.Apply();
		SPTwitter.instance.Post(text, screenshot);

		GameObjectHelper.Instance.NotifHighScore.transform.localPosition = GameObjectHelper.Instance.TNotifHighScore;
		GameObjectHelper.Instance.NotifPopUpFade.transform.localPosition = GameObjectHelper.Instance.TNotifPopUpFade;
		GameObjectHelper.Instance.SaleIcon.transform.localPosition = GameObjectHelper.Instance.TSaleIcon;
		GameObjectHelper.Instance.containerSocial.alpha = 1f;
	}
}
