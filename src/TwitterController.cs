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
		StartCoroutine(FacebookController.PostScreenshot(screenshot => SPTwitter.instance.Post(text, screenshot)));
	}
}
