using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Facebook log-in, the friends' scores from the game server for the Facebook leaderboard, and
/// sharing a screenshot.
/// </summary>
public class FacebookController : MonoBehaviour {

	private static FacebookController instance;

	public bool IsUserInfoLoaded { get; private set; }
	public bool IsFriendLoaded { get; set; }
	public bool IsAuntifivated { get; set; }

	public static FacebookController Instance {
		get {
			return instance;
		}
	}

	void Awake() {
		instance = this;
	}

	void Start() {
		SPFacebook.instance.addEventListener(SPFacebook.FACEBOOK_AUTH_SUCCESS, OnAuth);
		SPFacebook.instance.addEventListener(SPFacebook.FACEBOOK_USER_DATA_LOADED, OnUserDataLoaded);
		SPFacebook.instance.addEventListener(SPFacebook.FACEBOOK_FRIENDS_DATA_LOADED, OnFriendsLoaded);
		SPFacebook.instance.Init();
	}

	// Facebook outlives the scene, so the listeners go with this object.
	void OnDestroy() {
		SPFacebook.instance.removeEventListener(SPFacebook.FACEBOOK_AUTH_SUCCESS, OnAuth);
		SPFacebook.instance.removeEventListener(SPFacebook.FACEBOOK_USER_DATA_LOADED, OnUserDataLoaded);
		SPFacebook.instance.removeEventListener(SPFacebook.FACEBOOK_FRIENDS_DATA_LOADED, OnFriendsLoaded);
	}

	public void Connect() {
		SPFacebook.instance.Login();
	}

	void OnAuth() {
		IsAuntifivated = true;
		IsUserInfoLoaded = false;
		GameData.Instance.data.isFBConnected = 1;
		GameObjectHelper.Instance.fbSprite.spriteName = "icon-facebook-disconnect";
		GameObjectHelper.Instance.fbSprite2.spriteName = "icon-facebook-disconnect";
		if(Leaderboard.Instance.leaderboardType == "facebook") {
			GameObjectHelper.Instance.leaderboardGrid.SetActive(true);
		}
		GameObjectHelper.Instance.emptyFBLeaderboard.SetActive(false);
		Achievement.Unlock(39);
		GameData.Instance.Save();
		SPFacebook.instance.LoadUserData();
		SPFacebook.instance.LoadFrientdsInfo(9999);
	}

	void OnUserDataLoaded() {
		IsUserInfoLoaded = true;
		GameData.Instance.data.facebookName = SPFacebook.instance.userInfo.name;
		GameData.Instance.Save();
	}

	void OnFriendsLoaded() {
		IsFriendLoaded = true;
		LoadCustomFBScore(SPFacebook.instance.friendsIds);
	}

	/// <summary>
	/// Asks the game server for the scores of these friends and the player, for the Facebook
	/// boards.
	/// </summary>
	public void LoadCustomFBScore(List<string> ids) {
		List<string> all = new List<string>(ids);
		if(SPFacebook.instance.userInfo != null) {
			all.Add(SPFacebook.instance.userInfo.id);
		}
		REST rest = new REST();
		rest.endpoint = "/fbscores";
		rest.Method = HTTPMethod.POST;
		Hashtable data = new Hashtable();
		data["ids"] = all;
		rest.Payload["data"] = data;
		rest.OnCompleted += OnFBScoreLoaded;
		rest.SendAsync();
	}

	void OnFBScoreLoaded(int statusCode, string response, object args = null) {
		Loom.QueueOnMainThread(() => {
			List<FBScoreModel> result = JsonMapper.ToObject<List<FBScoreModel>>(response);
			result.Sort((a, b) => b.scoreGlobal - a.scoreGlobal);
			fill(GameData.Instance.data.dataFacebookAllTime, result, false);
			result.Sort((a, b) => b.scoreWeek - a.scoreWeek);
			fill(GameData.Instance.data.dataFacebookWeek, result, true);
			Leaderboard.Instance.Refresh();
		});
	}

	// Best first; a score of 0 (nothing this week) leaves the row empty.
	private void fill(LeaderboardModel[] rows, List<FBScoreModel> scores, bool week) {
		int n = 0;
		for(int i = 0; i < rows.Length; i++) {
			rows[i] = new LeaderboardModel();
		}
		foreach(FBScoreModel s in scores) {
			int score = week ? s.scoreWeek : s.scoreGlobal;
			if(n < rows.Length && score > 0) {
				rows[n].Id = s.id.ToString();
				rows[n].Name = nameOf(rows[n].Id);
				rows[n].Score = score;
				rows[n].Rank = n + 1;
				n++;
			}
		}
	}

	private string nameOf(string id) {
		if(SPFacebook.instance.userInfo != null && SPFacebook.instance.userInfo.id == id) {
			return SPFacebook.instance.userInfo.name;
		}
		return "-";
	}

	/// <summary>
	/// ShareHighScore has moved the pop-ups out of the picture; they are put back once it is
	/// posted.
	/// </summary>
	public void PostNativeScreenshot(string text) {
		StartCoroutine(PostScreenshot(screenshot => SPFacebook.instance.PostImage(text, screenshot)));
	}

	// Also TwitterController's: the screen once drawn, posted, then the pop-ups put back.
	public static IEnumerator PostScreenshot(System.Action<Texture2D> post) {
		yield return new WaitForEndOfFrame();
		Texture2D screenshot = new Texture2D(Screen.width, Screen.height);
		screenshot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
		screenshot.Apply();
		post(screenshot);

		GameObjectHelper.Instance.NotifHighScore.transform.localPosition = GameObjectHelper.Instance.TNotifHighScore;
		GameObjectHelper.Instance.NotifPopUpFade.transform.localPosition = GameObjectHelper.Instance.TNotifPopUpFade;
		GameObjectHelper.Instance.SaleIcon.transform.localPosition = GameObjectHelper.Instance.TSaleIcon;
		GameObjectHelper.Instance.containerSocial.alpha = 1f;
	}
}
