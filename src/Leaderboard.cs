using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnionAssets.FLE;

/// <summary>
/// Arcade leaderboards: the player's own boards, Google Play's global boards and the Facebook
/// friends' boards, ten rows each, shown in GameObjectHelper.leaderboardGrid.
/// </summary>
public class Leaderboard : MonoBehaviour {

	private static Leaderboard instance;

	/// <summary>
	/// "you", "google" or "facebook".
	/// </summary>
	public string leaderboardType = "you";
	public bool isWeek = false;

	public static Leaderboard Instance {
		get {
			return instance;
		}
	}

	void Awake() {
		instance = this;
	}

	void Start() {
		GooglePlayManager.instance.addEventListener("score_request_received", OnScoresLoaded);
		GameObjectHelper.Instance.LeaderboardContainer.onFinished.Add(new EventDelegate(this, "Refresh"));
	}

	// Google Play outlives the scene, so the listener goes with this object.
	void OnDestroy() {
		GooglePlayManager.instance.removeEventListener("score_request_received", OnScoresLoaded);
	}

	/// <summary>
	/// The next weekly reset: Sunday 08:00:01 UTC, in local time.
	/// </summary>
	public static DateTime nextReset() {
		DateTime now = DateTime.UtcNow;
		DateTime reset = now.Date.AddDays((7 - (int)now.DayOfWeek) % 7).AddHours(8).AddSeconds(1);
		if(reset <= now) {
			reset = reset.AddDays(7);
		}
		return reset.ToLocalTime();
	}

	public static int bestScore() {
		return GameData.Instance.data.dataYou[0].Score;
	}

	// Empties the week's board once the weekly reset has passed.
	private static void checkReset() {
		GameData gameData = GameData.Instance;
		if(DateTime.Now >= gameData.nextReset) {
			for(int i = 0; i < gameData.data.dataYouWeek.Length; i++) {
				gameData.data.dataYouWeek[i] = new LeaderboardModel();
			}
			gameData.nextReset = nextReset();
			PlayerPrefs.SetString("nextReset", gameData.nextReset.ToString());
		}
	}

	public static void submitScore(int score) {
		GameData gameData = GameData.Instance;
		checkReset();
		GameStageController.Instance.isHighScore = score > bestScore();
		insert(gameData.data.dataYou, score);
		insert(gameData.data.dataYouWeek, score);

		if(GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED) {
			GooglePlayManager.instance.submitScoreById("YOUR_LEADERBOARD_ID", score);
		}
		if(SPFacebook.instance.IsLoggedIn && SPFacebook.instance.userInfo != null) {
			REST rest = new REST();
			rest.endpoint = "/score";
			rest.Method = HTTPMethod.POST;
			Hashtable data = new Hashtable();
			data["id"] = SPFacebook.instance.userInfo.id;
			data["score"] = score;
			rest.Payload["data"] = data;
			rest.SendAsync();
		}
	}

	// Puts the score in its place on a best-first board; the last row drops off.
	private static void insert(LeaderboardModel[] board, int score) {
		for(int i = 0; i < board.Length; i++) {
			if(score > board[i].Score) {
				Array.Copy(board, i, board, i + 1, board.Length - i - 1);
				board[i] = new LeaderboardModel();
				board[i].Name = "You";
				board[i].Score = score;
				break;
			}
		}
		for(int i = 0; i < board.Length; i++) {
			board[i].Rank = i + 1;
		}
	}

	// Google Play's top scores (ShowLeaderboard asks for the global all-time and weekly ones).
	void OnScoresLoaded(CEvent e) {
		GPLeaderBoard board = e.data as GPLeaderBoard;
		fill(GameData.Instance.data.dataGoogleAllTime, board.GetScoresList(GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL));
		fill(GameData.Instance.data.dataGoogleWeek, board.GetScoresList(GPBoardTimeSpan.WEEK, GPCollectionType.GLOBAL));
		Refresh();
	}

	private static void fill(LeaderboardModel[] rows, List<GPScore> scores) {
		for(int i = 0; i < rows.Length; i++) {
			rows[i] = new LeaderboardModel();
			if(i < scores.Count) {
				rows[i].Id = scores[i].playerId;
				rows[i].Name = scores[i].playerName;
				rows[i].Rank = scores[i].rank;
				rows[i].Score = (int)scores[i].score;
			}
		}
	}

	// The board's tabs: whose scores, and which span.
	public void ShowYou() { leaderboardType = "you"; Refresh(); }
	public void ShowGoogle() { leaderboardType = "google"; Refresh(); }
	public void ShowFacebook() { leaderboardType = "facebook"; Refresh(); }
	public void ShowWeek() { isWeek = true; Refresh(); }
	public void ShowAllTime() { isWeek = false; Refresh(); }

	/// <summary>
	/// Shows the rows of the board of leaderboardType, or that board's empty state while its
	/// service is not connected.
	/// </summary>
	public void Refresh() {
		GameObjectHelper helper = GameObjectHelper.Instance;
		GameData.GameDataModel data = GameData.Instance.data;
		bool isFacebook = leaderboardType == "facebook";
		bool isGoogle = leaderboardType == "google";
		bool connected = isFacebook ? SPFacebook.instance.IsLoggedIn
			: !isGoogle || GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED;

		helper.emptyFBLeaderboard.SetActive(isFacebook && !connected);
		helper.emptyGoogleLeaderboard.SetActive(isGoogle && !connected);
		helper.leaderboardGrid.SetActive(connected);
		helper.weekLabel.alpha = isWeek ? 1f : 0.5f;
		helper.alltimeLabel.alpha = isWeek ? 0.5f : 1f;
		if(!connected) {
			return;
		}
		checkReset();

		LeaderboardModel[] board = isFacebook ? (isWeek ? data.dataFacebookWeek : data.dataFacebookAllTime)
			: isGoogle ? (isWeek ? data.dataGoogleWeek : data.dataGoogleAllTime)
			: (isWeek ? data.dataYouWeek : data.dataYou);
		Transform grid = helper.leaderboardGrid.transform;
		for(int i = 0; i < board.Length && i < grid.childCount; i++) {
			Transform row = grid.GetChild(i);
			row.FindChild("rank").GetComponent<UILabel>().text = (i + 1).ToString();
			row.FindChild("name").GetComponent<UILabel>().text = board[i].Name;
			row.FindChild("score").GetComponent<UILabel>().text = board[i].Score.ToString("#,##0");
		}
	}
}
