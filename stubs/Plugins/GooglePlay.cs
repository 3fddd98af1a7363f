// Stand-in for Android Native's Google Play games services (connection, achievements, leaderboards, cloud save, GCM), kept in memory.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class GooglePlayConnection : SA_Singleton<GooglePlayConnection> {
	int connState = 1; // GPConnectionState: 1 DISCONNECTED, 2 CONNECTING, 3 CONNECTED

	public static PluginEnum state { get { return new PluginEnum(instance.connState); } }

	/// <summary>
	/// Connecting always succeeds here, with no sign-in and no failure event.
	/// </summary>
	public void connect() {
		if (connState != 1) return;
		connState = 2;
		PluginStubs.Later(() => {
			if (connState != 2) return;
			connState = 3;
			Debug.Log("[Google Play] connected: " + GooglePlayManager.LocalPlayerName);
			dispatch("player_connected");
		});
	}

	public void disconnect() {
		connState = 1;
		Debug.Log("[Google Play] disconnected");
		dispatch("player_disconnected");
	}
}

public class GPAchievement {
	public string id;
	public int currentSteps;
	public PluginEnum state = new PluginEnum(1); // GPAchievementState: 0 UNLOCKED, 1 REVEALED
}

public class GPScore {
	public string playerId;
	public string playerName;
	public int rank;
	public long score;
}

public class GPLeaderBoard {
	public string id;
	internal long best = -1;
	internal List<GPScore>[] loaded = { new List<GPScore>(), new List<GPScore>(), new List<GPScore>() };

	// The scores the last loadTopScores for that GPBoardTimeSpan brought (only the local player plays here).
	public List<GPScore> GetScoresList(Enum timeSpan, Enum collection) { return loaded[Convert.ToInt32(timeSpan)]; }
}

public class GooglePlayManager : SA_Singleton<GooglePlayManager> {
	public const string LocalPlayerId = "local-player", LocalPlayerName = "Local Player";
	readonly Dictionary<string, GPAchievement> achievements = new Dictionary<string, GPAchievement>();
	readonly Dictionary<string, GPLeaderBoard> boards = new Dictionary<string, GPLeaderBoard>();

	public void loadAchievements() { PluginStubs.Later(() => dispatch("achievements_loaded")); }

	public GPAchievement GetAchievement(string id) {
		GPAchievement a;
		if (!achievements.TryGetValue(id, out a)) achievements[id] = a = new GPAchievement { id = id };
		return a;
	}

	public void UnlockAchievementById(string id) {
		GetAchievement(id).state = new PluginEnum(0);
		Debug.Log("[Google Play] achievement unlocked: " + id);
	}

	/// <summary>
	/// Steps only add up here and never unlock the achievement, since no total is known. On Google
	/// Play an incremental achievement unlocks when its steps reach the total.
	/// </summary>
	public void incrementAchievementById(string id, int numSteps) { GetAchievement(id).currentSteps += numSteps; }

	public void ResetAllAchievements() { achievements.Clear(); }

	public void ShowAchievementsUI() {
		Debug.Log("[Google Play] achievements:");
		foreach (GPAchievement a in achievements.Values)
			Debug.Log("  " + a.id + (a.state.value == 0 ? " unlocked" : " steps " + a.currentSteps));
	}

	public GPLeaderBoard GetLeaderBoard(string leaderboardId) {
		GPLeaderBoard b;
		if (!boards.TryGetValue(leaderboardId, out b)) boards[leaderboardId] = b = new GPLeaderBoard { id = leaderboardId };
		return b;
	}

	public void submitScoreById(string leaderboardId, long score) {
		GPLeaderBoard b = GetLeaderBoard(leaderboardId);
		if (score > b.best) b.best = score;
	}

	// Answers with "score_request_received" (data: the GPLeaderBoard).
	public void loadTopScores(string leaderboardId, Enum timeSpan, Enum collection, int maxResults) {
		GPLeaderBoard b = GetLeaderBoard(leaderboardId);
		int span = Convert.ToInt32(timeSpan);
		PluginStubs.Later(() => {
			b.loaded[span] = new List<GPScore>();
			if (b.best >= 0 && maxResults > 0)
				b.loaded[span].Add(new GPScore { playerId = LocalPlayerId, playerName = LocalPlayerName, rank = 1, score = b.best });
			dispatch("score_request_received", b);
		});
	}
}

public class GoogleCloudResult {
	public string message;
	public int stateKey;
	public byte[] stateData;
	public string stateDataString;
	public byte[] serverConflictData;
	public string resolvedVersion;
}

public class GoogleCloudManager : SA_Singleton<GoogleCloudManager> {
	/// <summary>
	/// Any int key is kept here and no write ever conflicts, so serverConflictData and
	/// resolvedVersion stay null. Google Play's cloud save allows only four slots, keys 0 to 3.
	/// </summary>
	readonly Dictionary<int, byte[]> slots = new Dictionary<int, byte[]>();

	public void updateState(int stateKey, byte[] data) { slots[stateKey] = data; Answer("state_updated", stateKey); }
	public void loadState(int stateKey) { Answer("state_loaded", stateKey); }
	public void resolveState(int stateKey, byte[] resolvedData, string resolvedVersion) { slots[stateKey] = resolvedData; Answer("state_resolved", stateKey); }
	public void deleteState(int stateKey) { slots.Remove(stateKey); Answer("key_deleted", stateKey); }

	void Answer(string name, int stateKey) {
		byte[] data;
		slots.TryGetValue(stateKey, out data);
		GoogleCloudResult r = new GoogleCloudResult {
			stateKey = stateKey, stateData = data, stateDataString = data == null ? "" : Encoding.UTF8.GetString(data),
			message = data == null && name == "state_loaded" ? "STATUS_STATE_KEY_NOT_FOUND" : "STATUS_OK"
		};
		PluginStubs.Later(() => dispatch(name, r));
	}
}

public class GoogleCloudMessageService : SA_Singleton<GoogleCloudMessageService> {
	public string registrationId;
	public string lastMessage;

	public void RgisterDevice() {
		PluginStubs.Later(() => {
			registrationId = "local-gcm-registration";
			dispatch("cloud_message_service_registration_recived");
		});
	}
}
