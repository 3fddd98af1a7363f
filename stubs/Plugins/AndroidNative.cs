// Stand-in for Android Native: notifications, native dialogs and messages, rating page, AdMob (no ad unless a test makes one).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnionAssets.FLE;

public class AndroidNotificationManager : SA_Singleton<AndroidNotificationManager> {
	int lastId;

	public event Action<int> OnNotificationIdLoaded = delegate { };

	public int ScheduleLocalNotification(string title, string message, int seconds) {
		Debug.Log("[Notification] scheduled in " + seconds + " s: " + title + " - " + message);
		return ++lastId;
	}

	public void CancelAllLocalNotifications() { Debug.Log("[Notification] all cancelled"); }

	// The app was not launched from a notification here: answers -1.
	public void LocadAppLaunchNotificationId() { PluginStubs.Later(() => OnNotificationIdLoaded(-1)); }
}

// Printed; waits until the player answers with AndroidDialog.Answer(yes), which raises "complete" with the AndroidDialogResult as an int.
public class AndroidDialog : EventDispatcher {
	public static readonly List<AndroidDialog> Open = new List<AndroidDialog>();
	protected int yes = 0, no = 1; // AndroidDialogResult.YES, NO

	public static AndroidDialog Create(string title, string message) { return Show(new AndroidDialog(), title, message); }

	protected static T Show<T>(T dialog, string title, string message) where T : AndroidDialog {
		Debug.Log("[Dialog] " + title + ": " + message + " (answer yes|no)");
		Open.Add(dialog);
		return dialog;
	}

	// Answers the newest open dialog; false when none is open.
	public static bool Answer(bool yes) {
		if (Open.Count == 0) return false;
		AndroidDialog d = Open[Open.Count - 1];
		Open.RemoveAt(Open.Count - 1);
		d.dispatch("complete", yes ? d.yes : d.no);
		return true;
	}
}

public class AndroidRateUsPopUp : AndroidDialog {
	public static AndroidRateUsPopUp Create(string title, string message, string url) {
		return Show(new AndroidRateUsPopUp { yes = 2, no = 4 }, title, message); // AndroidDialogResult.RATED, DECLINED
	}
}

public class AndroidMessage : EventDispatcher {
	public static AndroidMessage Create(string title, string message) {
		Debug.Log("[Message] " + title + ": " + message);
		return new AndroidMessage();
	}
}

public static class AN_PoupsProxy {
	public static void showMessage(string title, string message) { AndroidMessage.Create(title, message); }
}

public static class AndroidNativeUtility {
	public static void HidePreloader() { }
	public static void OpenAppRatingPage(string url) { Debug.Log("[Rating page] " + url); }
}

public class AndroidAdMobController : SA_Singleton<AndroidAdMobController> {
	bool available;

	public void Init(string adUnitId) { }
	public void SetInterstisialsUnitID(string unitId) { }
	public void AddKeyword(string keyword) { }
	public void TagForChildDirectedTreatment(bool tag) { }

	public void LoadInterstitialAd() {
		PluginStubs.Later(() => dispatch(available ? "on_interstitial_ad_loaded" : "on_interstitial_ad_failed_loading"));
	}

	public void ShowInterstitialAd() {
		if (!available) return;
		available = false;
		PluginStubs.Later(() => {
			Debug.Log("[AdMob] interstitial shown to its end");
			dispatch("on_interstitial_ad_opened");
			dispatch("on_interstitial_ad_closed");
		});
	}

	// For tests: one interstitial becomes available (and is reported loaded).
	public void MakeAdAvailableForTest() {
		available = true;
		LoadInterstitialAd();
	}
}
