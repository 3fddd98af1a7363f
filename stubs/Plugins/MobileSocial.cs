// Stand-in for Mobile Social (Facebook, Twitter): log-in succeeds for a local user with no friends; posts are recorded and printed.
using System.Collections.Generic;
using UnityEngine;

public class FacebookUserInfo {
	public string id;
	public string name;
}

public class SPFacebook : SA_Singleton<SPFacebook> {
	public const string FACEBOOK_INITED = "facebook_inited";
	public const string FACEBOOK_AUTH_SUCCESS = "facebook_auth_success";
	public const string FACEBOOK_USER_DATA_LOADED = "facebook_user_data_loaded";
	public const string FACEBOOK_FRIENDS_DATA_LOADED = "facebook_friends_data_loaded";
	public const string FACEBOOK_POST_SUCCESS = "facebook_post_success";

	public bool IsInited { get; private set; }
	public bool IsLoggedIn { get; private set; }
	public bool IsLoginRequestSent;
	public FacebookUserInfo userInfo;
	public List<string> friendsIds = new List<string>();
	public readonly List<string> Posts = new List<string>();

	public void Init() { PluginStubs.Later(() => { IsInited = true; dispatch(FACEBOOK_INITED); }); }

	public void Login(params string[] scopes) {
		IsLoginRequestSent = true;
		PluginStubs.Later(() => {
			IsLoggedIn = true;
			Debug.Log("[Facebook] logged in");
			dispatch(FACEBOOK_AUTH_SUCCESS);
		});
	}

	public void Logout() {
		IsLoggedIn = false;
		IsLoginRequestSent = false;
		userInfo = null;
		Debug.Log("[Facebook] logged out");
	}

	public void LoadUserData() {
		PluginStubs.Later(() => {
			// User data here is always this fixed local user, not the logged-in account's profile
			// that the real plug-in loads from Facebook.
			userInfo = new FacebookUserInfo { id = "100000000000001", name = "Local Player" };
			dispatch(FACEBOOK_USER_DATA_LOADED);
		});
	}

	/// <summary>
	/// The limit is ignored and friendsIds is left untouched, so it stays empty unless other code
	/// fills it; the real plug-in loads the friends from Facebook.
	/// </summary>
	public void LoadFrientdsInfo(int limit) { PluginStubs.Later(() => dispatch(FACEBOOK_FRIENDS_DATA_LOADED)); }

	public void PostImage(string caption, Texture2D image) {
		Posts.Add(caption);
		Debug.Log("[Facebook] posted image: " + caption);
		PluginStubs.Later(() => dispatch(FACEBOOK_POST_SUCCESS));
	}
}

public class SPTwitter : SA_Singleton<SPTwitter> {
	public const string TWITTER_AUTHENTICATION_SUCCESS = "twitter_authentication_success";
	public const string TWITTER_POST_SUCCESS = "twitter_post_success";

	public bool IsAuthed { get; private set; }
	public readonly List<string> Posts = new List<string>();

	public void AuthenticateUser() { PluginStubs.Later(() => { IsAuthed = true; dispatch(TWITTER_AUTHENTICATION_SUCCESS); }); }

	public void Post(string status, Texture2D texture = null) {
		Posts.Add(status);
		Debug.Log("[Twitter] posted" + (texture != null ? " image: " : ": ") + status);
		PluginStubs.Later(() => dispatch(TWITTER_POST_SUCCESS));
	}
}
