/*
 * Loads, upgrades and saves the player's progress as AES-encrypted JSON in PlayerPrefs, and keeps
 * a few flags and dates under their own PlayerPrefs keys. Awake runs once, for the first GameData
 * to wake. It schedules reminder notifications, reads the standalone keys, decrypts and upgrades
 * the stored model (or builds a fresh one), starts billing, applies audio settings and saves at
 * once. Other code reads the state through the static Instance and writes it back with Save, which
 * encrypts under a new key and IV each time. Notification ids reported at launch become analytics
 * retention events.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using System.Collections.Generic;
using System;
using System.Security.Cryptography;

public class GameData : MonoBehaviour {

	/// <summary>
	/// Set by the first Awake and cleared in OnApplicationQuit; later copies leave it unchanged.
	/// </summary>
	private static GameData instance;

	public GameDataModel data;

	public int isRate;

	public DateTime remindRate;

	public DateTime newbieSaleLimit;

	public DateTime nextReset;

	void Awake() {
		// A second copy returns here before touching notifications or PlayerPrefs, so the setup
		// below runs only for the registered instance.
		if(instance != null){
			return;
		}
		instance = this;

		// All pending notifications are cancelled before the two are scheduled, so each launch
		// replaces the earlier reminders instead of adding to them.
		AndroidNotificationManager.instance.CancelAllLocalNotifications();
		int notificationid;

		notificationid = AndroidNotificationManager.instance.ScheduleLocalNotification("Fun Fact","A puzzle a day keep mind fresh",259200);
		notificationid = AndroidNotificationManager.instance.ScheduleLocalNotification("Fun Fact","A puzzle a day keep mind fresh",864000);
		// The handler is attached before the launch id is requested, so the reply reaches
		// OnNotificationIdLoaded.
		AndroidNotificationManager.instance.OnNotificationIdLoaded += OnNotificationIdLoaded;
		AndroidNotificationManager.instance.LocadAppLaunchNotificationId();

		// A missing "data" key marks a first run; the analytics user is registered only then.
		if(!PlayerPrefs.HasKey("data")){
			GameObjectHelper.Instance.isFirstRun=true;
			GA.API.User.NewUser(GA_User.Gender.Unknown, null, null, string.Empty, string.Empty, "Android", string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);

		}
		if(PlayerPrefs.HasKey("isRate")){
			isRate=PlayerPrefs.GetInt("isRate");
		}else{
			isRate=0;
		}
		if(PlayerPrefs.HasKey("arcadeTutorial")){
			arcadeTutorial=PlayerPrefs.GetInt("arcadeTutorial");
		}else{
			arcadeTutorial=0;
		}
		if(PlayerPrefs.HasKey("arcadeUnlocked")){
			arcadeUnlocked=PlayerPrefs.GetInt("arcadeUnlocked");
		}else{
			arcadeUnlocked = 0;
		}
		if(PlayerPrefs.HasKey("remindRate")){
			remindRate = DateTime.Parse(PlayerPrefs.GetString("remindRate"));
		}else{
			// The default is stored at once, so later launches parse this same time instead of
			// pushing it back another 30 minutes.
			remindRate=DateTime.Now.AddMinutes(30);
			PlayerPrefs.SetString("remindRate",remindRate.ToString());
		}
		if(PlayerPrefs.HasKey("nextReset")){
			nextReset = DateTime.Parse(PlayerPrefs.GetString("nextReset"));
			// Keeps whichever is earlier, the stored reset or the one Leaderboard computes now, so
			// a stored value can only move closer, never later.
			nextReset = (nextReset < Leaderboard.nextReset ())?nextReset : Leaderboard.nextReset ();
		}else{
			nextReset = Leaderboard.nextReset ();
			PlayerPrefs.SetString("nextReset", nextReset.ToString());
		}

		// Both keys must exist. If either is missing, the sale is switched off and its limit set
		// to now.
		if(PlayerPrefs.HasKey("isArcadeSale") && PlayerPrefs.HasKey("arcadeSaleLimit") ){
			isArcadeSale = PlayerPrefs.GetInt("isArcadeSale");
			arcadeSaleLimit=DateTime.Parse(PlayerPrefs.GetString("arcadeSaleLimit"));
			if(isArcadeSale==1){
				GameObjectHelper.Instance.StartCoroutine("ArcadeSale");
			}
		}else{
			PlayerPrefs.SetInt("isArcadeSale",0);
			PlayerPrefs.SetString("arcadeSaleLimit",DateTime.Now.ToString());
		}
		string savedData = PlayerPrefs.GetString("data",string.Empty);
		string bonusKey = PlayerPrefs.GetString("bonus",string.Empty);
		string powerKey = PlayerPrefs.GetString("power",string.Empty);

		if(savedData!=string.Empty){
			byte[] encrypted = Convert.FromBase64String(savedData);

			using (AesManaged myAes = new AesManaged())
			{
				// The key and IV were written under "bonus" and "power" by the same DoSave call
				// that wrote "data", so all three must come from one save.
				myAes.Key=Convert.FromBase64String(bonusKey);
				myAes.IV =Convert.FromBase64String(powerKey);
				string result = AesExample.DecryptStringFromBytes_Aes(encrypted, myAes.Key, myAes.IV);

				instance.data =JsonMapper.ToObject<GameDataModel>(result);

				// These ownership calls run only when a saved model was loaded; a fresh install
				// skips them.
				GameObjectHelper.Instance.NoAdsOwned();
				GameObjectHelper.Instance.DoublerOwned();
				GameObjectHelper.Instance.TimeExtenderMasterOwned();
				GameObjectHelper.Instance.ZenOwned();


				instance.data.lastLogin = DateTime.Now;
				// A null dataYou marks a save without leaderboard arrays. All eight are rebuilt
				// with ten empty entries, and skipArcade and timeExtender are reset to 10 and 3,
				// overwriting the loaded counts.
				if(instance.data.dataYou == null)
				{
					instance.data.skipArcade = 10;
					instance.data.timeExtender = 3;
					instance.data.dataGlobalWeek = new LeaderboardModel[10];
					instance.data.dataGlobalAllTime = new LeaderboardModel[10];
					instance.data.dataGoogleWeek = new LeaderboardModel[10];
					instance.data.dataGoogleAllTime = new LeaderboardModel[10];
					instance.data.dataFacebookAllTime = new LeaderboardModel[10];
					instance.data.dataFacebookWeek = new LeaderboardModel[10];
					instance.data.dataYou = new LeaderboardModel[10];
					instance.data.dataYouWeek = new LeaderboardModel[10];

					for(int i = 0; i <10; i ++)
					{
						instance.data.dataGlobalWeek[i] = new LeaderboardModel();
						instance.data.dataGlobalAllTime[i] = new LeaderboardModel();
						instance.data.dataGoogleWeek[i] = new LeaderboardModel();
						instance.data.dataGoogleAllTime[i] = new LeaderboardModel();
						instance.data.dataFacebookAllTime[i] = new LeaderboardModel();
						instance.data.dataFacebookWeek[i] = new LeaderboardModel();
						instance.data.dataYou[i] = new LeaderboardModel();
						instance.data.dataYouWeek[i] = new LeaderboardModel();
					}
				}

				// Pads achievement to 41 slots. Null or empty arrays are replaced. A shorter one
				// is copied across: a length of 35 keeps indices 0 to 34 and leaves 35 to 40 at
				// zero. Longer arrays are kept as they are.
				if(instance.data.achievement == null)
				{
					instance.data.achievement = new int[41];
				}else if(instance.data.achievement.Length == 0)
				{
					instance.data.achievement = new int[41];
				}else if(instance.data.achievement.Length < 41)
				{
					int[] tempAchievement = instance.data.achievement;
					instance.data.achievement = new int[41];
					
					for(int i = 0; i < tempAchievement.Length; i++)
					{
						instance.data.achievement[i] = tempAchievement[i];
					}
					instance.data.achievement[40] = 0;
				}

			}
		}else{
			// With no save, the constructor's defaults become the starting state.
			instance.data = new GameDataModel();
		}


		// Billing and item text start only after data exists, whichever branch filled it.
		GameBilling.init();
		GameObjectHelper.Instance.UpdateItemText();

		// Both settings default to 1; only a stored 0 calls the matching toggle.
		int music = PlayerPrefs.GetInt("music",1);
		int sound = PlayerPrefs.GetInt("sound",1);

		if(music==0){
			GameObjectHelper.Instance.ToggleMusic();
		}
		if(sound==0){
			GameObjectHelper.Instance.ToggleSound();
		}
		// Saving here writes any upgrades or first-run defaults back at once, under a new key and
		// IV.
		Save();

		// Google Play sign-in is tried automatically unless googleManualConnect is non-zero.
		if(Instance.data.googleManualConnect == 0)
		{
			SA_Singleton<GooglePlayConnection>.instance.connect();
		}

	}

	public static GameData Instance {
		get {
			return instance;
		}
	}

	public int isNewbieSale;
	public int isArcadeSale;

	public int arcadeTutorial;
	public int arcadeUnlocked;

	public DateTime arcadeSaleLimit;

	/// <summary>
	/// Serialized whole to JSON by LitJson in DoSave and read back in Awake, so its public fields
	/// are the save format.
	/// </summary>
	[Serializable]
	public class GameDataModel
	{
		public List<int> UnlockedSet;
		public int[] ClearedStage;
		public decimal Balance;

		public int colorSolution;
		public int trackback;
		public int skipArcade;
		public int timeExtender;
		public int timeExtenderMaster;
		public int pointDoubler;
		public int showAdvertisement=1;
		public int zenMode;

		public int CurrentSet;
		public int isBonusA;
		public int isBonusB;
		public int isSynced;

		public DateTime lastLogin;
		public DateTime lastAdDate;
		public int AdsLimit;

		public int isFBConnected;
		public int isGoogleConnected;
		public int totalStars;
		public int arcadeCount;

		public int solutionUsage;
		public int skipUsage;
		public int timeExtenderUsage;
		public int[] achievement;
		public int googleManualConnect;

		public int lastScore;
		public int fbScore;
		public int googleScore;
		public int completedPuzzle;
		public string facebookName;

		public Dictionary<string, long> googleIAP;
		public int lastZenDiff;
		public int lastZenSolutionUsage;
		public int lastZenSkipUsage;
		public int lastZenStageCleared;
		public int totalZenPlayed;

		public LeaderboardModel[] dataGlobalWeek;
		public LeaderboardModel[] dataGlobalAllTime;
		public LeaderboardModel[] dataGoogleWeek;
		public LeaderboardModel[] dataGoogleAllTime;
		public LeaderboardModel[] dataFacebookAllTime;
		public LeaderboardModel[] dataFacebookWeek;
		public LeaderboardModel[] dataYou;
		public LeaderboardModel[] dataYouWeek;

		/// <summary>
		/// Defaults for a new player: set 1 unlocked and current, 10 arcade skips, 3 time
		/// extenders, ads shown, and every counter at zero.
		/// </summary>
		public GameDataModel()
		{
			this.UnlockedSet = new List<int>();
			this.UnlockedSet.Add(1);
			// One zeroed slot for each of 1000 stages.
			this.ClearedStage = new int[1000];
			for(int i=0;i<1000;i++){
				this.ClearedStage[i] = 0;
			}
			this.Balance = 0m;
			this.colorSolution = 0;
			this.trackback = 0;
			this.skipArcade = 10;
			this.timeExtender = 3;
			this.showAdvertisement=1;

			this.timeExtenderMaster = 0;
			this.pointDoubler = 0;
			this.CurrentSet = 1;
			this.isBonusA = 0;
			this.isBonusB = 0;
			this.isSynced = 0;
			this.lastLogin = DateTime.Now;
			this.lastAdDate = DateTime.Now;
			this.arcadeCount=0;
			this.solutionUsage = 0;
			this.skipUsage = 0;
			this.timeExtenderUsage=0;
			this.googleManualConnect = 0;

			this.dataGlobalWeek = new LeaderboardModel[10];
			this.dataGlobalAllTime = new LeaderboardModel[10];
			this.dataGoogleWeek = new LeaderboardModel[10];
			this.dataGoogleAllTime = new LeaderboardModel[10];
			this.dataFacebookAllTime = new LeaderboardModel[10];
			this.dataFacebookWeek = new LeaderboardModel[10];
			this.dataYou = new LeaderboardModel[10];
			this.dataYouWeek = new LeaderboardModel[10];

			for(int i = 0; i <10; i ++)
			{
				this.dataGlobalWeek[i] = new LeaderboardModel();
				this.dataGlobalAllTime[i] = new LeaderboardModel();
				this.dataGoogleWeek[i] = new LeaderboardModel();
				this.dataGoogleAllTime[i] = new LeaderboardModel();
				this.dataFacebookAllTime[i] = new LeaderboardModel();
				this.dataFacebookWeek[i] = new LeaderboardModel();
				this.dataYou[i] = new LeaderboardModel();
				this.dataYouWeek[i] = new LeaderboardModel();
			}

			this.achievement = new int[41];

			// -1 stands apart from the zero defaults used by the other counters.
			this.lastZenDiff = -1;
		}
	}

	/// <summary>
	/// Clearing the static lets the next Awake register itself again.
	/// </summary>
	public void OnApplicationQuit() {
		instance = null;
	}

	// The notification manager outlives the scene, so the listener goes with this object.
	void OnDestroy() {
		AndroidNotificationManager.instance.OnNotificationIdLoaded -= OnNotificationIdLoaded;
	}

	void OnNotificationIdLoaded (int notificationid)
	{
		// An id of -1 is logged as a manual launch. Other ids map by their remainder mod 4: 1 is
		// First, 2 Second, 3 Third, 0 Fourth. For example, id 6 gives 2, so Second. A negative id
		// other than -1 leaves a negative remainder, which matches no branch.
		if (notificationid == -1)
		{
			GA.API.Design.NewEvent("Retention:Manual", 1);
		}

		else
		{
			if (notificationid % 4 == 1)
				GA.API.Design.NewEvent("Retention:First", 1);
			
			else if (notificationid % 4 == 2)
				GA.API.Design.NewEvent("Retention:Second", 1);
			
			else if (notificationid % 4 == 3)
				GA.API.Design.NewEvent("Retention:Third", 1);
			
			else if (notificationid % 4 == 0)
				GA.API.Design.NewEvent("Retention:Fourth", 1);
		}
	}

	/// <summary>
	/// The body runs straight through to the yield during StartCoroutine, so the PlayerPrefs writes
	/// are done by the time Save returns.
	/// </summary>
	private IEnumerator DoSave() {
		string data = JsonMapper.ToJson(GameData.Instance.data);
		// A new AesManaged brings a fresh random key and IV, so "data", "bonus" and "power" are
		// rewritten together and must stay in step for Awake to decrypt.
		using (AesManaged myAes = new AesManaged()){
			byte[] encrypted = AesExample.EncryptStringToBytes_Aes(data, myAes.Key, myAes.IV);
			
			string result = Convert.ToBase64String(encrypted);
			PlayerPrefs.SetString("data",result);
			PlayerPrefs.SetString("bonus",Convert.ToBase64String(myAes.Key));
			PlayerPrefs.SetString("power",Convert.ToBase64String(myAes.IV));
			
			// Clears the achievement dirty flag once the current model is written.
			Achievement.isDirty = false;
			yield return null;
		}
	}

	public void Save(){
		// Started by name, so the method must keep the name DoSave.
		StartCoroutine("DoSave");
	}
}
