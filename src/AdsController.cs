/*
 * Picks and shows ads across several networks. Each network's readiness comes from its SDK, either
 * as a flag set in callbacks or as a direct query, and each has a timer that Update advances in
 * real time. AdCheck, AdCheck2 and AdIncentive walk an order of network codes and stop at the
 * first network whose check finds its wait elapsed and an ad ready; that check starts the ad
 * itself. Display or start callbacks reset that network's timer and the global counters, and some
 * save the current GameState before an ad and restore it afterwards. Defaults set in Awake are
 * replaced by server settings requested one second after Start, and bind copies either set into
 * the timer fields.
 */
using UnityEngine;
using System.Collections;
using UnionAssets.FLE;
using AdColony;
using ChartboostSDK;
using System.Collections.Generic;
using LitJson;

public class AdsController : MonoBehaviour {

	private const string MY_BANNERS_AD_UNIT_ID = "";
	private const string MY_INTERSTISIALS_AD_UNIT_ID = "YOUR_ADMOB_INTERSTITIAL_UNIT_ID";
	
	private const string VUNGLE_ANDROID_APP_ID = "YOUR_VUNGLE_ANDROID_APP_ID";
	private const string VUNGLE_IOS_APP_ID = "YOUR_VUNGLE_IOS_APP_ID";
	

	private static AdsController instance;
	 
	public AdSetting settings;
	private float lastTime;

	/// <summary>
	/// Global gate used by AdCheck and AdCheck2: an ad may be tried once the unit counter reaches
	/// its limit or the timer reaches GlobalAdTime, and the stage counter has reached its limit.
	/// Shown-ad callbacks set the two counters and the timer back to 0.
	/// </summary>
	public int GlobalAdUnitLimit;
	public int GlobalAdUnitCounter;
	public int GlobalMinStageLimit;
	public int GlobalMinStageCounter;
	public float GlobalAdTime;
	public float GlobalAdTimer;

	/// <summary>
	/// Per-network state: each Time field is the minimum number of seconds since that network's
	/// last shown ad, and it is compared against the matching Timer that Update grows.
	/// </summary>
	public bool AdmobIsInterstisialsAdReady;
	public float AdmobTime;
	public float AdmobTimer;
	public bool isAdmobStarted;

	public bool VungleIsVideoReady;
	public float VungleTime;
	public float VungleTimer;
	/// <summary>
	/// Balance reward for a Vungle view that CheckVungleIncentive accepts.
	/// </summary>
	private const decimal VungleIncentive = 500;

	public bool ADCIsIncentive;
	public bool ADCIsVideoReady;
	public bool ADCIsVideoIncentiveReady;
	public float ADCTime;
	public float ADCTimer;
	private const decimal ADCIncentive = 500;

	public float AdBuddizTime;
	public float AdBuddizTimer;

	public float CBTime;
	public float CBTimer;

	public const decimal OguryIncentive = 500;

	private GameState _lastState;
	/// <summary>
	/// GameState saved before a Vungle or Ogury ad takes over the screen; HandleonAdViewedEvent
	/// puts _lastVungle back.
	/// </summary>
	public GameState _lastVungle;
	public GameState _lastOgury;
	/// <summary>
	/// Set by the Ogury branches to the entries left in the order list from the Ogury entry on,
	/// with Ogury codes removed.
	/// </summary>
	public List<int> oguryCut;
	public string oguryAdLocation;

	/// <summary>
	/// Counts ads started through AdCheck and AdIncentive; AdCheck2 leaves it unchanged.
	/// </summary>
	public int AdShown;

	/// <summary>
	/// A second instance logs and is destroyed before its Start subscribes to the ad networks; only
	/// the first becomes Instance and gets settings.
	/// </summary>
	void Awake(){
		if(instance != null){
			Debug.LogError("Multiple instances");
			Destroy(this);
			return;
		}
		instance = this;
		// settings must exist before defaults, because defaults writes its arrays into it and then
		// bind reads them.
		instance.settings = new AdSetting();
		instance.defaults();
	}


	public static AdsController Instance{
		get{
			return instance;
		}
	}

	public void OnApplicationQuit(){
		// With the static cleared, an Awake after this point becomes the instance instead of being
		// destroyed as a duplicate.
		instance = null;
	}

	public void defaults(){
		// Worked values through bind: AdMob waits 30 s, Vungle 350 s, AdColony 1200 s, and
		// AdBuddiz and Chartboost 30 s each; the global gate is 250 s, 2 stages or 20 units. p1
		// and p2 are the orders AdCheck and AdIncentive walk, using network codes 0 AdMob, 1
		// Vungle, 2 AdColony, 3 AdBuddiz, 4 Chartboost and 5 Ogury.
		settings.p1 = new int[]{5,1,2,4,3,0};
		settings.p2 = new int[]{5,1,2};
		settings.t = new int[]{30,350,1200,30,30};
		settings.f = new int[]{0,0,0,0,0};
		settings.o = new int[]{250,2,20};
		bind();
	}

	/// <summary>
	/// Index i of t and of f belongs to the same network. The f entries are added to the running
	/// timers, except Chartboost's, which is assigned. Each call, including the one after the
	/// server load, therefore moves those timers forward by that many seconds.
	/// </summary>
	public void bind(){
		AdmobTime = settings.t[0];
		AdmobTimer += settings.f[0];
		VungleTime = settings.t[1];
		VungleTimer += settings.f[1];
		ADCTime = settings.t[2];
		ADCTimer += settings.f[2];
		AdBuddizTime = settings.t[3];
		AdBuddizTimer += settings.f[3];
		CBTime = settings.t[4];
		CBTimer = settings.f[4];

		GlobalAdTime = settings.o[0];
		GlobalMinStageLimit = settings.o[1];
		GlobalAdUnitLimit = settings.o[2];
	}

	public void Start(){
		// Until the server reply arrives, the defaults set in Awake stay in effect.
		Invoke("load",1);
		lastTime = Time.realtimeSinceStartup;

		WPresage.Initialize();

		SA_Singleton<AndroidAdMobController>.instance.Init (string.Empty);
		// ReloadAdmob runs five seconds later, so the unit ID and targeting set on the next lines
		// are already in place when the first interstitial is requested.
		Invoke("ReloadAdmob",5f);
		SA_Singleton<AndroidAdMobController>.instance.SetInterstisialsUnitID( MY_INTERSTISIALS_AD_UNIT_ID );
		SA_Singleton<AndroidAdMobController>.instance.AddKeyword("game");
		SA_Singleton<AndroidAdMobController>.instance.TagForChildDirectedTreatment(false);

		
		// These two listeners keep AdmobIsInterstisialsAdReady current, and AdmobCheck shows an ad
		// only while it is true.
		SA_Singleton<AndroidAdMobController>.instance.addEventListener("on_interstitial_ad_loaded", OnInterstisialsLoaded);
		SA_Singleton<AndroidAdMobController>.instance.addEventListener("on_interstitial_ad_opened", OnInterstisialsOpen);
		
		StartCoroutine("InitVungle");

		ADCAdManager.AddOnVideoStartedMethod(onVideoStarted);
		ADCAdManager.AddOnAdAvailabilityChangeMethod(onAdAvailabilityChange);
		ADCAdManager.AddOnV4VCResultMethod(CheckADCIncentive);
		
		AdBuddizBinding.SetLogLevel(AdBuddizBinding.ABLogLevel.Info);
		AdBuddizBinding.SetAndroidPublisherKey("YOUR_ADBUDDIZ_ANDROID_PUBLISHER_KEY");
		AdBuddizBinding.SetIOSPublisherKey("YOUR_ADBUDDIZ_IOS_PUBLISHER_KEY");
		AdBuddizBinding.CacheAds();
		
		AdBuddizManager.didFailToShowAd += DidFailToShowAd;
		AdBuddizManager.didCacheAd += DidCacheAd;
		AdBuddizManager.didShowAd += DidShowAd;
		AdBuddizManager.didClick += DidClick;
		AdBuddizManager.didHideAd += DidHideAd;

		Chartboost.didDisplayInterstitial += didDisplayInterstitial;
		Chartboost.shouldDisplayInterstitial += shouldDisplayInterstitial;
		Chartboost.didClickInterstitial += didClickInterstitial;
		Chartboost.didDismissInterstitial += didDismissInterstitial;
		Chartboost.didCloseInterstitial += didCloseInterstitial;
		// First Chartboost cache request, five seconds in; didDisplayInterstitial schedules the
		// later ones.
		Invoke("ReloadCB",5);
	}

	/// <summary>
	/// The ad networks outlive the scene: a reloaded scene's controller subscribes anew, so this one
	/// lets go of what Start and InitVungle subscribed.
	/// </summary>
	void OnDestroy(){
		SA_Singleton<AndroidAdMobController>.instance.removeEventListener("on_interstitial_ad_loaded", OnInterstisialsLoaded);
		SA_Singleton<AndroidAdMobController>.instance.removeEventListener("on_interstitial_ad_opened", OnInterstisialsOpen);
		Vungle.onAdStartedEvent -= HandleonAdStartedEvent;
		Vungle.onCachedAdAvailableEvent -= HandleonCachedAdAvailableEvent;
		Vungle.onAdViewedEvent -= HandleonAdViewedEvent;
		ADCAdManager.RemoveOnVideoStartedMethod(onVideoStarted);
		ADCAdManager.RemoveOnAdAvailabilityChangeMethod(onAdAvailabilityChange);
		ADCAdManager.RemoveOnV4VCResultMethod(CheckADCIncentive);
		AdBuddizManager.didFailToShowAd -= DidFailToShowAd;
		AdBuddizManager.didCacheAd -= DidCacheAd;
		AdBuddizManager.didShowAd -= DidShowAd;
		AdBuddizManager.didClick -= DidClick;
		AdBuddizManager.didHideAd -= DidHideAd;
		Chartboost.didDisplayInterstitial -= didDisplayInterstitial;
		Chartboost.shouldDisplayInterstitial -= shouldDisplayInterstitial;
		Chartboost.didClickInterstitial -= didClickInterstitial;
		Chartboost.didDismissInterstitial -= didDismissInterstitial;
		Chartboost.didCloseInterstitial -= didCloseInterstitial;
	}

	void load(){
		// Only exceptions raised while building or sending the request land here; the reply is
		// handled later in OnAdSettingLoaded.
		try{
			REST rest = new REST();
			rest.endpoint = "/load";
			rest.Method = HTTPMethod.GET;
			rest.OnCompleted += OnAdSettingLoaded;
			rest.SendAsync();
		}catch{
			print("FATAL ERROR");
		}
	}
	
	/// <summary>
	/// check for any updates
	/// </summary>
	void OnAdSettingLoaded(int statusCode, string response, object args= null)
	{
		// Parsing and bind are queued onto Loom's main-thread queue, so they run on the same
		// thread as Update and the ad checks. The whole settings object is replaced.
		Loom.QueueOnMainThread(()=>
		                       					 {
			print("ad setting loaded");
			settings = JsonMapper.ToObject<AdSetting>(response);
			bind();
			return;
		});
	}
	
	/// <summary>
	/// Runs one frame after Start, then initializes Vungle and subscribes its three events, which
	/// OnDestroy removes.
	/// </summary>
	IEnumerator InitVungle()
	{
			yield return null;
			Vungle.init( VUNGLE_ANDROID_APP_ID, VUNGLE_IOS_APP_ID);
			
			Vungle.onAdStartedEvent += HandleonAdStartedEvent;
			
			Vungle.onCachedAdAvailableEvent += HandleonCachedAdAvailableEvent;
			
			Vungle.onAdViewedEvent += HandleonAdViewedEvent;
	}
	
	void Update(){
		// Every timer gets the same real-time delta, so the timers keep running while
		// Time.timeScale is 0. The show and start callbacks set them back to 0.
		AdmobTimer += Time.realtimeSinceStartup-lastTime;
		VungleTimer += Time.realtimeSinceStartup-lastTime;
		ADCTimer += Time.realtimeSinceStartup-lastTime;
		GlobalAdTimer += Time.realtimeSinceStartup-lastTime;
		AdBuddizTimer += Time.realtimeSinceStartup-lastTime;
		CBTimer += Time.realtimeSinceStartup-lastTime;

		lastTime = Time.realtimeSinceStartup;
	}

	public AdsType AdCheck (int[] d = null){
		// A stored showAdvertisement of 0 turns off automatic ads here before any network is
		// queried.
		if(GameData.Instance.data.showAdvertisement == 0){
			return AdsType.NONE;
		}
		
		d = d == null ? settings.p1 : d;
		// With the defaults, the gate passes after 2 stages and 250 seconds since the last shown
		// ad, even with the unit counter at 0. On the main menu it always passes.
		if(((GlobalAdUnitCounter >= GlobalAdUnitLimit || GlobalAdTimer >= GlobalAdTime) && GlobalMinStageCounter >= GlobalMinStageLimit) || GameObjectHelper.Instance.isMainMenu){
			// Each Check method starts its ad itself when it returns true, so the first passing
			// network in d wins and the loop returns at once.
			for (int i = 0; i < d.Length; ++i) {
				int t = d[i];
				if(t == 0){
					print ("checking admob");
					if(AdmobCheck()){
						Instance.AdShown++;
						GA.API.Design.NewEvent("Ads:Success:AdMob:"+(GameObjectHelper.Instance.isMainMenu ? "Main" : "Auto"), 1f);
						return AdsType.Admob;
					}
					
				}else if(t == 1){
					print ("checking vungle");
					if(VungleCheck()){
						Instance.AdShown++;
						GA.API.Design.NewEvent("Ads:Success:Vungle:"+(GameObjectHelper.Instance.isMainMenu ? "Main" : "Auto"), 1f);
						return AdsType.Vungle;
					}
					
				}else if (t==2){
					if(ADCCheck()){
						print("checking adc");
						Instance.AdShown++;
						GA.API.Design.NewEvent("Ads:Success:AdColony:"+(GameObjectHelper.Instance.isMainMenu ? "Main" : "Auto"), 1f);
						return AdsType.AdColony;
					}
				}else if (t==3){
					print ("checking adbuddiz");
					if(AdBuddizCheck()){
						Instance.AdShown++;
						GA.API.Design.NewEvent("Ads:Success:AdBuddiz:"+(GameObjectHelper.Instance.isMainMenu ? "Main" : "Auto"), 1f);
						return AdsType.AdBuddiz;
					}
				}else if (t==4){
					print ("checking chartboost");
					if(CBCheck()){
						Instance.AdShown++;
						GA.API.Design.NewEvent("Ads:Success:ChartBoost:"+(GameObjectHelper.Instance.isMainMenu ? "Main" : "Auto"), 1f);
						return AdsType.Chartboost;
					}
				}else if(t == 5){//ogury

					// Ogury is served without any readiness check and returns at once. With the
					// default p1, which starts with 5, every call that passes the gate returns
					// Ogury. Example: d = {5,1,2,4,3,0} at i = 0 gives oguryCut = {1,2,4,3,0}.
					print ("checking ogury");
					oguryCut = new List<int>();
					for(int k = i;k < d.Length;k++){
						if(d[k] != t){
							oguryCut.Add(d[k]);
						}
					}
					Ogury o = new Ogury();
					WPresage.AdToServe("interstitial",o);
					// The state is saved only when it is not already OGURY, so a repeated call
					// doesn't overwrite _lastOgury with OGURY itself.
					if(GameObjectHelper.Instance.gameState != GameState.OGURY){
						Instance._lastOgury = GameObjectHelper.Instance.gameState;
						GameObjectHelper.Instance.gameState = GameState.OGURY;
					}
					return AdsType.Ogury;
				}
			}
			// Reached only when the gate passed but no network in d started an ad.
			GA.API.Design.NewEvent("Ads:Failed:"+(GameObjectHelper.Instance.isMainMenu ? "Main" : "Auto"), 1f);
		}
		return AdsType.NONE;
	}

	/// <summary>
	/// Rewarded-ad request for a named location: it tries d, or settings.p2 when d is null, in
	/// order and stops at the first network that starts. With the default p2 = {5,1,2} the Ogury
	/// branch comes first and always counts as played. If no network starts, a notice and the
	/// locked sound follow; video availability is refreshed in every case.
	/// </summary>
	public void AdIncentive(string adLocation,int[] d = null){
		bool isSuccessfullyPlayed = false;
		d = d == null ? settings.p2 : d;
		for (int i = 0; i < d.Length; ++i) {
			int t = d[i];
			if(t == 1){//vungle
				print ("checking vungle");
				// Unlike VungleCheck, this incentive path ignores VungleTimer and the global gate.
				if(Vungle.isAdvertAvailable()){
					Instance._lastVungle = GameObjectHelper.Instance.gameState;
					GameObjectHelper.Instance.gameState = GameState.NONE;
					// Vungle sound is turned off only when both the music and sound references are
					// missing.
					if(GameObjectHelper.Instance.music == null && GameObjectHelper.Instance.sound == null){
						Vungle.setSoundEnabled(false);
					}else{
						Vungle.setSoundEnabled(true);
					}
					Vungle.displayIncentivizedAdvert(false,string.Empty);
					GA.API.Design.NewEvent("Ads:Success:Vungle:"+adLocation, 1f);
					Instance.AdShown++;
					GameData.Instance.data.AdsLimit++;

					if(!GameObjectHelper.Instance.sound.mute) GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.StoreSound);
					isSuccessfullyPlayed = true;
					break;
				}
			}else if(t == 2){//adc
				print ("checking adc");
				// Reads the flag kept by onAdAvailabilityChange for the incentive zone instead of
				// querying AdColony, and ignores ADCTimer.
				if(Instance.ADCIsVideoIncentiveReady){
					Instance.AdShown++;
					GameData.Instance.data.AdsLimit++;
					GA.API.Design.NewEvent("Ads:Success:AdColony:"+adLocation, 1f);
					Instance.ADCIsIncentive = true;
					ADCAdManager.ShowVideoAdByZoneKey("Zone Incentive",false,false);
					if(!GameObjectHelper.Instance.sound.mute) GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.StoreSound);
					isSuccessfullyPlayed = true;
					break;
				}
			}else if(t == 5){//ogury
				
				print ("checking ogury");
				oguryCut = new List<int>();
				for(int k = i;k < d.Length;k++){
					if(d[k] != t){
						oguryCut.Add(d[k]);
					}
				}
				OguryIncentive o = new OguryIncentive();
				WPresage.AdToServe("interstitial",o);
				if(GameObjectHelper.Instance.gameState != GameState.OGURY){
					Instance._lastOgury = GameObjectHelper.Instance.gameState;
					// oguryAdLocation is recorded together with _lastOgury, so it keeps the
					// location of the call that first entered OGURY.
					Instance.oguryAdLocation = adLocation;
					GameObjectHelper.Instance.gameState = GameState.OGURY;
				}
				isSuccessfullyPlayed = true;
				break;
			}
		}
		if(!isSuccessfullyPlayed){
			GameObjectHelper.Instance.ShowSimpleNotif("Currently there are no video available. Please try again later.");
			GA.API.Design.NewEvent("Ads:Failed:"+adLocation, 1f);
			if(!GameObjectHelper.Instance.sound.mute) GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.LockedSound);
		}
		
		GameObjectHelper.Instance.SetVideoAvailability();
	}

	/// <summary>
	/// Same gate as AdCheck but without the main-menu bypass, and with a fixed order: Vungle,
	/// AdColony, AdBuddiz, Chartboost, AdMob. Events are labelled Retry or Auto.
	/// </summary>
	public AdsType AdCheck2(){
		if(GameData.Instance.data.showAdvertisement == 0){
			return AdsType.NONE;
		}
		if(GlobalAdUnitCounter >= GlobalAdUnitLimit || GlobalAdTimer >= GlobalAdTime){
		if(GlobalMinStageCounter >= GlobalMinStageLimit){
				if(VungleCheck()){
					GA.API.Design.NewEvent("Ads:Success:Vungle:"+(GameObjectHelper.Instance.isRetrying ? "Retry" : "Auto"), 1f);
					return AdsType.Vungle;
				}
				if(ADCCheck()){
					GA.API.Design.NewEvent("Ads:Success:AdColony:"+(GameObjectHelper.Instance.isRetrying ? "Retry" : "Auto"), 1f);
					return AdsType.AdColony;
				}
				if(AdBuddizCheck()){
					GA.API.Design.NewEvent("Ads:Success:AdBuddiz:"+(GameObjectHelper.Instance.isRetrying ? "Retry" : "Auto"), 1f);
					return AdsType.AdBuddiz;
				}
				if(CBCheck()){
					GA.API.Design.NewEvent("Ads:Success:ChartBoost:"+(GameObjectHelper.Instance.isRetrying ? "Retry" : "Auto"), 1f);
					return AdsType.Chartboost;
				}
				if(AdmobCheck()){
					GA.API.Design.NewEvent("Ads:Success:AdMob:"+(GameObjectHelper.Instance.isRetrying ? "Retry" : "Auto"), 1f);
					return AdsType.Admob;
				}
			GA.API.Design.NewEvent("Ads:Failed:"+(GameObjectHelper.Instance.isRetrying ? "Retry" : "Auto"), 1f);
			}
		}
		return AdsType.NONE;
	}
	
	void OnInterstisialsLoaded() {
		AdmobIsInterstisialsAdReady = true;
	}

	void OnInterstisialsOpen() {
		// Opening counts as the shown ad: readiness is cleared so that ReloadAdmob will request a
		// new one, and the AdMob timer and all global counters restart.
		AdmobIsInterstisialsAdReady = false;
		AdmobTimer = 0;
		GlobalAdUnitCounter = 0;
		GlobalMinStageCounter = 0;
		GlobalAdTimer = 0;
	}
	
	void OnInterstisialsFailedLoading() {		
		// Waits 40 seconds before the next load attempt.
		Invoke("ReloadAdmob",40f);
	}
	
	
	/// <summary>
	/// Three outcomes, for example with AdmobTime 30: timer 31 and ready shows the ad and schedules
	/// a reload 40 s later; timer 31 but not ready requests a load and returns false; timer 20
	/// returns false. The timer is reset in OnInterstisialsOpen, not here.
	/// </summary>
	public bool AdmobCheck() {
		if(AdmobTimer > AdmobTime && AdmobIsInterstisialsAdReady){
			print ("ADMOB SHOWED");
			// Invoke with a 0 delay makes the show request run after the current call, and the
			// AdCheck that made it, have returned.
			Invoke("ShowAdmobAds",0f);
			Invoke("ReloadAdmob",40f);
			return true;
		}else if(AdmobTimer > AdmobTime){
			Invoke("ReloadAdmob",0f);
			return false;
		}else{
			print ("ADMOB DELAY");
			return false;
		}
	}
	
	void ShowAdmobAds() {
		SA_Singleton<AndroidAdMobController>.instance.ShowInterstitialAd();
	}

	void ReloadAdmob() {
		// Skips the load while an interstitial is already waiting, so the reloads scheduled from
		// AdmobCheck request only when nothing is ready.
		if(!AdmobIsInterstisialsAdReady){
			SA_Singleton<AndroidAdMobController>.instance.LoadInterstitialAd();
		}
	}


	void didDisplayInterstitial(CBLocation location)
	{
		// Notifies the delegate that a CBLocation successfully displayed.
		Debug.Log("didDisplayInterstitial: " + location);
		// A shown Chartboost interstitial sets the state to CB, restarts the Chartboost timer and
		// the global counters, and asks for the next cache 100 s later.
		GameObjectHelper.Instance.gameState = GameState.CB;
		CBTimer = 0;
		GlobalAdUnitCounter = 0;
		GlobalMinStageCounter = 0;
		GlobalAdTimer = 0;
		Invoke("ReloadCB",100);
	}

	void didFailToLoadInterstitial(CBLocation location, CBImpressionError error)
	{
		// Notifies the delegate that a CBLocation failed to successfully load.
		Debug.Log(string.Format("didFailToLoadInterstitial: {0} at location {1}", error, location));
		Invoke("ReloadCB",100);
	}
	
	bool shouldDisplayInterstitial(CBLocation location)
	{
		// Notifies the delegate that a Chartboost CBLocation will successfully appear.
		Debug.Log("shouldDisplayInterstitial: " + location);
		// Returning true lets every cached interstitial show; the state switches to CB here as
		// well as on display.
		GameObjectHelper.Instance.gameState = GameState.CB;
		return true;
	}

	void didDismissInterstitial(CBLocation location)
	{
		// Restores a screen by context: the main menu, or the scoreboard that matches the game
		// mode. With any other mode the state is left as it was, for example still CB.
		// didCloseInterstitial and didClickInterstitial do the same.
		if(GameObjectHelper.Instance.isMainMenu){
			GameObjectHelper.Instance.gameState = GameState.MAINMENU;
		}else{
			if(GameObjectHelper.Instance.gameMode == GameMode.Classic){
				GameObjectHelper.Instance.gameState = GameState.SCOREBOARD;
			}else if(GameObjectHelper.Instance.gameMode == GameMode.Arcade){
				GameObjectHelper.Instance.gameState = GameState.ARCADESCOREBOARD;
			}
		}
	}
	
	void didCloseInterstitial(CBLocation location)
	{
		if(GameObjectHelper.Instance.isMainMenu){
			GameObjectHelper.Instance.gameState = GameState.MAINMENU;
		}else{
			if(GameObjectHelper.Instance.gameMode == GameMode.Classic){
				GameObjectHelper.Instance.gameState = GameState.SCOREBOARD;
			}else if(GameObjectHelper.Instance.gameMode == GameMode.Arcade){
				GameObjectHelper.Instance.gameState = GameState.ARCADESCOREBOARD;
			}
		}
	}
	
	void didClickInterstitial (CBLocation location){
		if(GameObjectHelper.Instance.isMainMenu){
			GameObjectHelper.Instance.gameState = GameState.MAINMENU;
		}else{
			if(GameObjectHelper.Instance.gameMode == GameMode.Classic){
				GameObjectHelper.Instance.gameState = GameState.SCOREBOARD;
			}else if(GameObjectHelper.Instance.gameMode == GameMode.Arcade){
				GameObjectHelper.Instance.gameState = GameState.ARCADESCOREBOARD;
			}
		}
	}
	
	void ReloadCB(){
		// Caches only when no interstitial is held for the default location.
		if(!Chartboost.hasInterstitial(CBLocation.Default)){
			Chartboost.cacheInterstitial(CBLocation.Default);
		}
	}
	
	public bool CBCheck(){
		// The Chartboost timer is reset in didDisplayInterstitial, not here.
		if(CBTimer >= CBTime && Chartboost.hasInterstitial(CBLocation.Default)){
			Chartboost.showInterstitial(CBLocation.Default);
			return true;
		}else{
			return false;
		}
	}
	
	void DidFailToShowAd(string adBuddizError) {
	}
	
	void DidCacheAd() {
	}
	
	void DidShowAd() {
		// The only AdBuddiz reset point: its timer and the global counters restart when an ad is
		// shown. The other AdBuddiz callbacks do nothing.
		AdBuddizTimer = 0;
		GlobalAdUnitCounter = 0;
		GlobalMinStageCounter = 0;
		GlobalAdTimer = 0;
	}
	
	void DidClick() {
	}
	
	void DidHideAd() {
	}

	public bool AdBuddizCheck(){
		// Checks both the wait and readiness, and readiness is queried from AdBuddizBinding rather
		// than taken from a stored flag.
		if(AdBuddizTimer >= AdBuddizTime && AdBuddizBinding.IsReadyToShowAd()){
			AdBuddizBinding.ShowAd();
			return true;
		}else{
			return false;
		}
	}

	public bool VungleCheck(){
		if(VungleTimer >= VungleTime && Vungle.isAdvertAvailable()){
			if(GameObjectHelper.Instance.music == null && GameObjectHelper.Instance.sound == null){
				Vungle.setSoundEnabled(false);
			}else{
				Vungle.setSoundEnabled(true);
			}
			// The state is NONE while the advert runs, and HandleonAdViewedEvent restores it from
			// _lastVungle.
			_lastVungle = GameObjectHelper.Instance.gameState;
			GameObjectHelper.Instance.gameState = GameState.NONE;
			Vungle.displayAdvert(true);
			return true;
		}else{
			return false;
		}
	}

	void HandleonAdStartedEvent ()
	{
		// A Vungle start also resets ADCTimer, so AdColony waits its full ADCTime after any Vungle
		// ad; onVideoStarted resets both timers in the same way.
		VungleIsVideoReady = false;
		VungleTimer = 0;
		ADCTimer = 0;
		GlobalAdUnitCounter = 0;
		GlobalMinStageCounter = 0;
		GlobalAdTimer = 0;
		GameObjectHelper.Instance.music.mute = true;
		GameObjectHelper.Instance.sound.mute = true;
	}

	void HandleonAdViewedEvent (double arg1, double arg2)
	{
		GameObjectHelper.Instance.gameState = _lastVungle;
		// Unmutes only sources that are enabled and leaves disabled ones muted.
		if(GameObjectHelper.Instance.music.enabled) GameObjectHelper.Instance.music.mute = false;
		if(GameObjectHelper.Instance.sound.enabled) GameObjectHelper.Instance.sound.mute = false;
		if(CheckVungleIncentive(arg1,arg2)){
			GameObjectHelper.Instance.ShowNotifPop(true);
		}
	}
	
	void HandleonCachedAdAvailableEvent(){
		VungleIsVideoReady = true;
		GameObjectHelper.Instance.SetVideoAvailability();
	}

	public bool CheckVungleIncentive(double arg1,double arg2){
		GameObjectHelper.Instance.SetVideoAvailability();
		// Reward rule: arg1 divided by arg2 must be at least 0.85. For example, 26 over 30 is
		// about 0.87 and pays 500, while 25 over 30 is about 0.83 and pays nothing. An arg2 of 0
		// with a positive arg1 gives infinity and pays; 0 over 0 gives NaN and doesn't.
		if(arg1/arg2 >= 0.85f){
			GameData.Instance.data.Balance += VungleIncentive;
			for (int i = 0; i < GameObjectHelper.Instance.balText.Length; i++) {
				// Every balance label is rewritten with the new value using thousands grouping,
				// for example 12500 as 12,500, and the data is saved before returning.
				GameObjectHelper.Instance.balText[i].text = "[ffb628]"+GameData.Instance.data.Balance.ToString("#,##0");
			}
			GameData.Instance.Save();
			return true;
		}else{
			return false;
		}
	}

	public bool ADCCheck(){
		// Shows the incentive zone as an ordinary timed ad once the wait is over; ADCTimer
		// restarts in onVideoStarted.
		if(ADCTimer >= ADCTime && ADCAdManager.IsVideoAvailableByZoneKey("Zone Incentive")){
			ADCIsIncentive = true;
			ADCAdManager.ShowVideoAdByZoneKey("Zone Incentive",false,false);
			return true;
		}else{
			return false;
		}
	}

	public void onVideoStarted(){
		VungleTimer = 0;
		ADCTimer = 0;
		GlobalAdUnitCounter = 0;
		GlobalMinStageCounter = 0;
		GlobalAdTimer = 0;
		GameObjectHelper.Instance.music.mute = true;
		GameObjectHelper.Instance.sound.mute = true;
	}

	public void onAdAvailabilityChange(bool avail , string zoneId){
		Debug.Log ("Custom ADC : " + avail);
		// Availability changes for other zones are ignored; only the incentive zone updates
		// ADCIsVideoIncentiveReady.
		if(ADCAdManager.GetZoneIdByKey("Zone Incentive") == zoneId){
			ADCIsVideoIncentiveReady = avail;
			GameObjectHelper.Instance.SetVideoAvailability();
		}
	}

	public void CheckADCIncentive(bool success, string name, int amount){
		if(GameObjectHelper.Instance.music.enabled) GameObjectHelper.Instance.music.mute = false;
		if(GameObjectHelper.Instance.sound.enabled) GameObjectHelper.Instance.sound.mute = false;
		GameObjectHelper.Instance.SetVideoAvailability();
		// Audio is unmuted in either case. A successful view also pays the fixed ADCIncentive of
		// 500, refreshes the labels, saves and shows the notice.
		if(success){
			GameData.Instance.data.Balance += ADCIncentive;
			for (int i = 0; i < GameObjectHelper.Instance.balText.Length; i++) {
				GameObjectHelper.Instance.balText[i].text = "[ffb628]"+GameData.Instance.data.Balance.ToString("#,##0");
			}
			GameData.Instance.Save();
			GameObjectHelper.Instance.ShowNotifPop(true);
		}
	}
}
