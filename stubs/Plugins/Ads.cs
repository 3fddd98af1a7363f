// Stand-in for the ad SDKs (AdColony, Chartboost, Vungle, AdBuddiz, Presage): no ad is ever available unless a test's own call makes one.
using System;
using UnityEngine;

namespace AdColony {
	public static class ADCAdManager {
		static string availableZone;
		static Action videoStarted;
		static Action<bool, string> availabilityChange;
		static Action<bool, string, int> v4vcResult;

		public static void AddOnVideoStartedMethod(Action method) { videoStarted += method; }
		public static void AddOnAdAvailabilityChangeMethod(Action<bool, string> method) { availabilityChange += method; }
		public static void AddOnV4VCResultMethod(Action<bool, string, int> method) { v4vcResult += method; }
		public static void RemoveOnVideoStartedMethod(Action method) { videoStarted -= method; }
		public static void RemoveOnAdAvailabilityChangeMethod(Action<bool, string> method) { availabilityChange -= method; }
		public static void RemoveOnV4VCResultMethod(Action<bool, string, int> method) { v4vcResult -= method; }
		public static string GetZoneIdByKey(string zoneKey) { return zoneKey; }
		public static bool IsVideoAvailableByZoneKey(string zoneKey) { return availableZone == zoneKey; }

		public static void ShowVideoAdByZoneKey(string zoneKey, bool showPrePopup, bool showPostPopup) {
			if (availableZone != zoneKey) return;
			availableZone = null;
			PluginStubs.Later(() => {
				Debug.Log("[AdColony] video played to its end");
				if (availabilityChange != null) availabilityChange(false, zoneKey);
				if (videoStarted != null) videoStarted();
				// This stub always reports a reward of 500 "coins", whatever the zone; AdColony's
				// V4VC callback passes the currency name and amount set for that zone.
				if (v4vcResult != null) v4vcResult(true, "coins", 500);
			});
		}

		// For tests: one video becomes available in that zone.
		public static void MakeAdAvailableForTest(string zoneKey) {
			availableZone = zoneKey;
			PluginStubs.Later(() => { if (availabilityChange != null) availabilityChange(true, zoneKey); });
		}

		internal static void Clear() { availableZone = null; videoStarted = null; availabilityChange = null; v4vcResult = null; }
	}
}

namespace ChartboostSDK {
	public class CBLocation {
		public static readonly CBLocation Default = new CBLocation("Default");
		readonly string name;

		CBLocation(string name) { this.name = name; }
		public override string ToString() { return name; }
	}

	public enum CBImpressionError { Internal, NoAdFound }

	public static class CBExternal {
		/// <summary>
		/// This stub always returns false; in Chartboost it returns true when a shown ad used the
		/// back press.
		/// </summary>
		public static bool onBackPressed() { return false; }
	}

	public static class Chartboost {
		static bool available;
		public static event Action<CBLocation> didDisplayInterstitial, didClickInterstitial, didDismissInterstitial, didCloseInterstitial;
		public static event Func<CBLocation, bool> shouldDisplayInterstitial;
		public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial;

		public static bool hasInterstitial(CBLocation location) { return available; }

		public static void cacheInterstitial(CBLocation location) {
			if (!available) PluginStubs.Later(() => { if (didFailToLoadInterstitial != null) didFailToLoadInterstitial(location, CBImpressionError.NoAdFound); });
		}

		public static void showInterstitial(CBLocation location) {
			if (!available) { cacheInterstitial(location); return; }
			available = false;
			PluginStubs.Later(() => {
				if (shouldDisplayInterstitial != null && !shouldDisplayInterstitial(location)) return;
				Debug.Log("[Chartboost] interstitial shown to its end");
				if (didDisplayInterstitial != null) didDisplayInterstitial(location);
				if (didDismissInterstitial != null) didDismissInterstitial(location);
				if (didCloseInterstitial != null) didCloseInterstitial(location);
			});
		}

		// For tests: one interstitial becomes available.
		public static void MakeAdAvailableForTest() { available = true; }

		internal static void Clear() {
			available = false;
			didDisplayInterstitial = didClickInterstitial = didDismissInterstitial = didCloseInterstitial = null;
			shouldDisplayInterstitial = null;
			didFailToLoadInterstitial = null;
		}
	}
}

public static class Vungle {
	static bool available;
	public static event Action onAdStartedEvent, onCachedAdAvailableEvent;
	public static event Action<double, double> onAdViewedEvent;

	/// <summary>
	/// This stub ignores both IDs and does nothing; Vungle's init starts its SDK. Here an ad comes
	/// only from MakeAdAvailableForTest.
	/// </summary>
	public static void init(string androidAppId, string iosAppId) { }
	public static bool isAdvertAvailable() { return available; }
	public static void setSoundEnabled(bool isEnabled) { }
	public static void displayAdvert(bool showCloseButtonOnIncentivized) { Play(); }
	public static void displayIncentivizedAdvert(bool showCloseButton, string user) { Play(); }

	static void Play() {
		if (!available) return;
		available = false;
		PluginStubs.Later(() => {
			Debug.Log("[Vungle] ad watched to its end");
			if (onAdStartedEvent != null) onAdStartedEvent();
			// This stub always reports 30 seconds watched out of 30; Vungle passes the real
			// watched and total durations.
			if (onAdViewedEvent != null) onAdViewedEvent(30, 30);
		});
	}

	// For tests: one ad becomes available (and is reported cached).
	public static void MakeAdAvailableForTest() {
		available = true;
		PluginStubs.Later(() => { if (onCachedAdAvailableEvent != null) onCachedAdAvailableEvent(); });
	}

	internal static void Clear() { available = false; onAdStartedEvent = onCachedAdAvailableEvent = null; onAdViewedEvent = null; }
}

public static class AdBuddizBinding {
	public enum ABLogLevel { Info, Error, Silent }

	public static void SetLogLevel(ABLogLevel level) { }
	public static void SetAndroidPublisherKey(string key) { }
	public static void SetIOSPublisherKey(string key) { }
	/// <summary>
	/// This stub does nothing here; AdBuddiz fetches ads to cache. Readiness comes only from
	/// MakeAdAvailableForTest.
	/// </summary>
	public static void CacheAds() { }
	public static bool IsReadyToShowAd() { return AdBuddizManager.ready; }

	public static void ShowAd() {
		bool shown = AdBuddizManager.ready;
		AdBuddizManager.ready = false;
		PluginStubs.Later(() => AdBuddizManager.Answer(shown));
	}

	// For tests: one ad becomes ready (and is reported cached).
	public static void MakeAdAvailableForTest() {
		AdBuddizManager.ready = true;
		PluginStubs.Later(() => AdBuddizManager.Answer(null));
	}
}

public static class AdBuddizManager {
	internal static bool ready;
	public static event Action<string> didFailToShowAd;
	public static event Action didCacheAd, didShowAd, didClick, didHideAd;

	internal static void Answer(bool? shown) {
		if (shown == null) { if (didCacheAd != null) didCacheAd(); }
		else if (shown == false) { if (didFailToShowAd != null) didFailToShowAd("NO_MORE_AVAILABLE_ADS"); }
		else {
			Debug.Log("[AdBuddiz] ad shown to its end");
			if (didShowAd != null) didShowAd();
			if (didHideAd != null) didHideAd();
		}
	}

	internal static void Clear() { ready = false; didFailToShowAd = null; didCacheAd = didShowAd = didClick = didHideAd = null; }
}

public static class WPresage {
	public interface IADHandler {
		void OnAdNotFound();
		void OnAdFound();
		void OnAdClosed();
	}

	static bool available;

	public static void Initialize() { }

	public static void AdToServe(string type, IADHandler handler) {
		bool found = available;
		available = false;
		PluginStubs.Later(() => {
			if (!found) { handler.OnAdNotFound(); return; }
			Debug.Log("[Presage] ad shown to its end");
			handler.OnAdFound();
			handler.OnAdClosed();
		});
	}

	// For tests: the next AdToServe finds an ad.
	public static void MakeAdAvailableForTest() { available = true; }

	internal static void Clear() { available = false; }
}
