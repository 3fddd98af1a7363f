/*
 * Keeps the game's 41 achievements in a singleton component that mirrors the saved flags in
 * GameData, paints them into parallel NGUI rows, and reconciles them with Google Play or Game
 * Center. Start builds the records and rows from the saved flags and subscribes to Google Play
 * events; a player connection loads achievements, and the load event runs Sync once. The static
 * Unlock and Increment are the in-game entry points: Unlock flags, repaints and sets isDirty, then
 * either calls Google Play or queues a banner that AnimateForward plays one at a time. Static
 * members go through Instance, so Awake and Start must have run first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using System;
using System.Security.Cryptography;

public class Achievement : MonoBehaviour {
	/// <summary>
	/// The index in this array is the achievement number used by Unlock, Increment, ResetAll and
	/// both sync loops; Start replaces any serialized value with 41 new records.
	/// </summary>
	public AchievementModel[] data;
	[System.NonSerialized]
	public static bool isDirty = false;
	
	/// <summary>
	/// Set by the first Awake; any later copy logs an error and leaves it unchanged, so every
	/// static member works on that first component.
	/// </summary>
	private static Achievement instance =  null;
	public static Achievement Instance
	{
		get { 
			return instance; 
		}
	}
	
	void Awake(){
		if(instance == null)
			instance = this;
		else
			Debug.LogError("Multiple instances");
	}

	/// <summary>
	/// Parallel to data: element x of each array shows achievement x, so each needs at least 41
	/// elements or the loop in Start throws.
	/// </summary>
	public UISprite[] UIIcon;
	public UILabel[] UIRealName;
	public UILabel[] UIDesc;

	/// <summary>
	/// Achievement indices waiting for the on-screen banner, shown first in, first out; Start
	/// creates it, so Unlock relies on Start having run.
	/// </summary>
	private Queue<int> waitingAnimation;
	/// <summary>
	/// Fades the banner made of animationLabel and animationLabelDesc in and out; its duration sets
	/// the banner's timing in AnimateForward.
	/// </summary>
	public TweenAlpha tweenAlpha;
	public UILabel animationLabel;
	public UILabel animationLabelDesc;
	/// <summary>
	/// True while a banner is running; CheckAchievement starts a new one only when it is false, so
	/// banners never overlap.
	/// </summary>
	private bool isPlaying = false;
	// Use this for initialization
	void Start () {
		waitingAnimation = new Queue<int>();

		// The table size is fixed at 41, and each record reads its flag by the same index; Sync
		// and ResetAll loop over GameData's array length and index data with it, so that array
		// must hold exactly 41 entries.
		data = new AchievementModel[41];

		// Each record joins a Google Play id with display name and goal text; unlocked copies the
		// saved flag, where 1 means unlocked.
		data[0] = new AchievementModel{ id = "YOUR_ACHIEVEMENT_ID_0", name = "achievement_achievement_1", realName = "Discovery", description = "Open Credits Page", unlocked = GameData.Instance.data.achievement[0]};
		data[1] = new AchievementModel{ id = "YOUR_ACHIEVEMENT_ID_1", name = "achievement_achievement_2", realName = "Astronomers", description = "Touch Lock on uncleared set", unlocked = GameData.Instance.data.achievement[1]};
		data[2] = new AchievementModel{ id = "YOUR_ACHIEVEMENT_ID_2", name = "achievement_achievement_3", realName = "Out of Orbit", description = "Line Cross", unlocked = GameData.Instance.data.achievement[2]};
		data[3] = new AchievementModel{ id = "YOUR_ACHIEVEMENT_ID_3", name = "achievement_achievement_4", realName = "Lucky 7", description = "Score 777 in Arcade Mode", unlocked = GameData.Instance.data.achievement[3]};
		data[4] = new AchievementModel{ id = "YOUR_ACHIEVEMENT_ID_4", name = "achievement_achievement_5", realName = "Space Invader", description = "Finish invader puzzle in frenzy", unlocked = GameData.Instance.data.achievement[4]};
		// From index 5 on, records show their real name and goal even while locked; indices 0 to 4
		// stay hidden until unlocked.
		data[5] = new AchievementModel{ id = "YOUR_ACHIEVEMENT_ID_5", name = "achievement_orion", realName = "Orion", description = "Completed 1st Puzzle", unlocked = GameData.Instance.data.achievement[5]};
		data[6] = new AchievementModel{ id = "YOUR_ACHIEVEMENT_ID_6", name = "achievement_milky_way", realName = "Milky Way", description = "Completed 15th Puzzle", unlocked = GameData.Instance.data.achievement[6]};
		data[7] = new AchievementModel{ id = "YOUR_ACHIEVEMENT_ID_7", name = "achievement_rising_star", realName = "Rising Star", description = "Collect 30 Stars", unlocked = GameData.Instance.data.achievement[7]};
		data[8] = new AchievementModel{ id = "YOUR_ACHIEVEMENT_ID_8", name = "achievement_star_collector", realName = "Star Collector", description = "Collect 250 Stars", unlocked = GameData.Instance.data.achievement[8]};
		data[9] = new AchievementModel{ id = "YOUR_ACHIEVEMENT_ID_9", name = "achievement_star_retriever", realName = "Star Retriever", description = "Collect 500 Stars", unlocked = GameData.Instance.data.achievement[9]};
		data[10] = new AchievementModel{ id = "YOUR_ACHIEVEMENT_ID_10", name = "achievement_new_star", realName = "New Star", description = "Completed 1-Set", unlocked = GameData.Instance.data.achievement[10]};
		data[11] = new AchievementModel{ id = "YOUR_ACHIEVEMENT_ID_11", name = "achievement_star_gazer", realName = "Star Gazer", description = "Completed 1-Set perfect 3 Stars", unlocked = GameData.Instance.data.achievement[11]};
		data[12] = new AchievementModel{ id = "YOUR_ACHIEVEMENT_ID_12", name = "achievement_star_lover", realName = "Star Lover", description = "Completed 3-Set perfect 3 Stars", unlocked = GameData.Instance.data.achievement[12]};
		data[13] = new AchievementModel{ id = "YOUR_ACHIEVEMENT_ID_13", name = "achievement_star_mania", realName = "Star Mania", description = "Completed 7-Set perfect 3 Stars", unlocked = GameData.Instance.data.achievement[13]};
		data[14] = new AchievementModel{ id = "YOUR_ACHIEVEMENT_ID_14", name = "achievement_star_lord", realName = "Star Lord", description = "Completed 10-Set perfect 3 Stars", unlocked = GameData.Instance.data.achievement[14]};
		data[15] = new AchievementModel{ id = "YOUR_ACHIEVEMENT_ID_15", name = "achievement_cool_guy", realName = "Cool Guy", description = "Get Cool > Great & Perfect", unlocked = GameData.Instance.data.achievement[15]};
		data[16] = new AchievementModel{ id = "YOUR_ACHIEVEMENT_ID_16", name = "achievement_great_guy", realName = "Great Guy", description = "Get Great > Cool & Perfect", unlocked = GameData.Instance.data.achievement[16]};
		data[17] = new AchievementModel{ id = "YOUR_ACHIEVEMENT_ID_17", name = "achievement_perfect_guy", realName = "Perfect Guy", description = "Get Perfect > Great & Cool", unlocked = GameData.Instance.data.achievement[17]};
		data[18] = new AchievementModel{ id = "YOUR_ACHIEVEMENT_ID_18", name = "achievement_wormhole", realName = "Wormhole", description = "Perfect Streak 10 times", unlocked = GameData.Instance.data.achievement[18]};
		data[19] = new AchievementModel{ id = "YOUR_ACHIEVEMENT_ID_19", name = "achievement_blackhole", realName = "Blackhole", description = "Perfect Streak 20 times", unlocked = GameData.Instance.data.achievement[19]};
		data[20] = new AchievementModel{ id = "YOUR_ACHIEVEMENT_ID_20", name = "achievement_alpha_brain", realName = "Alpha Brain", description = "Reach 300 pts in Arcade Mode", unlocked = GameData.Instance.data.achievement[20]};
		data[21] = new AchievementModel{ id = "YOUR_ACHIEVEMENT_ID_21", name = "achievement_beta_brain", realName = "Beta Brain", description = "Reach 800 pts in Arcade Mode", unlocked = GameData.Instance.data.achievement[21]};
		data[22] = new AchievementModel{ id = "YOUR_ACHIEVEMENT_ID_22", name = "achievement_phi_brain", realName = "Phi Brain", description = "Reach 1000 pts in Arcade Mode", unlocked = GameData.Instance.data.achievement[22]};
		data[23] = new AchievementModel{ id = "YOUR_ACHIEVEMENT_ID_23", name = "achievement_omega_brain", realName = "Omega Brain", description = "Reach 1500 pts in Arcade Mode", unlocked = GameData.Instance.data.achievement[23]};
		data[24] = new AchievementModel{ id = "YOUR_ACHIEVEMENT_ID_24", name = "achievement_startegist", realName = "Star-tegist", description = "Purchase Limited Time Offer Arcade Pack", unlocked = GameData.Instance.data.achievement[24]};
		data[25] = new AchievementModel{ id = "YOUR_ACHIEVEMENT_ID_25", name = "achievement_eclipse", realName = "Eclipse", description = "Purchase Time Extender Master (permanent)", unlocked = GameData.Instance.data.achievement[25]};
		// Index 26 is driven by GameData's skipUsage counter in both sync methods.
		data[26] = new AchievementModel{ id = "YOUR_ACHIEVEMENT_ID_26", name = "achievement_starskip_trooper", realName = "Starskip Trooper", description = "Use Skip 20 times", unlocked = GameData.Instance.data.achievement[26]};
		data[27] = new AchievementModel{ id = "YOUR_ACHIEVEMENT_ID_27", name = "achievement_challenger", realName = "Challenger", description = "Completed Challenge 3 times in 1 session of Arcade", unlocked = GameData.Instance.data.achievement[27]};
		data[28] = new AchievementModel{ id = "YOUR_ACHIEVEMENT_ID_28", name = "achievement_dare_devil", realName = "Daredevil", description = "Completed Challenge 5 times in 1 session of Arcade", unlocked = GameData.Instance.data.achievement[28]};
		data[29] = new AchievementModel{ id = "YOUR_ACHIEVEMENT_ID_29", name = "achievement_sylar", realName = "Sylar", description = "Completed Challenge 7 times in 1 session of Arcade", unlocked = GameData.Instance.data.achievement[29]};
		// Indices 30 and 31 share GameData's solutionUsage counter, with different targets.
		data[30] = new AchievementModel{ id = "YOUR_ACHIEVEMENT_ID_30", name = "achievement_stardust", realName = "Stardust", description = "Use Solution 5 times", unlocked = GameData.Instance.data.achievement[30]};
		data[31] = new AchievementModel{ id = "YOUR_ACHIEVEMENT_ID_31", name = "achievement_starlight", realName = "Starlight", description = "Use Solution 50 times", unlocked = GameData.Instance.data.achievement[31]};
		// Indices 32 to 34 share GameData's timeExtenderUsage counter.
		data[32] = new AchievementModel{ id = "YOUR_ACHIEVEMENT_ID_32", name = "achievement_time_observer", realName = "Time Observer", description = "Use Time Extender 3 times", unlocked = GameData.Instance.data.achievement[32]};
		data[33] = new AchievementModel{ id = "YOUR_ACHIEVEMENT_ID_33", name = "achievement_time_controller", realName = "Time Controller", description = "Use Time Extender 10 times", unlocked = GameData.Instance.data.achievement[33]};
		data[34] = new AchievementModel{ id = "YOUR_ACHIEVEMENT_ID_34", name = "achievement_time_traveller", realName = "Time Traveller", description = "Use Time Extender 50 times", unlocked = GameData.Instance.data.achievement[34]};
		// Index 35 is a one-shot unlock; the arcadeCount counter covers only 36 to 38.
		data[35] = new AchievementModel{ id = "YOUR_ACHIEVEMENT_ID_35", name = "achievement_skyphaser", realName = "Skyphaser", description = "Play Arcade for the 1st time", unlocked = GameData.Instance.data.achievement[35]};
		data[36] = new AchievementModel{ id = "YOUR_ACHIEVEMENT_ID_36", name = "achievement_skywalker", realName = "Skywalker", description = "Play Arcade 20 times", unlocked = GameData.Instance.data.achievement[36]};
		data[37] = new AchievementModel{ id = "YOUR_ACHIEVEMENT_ID_37", name = "achievement_skyrunner", realName = "Skyrunner", description = "Play Arcade 100 times", unlocked = GameData.Instance.data.achievement[37]};
		data[38] = new AchievementModel{ id = "YOUR_ACHIEVEMENT_ID_38", name = "achievement_skyhunter", realName = "Skyhunter", description = "Play Arcade 500 times", unlocked = GameData.Instance.data.achievement[38]};
		data[39] = new AchievementModel{ id = "YOUR_ACHIEVEMENT_ID_39", name = "achievement_social_star", realName = "Social Star", description = "Connect to Facebook", unlocked = GameData.Instance.data.achievement[39]};
		data[40] = new AchievementModel{ id = "YOUR_ACHIEVEMENT_ID_40", name = "achievement_infinity_and_beyond", realName = "Infinity and Beyond", description = "Unlock Zen Mode", unlocked = GameData.Instance.data.achievement[40]};

		// Paints every row from the loaded flags; any flag value other than 1 counts as locked.
		for(int x=0; x<data.Length; x++) {
			if(data[x].unlocked != 1) {
				UIIcon[x].spriteName = "icon-achievement-no";
				// hidden
				if(x < 5) {
					UIRealName[x].text = "Hidden";
					UIDesc[x].text = "Play and discover this achievement";
				}
				else {
					UIRealName[x].text = data[x].realName;
					UIDesc[x].text = data[x].description;
				}
			}
			else {
				UIIcon[x].spriteName = "icon-achievement";
				UIRealName[x].text = data[x].realName;
				UIDesc[x].text = data[x].description;
			}
		}

		// A connection triggers loadAchievements, whose completion raises achievements_loaded and
		// so runs Sync; both service instances must exist before Start.
		GooglePlayConnection.instance.addEventListener("player_connected", OnPlayerConnected);
		GooglePlayManager.instance.addEventListener("achievements_loaded", OnAchievementLoaded);
	}

	// The Google Play managers outlive the scene, so the listeners go with this object.
	void OnDestroy () {
		GooglePlayConnection.instance.removeEventListener("player_connected", OnPlayerConnected);
		GooglePlayManager.instance.removeEventListener("achievements_loaded", OnAchievementLoaded);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Starts the banner coroutine only if something is queued and no banner runs; the string form
	/// of StartCoroutine passes 0 as the delay. AnimateForward calls back here when it ends,
	/// draining the queue one banner at a time.
	/// </summary>
	void CheckAchievement() {
		if(waitingAnimation.Count > 0 && !isPlaying) {
			// Set before the coroutine runs, so a second Unlock in the same frame only enqueues
			// instead of starting a second coroutine.
			isPlaying = true;
			StartCoroutine("AnimateForward", 0);
		}
	}

	public void PGSUI() {
		GooglePlayManager.instance.ShowAchievementsUI();
	}

	/// <summary>
	/// Clears only the local flags in GameData and the records; it does not repaint rows, save, or
	/// call either service, and Reset is the Google Play counterpart.
	/// </summary>
	public static void ResetAll() {
		for(int x=0; x<GameData.Instance.data.achievement.Length; x++) {
			GameData.Instance.data.achievement[x] = 0;
			Achievement.Instance.data[x].unlocked = 0;
		}
	}

	/// <summary>
	/// Shows one queued achievement: fades in, holds for tweenAlpha.duration plus 0.8 s, fades out,
	/// waits duration plus 0.5 s, then asks CheckAchievement for the next. With a 0.5 s tween that
	/// is 1.3 s visible then 1.0 s of fade-out.
	/// </summary>
	IEnumerator AnimateForward(float delay) {
		yield return new WaitForSeconds(delay);
		if(waitingAnimation.Count > 0) {
			int tonotify = waitingAnimation.Dequeue();
			animationLabel.text = Achievement.Instance.data[tonotify].realName;
			animationLabelDesc.text = Achievement.Instance.data[tonotify].description;
			isPlaying = true;
			tweenAlpha.enabled = true;
			// Setting the direction first makes ResetToBeginning rewind to the forward start, so
			// the fade-in restarts from its start value even if a previous fade stopped midway.
			tweenAlpha.PlayForward();
			tweenAlpha.ResetToBeginning();
			tweenAlpha.PlayForward();

			yield return new WaitForSeconds(tweenAlpha.duration + 0.8f);
			tweenAlpha.enabled = true;
			// Same three-step pattern in reverse, so the fade-out starts from the fully faded-in
			// end.
			tweenAlpha.PlayReverse();
			tweenAlpha.ResetToBeginning();
			tweenAlpha.PlayReverse();
			yield return new WaitForSeconds(tweenAlpha.duration + 0.5f);
			
			// Cleared before CheckAchievement so the next queued banner is allowed to start.
			isPlaying = false;

			CheckAchievement();
		}
	}

	/// <summary>
	/// The loaded results arrive later through the achievements_loaded event, handled by
	/// OnAchievementLoaded.
	/// </summary>
	void OnPlayerConnected() {
		GooglePlayManager.instance.loadAchievements();
	}

	/// <summary>
	/// Resets achievements on the Google Play side only; local flags stay as they are until
	/// ResetAll runs.
	/// </summary>
	public void Reset() {
		GooglePlayManager.instance.ResetAllAchievements();
	}

	/// <summary>
	/// Reconciles local and Google Play state per achievement. For counter-based indices it keeps
	/// the larger counter and pushes any local surplus as an increment; then it marks the row
	/// unlocked if either side says so, and re-sends a local unlock the server does not report.
	/// </summary>
	void Sync() {
		if(GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED) {
			for(int x=0; x<GameData.Instance.data.achievement.Length; x++) {
				// The returned entry's fields are read without a null check, so GetAchievement
				// must return an entry for every id in data.
				GPAchievement achievement = GooglePlayManager.instance.GetAchievement(data[x].id);
				int numsteps = 0;
				if(x == 26) {
					// Example: skipUsage 12 with 8 steps on the server gives numsteps 4, so 4
					// steps are sent and skipUsage stays 12; with 5 locally and 8 remote, numsteps
					// is -3, nothing is sent and skipUsage rises to 8.
					numsteps = GameData.Instance.data.skipUsage - achievement.currentSteps;
					GameData.Instance.data.skipUsage = Mathf.Max(achievement.currentSteps, GameData.Instance.data.skipUsage);
					// Only achievements still locked locally are incremented, so a finished one
					// gets no extra steps.
					if(GameData.Instance.data.achievement[x] == 0 && numsteps > 0) {
						GooglePlayManager.instance.incrementAchievementById(Achievement.Instance.data[x].id, numsteps);
					}
				}
				else if(x == 30 || x == 31) {
					// After index 30 raises solutionUsage to its server steps, index 31 computes
					// against the raised value; the same chaining applies to 32–34 and 36–38.
					numsteps = GameData.Instance.data.solutionUsage - achievement.currentSteps;
					GameData.Instance.data.solutionUsage = Mathf.Max(achievement.currentSteps, GameData.Instance.data.solutionUsage);
					if(GameData.Instance.data.achievement[x] == 0 && numsteps > 0) {
						GooglePlayManager.instance.incrementAchievementById(Achievement.Instance.data[x].id, numsteps);
					}
				}
				else if(x >=32 && x <= 34) {
					numsteps = GameData.Instance.data.timeExtenderUsage - achievement.currentSteps;
					GameData.Instance.data.timeExtenderUsage = Mathf.Max(achievement.currentSteps, GameData.Instance.data.timeExtenderUsage);
					if(GameData.Instance.data.achievement[x] == 0 && numsteps > 0) {
						GooglePlayManager.instance.incrementAchievementById(Achievement.Instance.data[x].id, numsteps);
					}
				}
				else if(x >= 36 && x <= 38) {
					numsteps = GameData.Instance.data.arcadeCount - achievement.currentSteps;
					GameData.Instance.data.arcadeCount = Mathf.Max(achievement.currentSteps, GameData.Instance.data.arcadeCount);
					if(GameData.Instance.data.achievement[x] == 0 && numsteps > 0) {
						GooglePlayManager.instance.incrementAchievementById(Achievement.Instance.data[x].id, numsteps);
					}
				}
					// Runs for every index, including those that took no counter branch above; a
					// server unlock is copied into GameData and the row.
					if(achievement.state == GPAchievementState.STATE_UNLOCKED) {
						GameData.Instance.data.achievement[x] = 1;
						data[x].unlocked = 1;
						UIIcon[x].spriteName = "icon-achievement";
						UIRealName[x].text = data[x].realName;
						UIDesc[x].text = data[x].description;
					}
					else if(GameData.Instance.data.achievement[x] == 1) {
						data[x].unlocked = 1;
						UIIcon[x].spriteName = "icon-achievement";
						UIRealName[x].text = data[x].realName;
						UIDesc[x].text = data[x].description;
						if(x == 26)
							GooglePlayManager.instance.incrementAchievementById(Achievement.Instance.data[x].id, 1000);
						else if(x >=30 && x <= 38 && x != 35)
							GooglePlayManager.instance.incrementAchievementById(Achievement.Instance.data[x].id, 1000);
						else
							GooglePlayManager.instance.UnlockAchievementById(Achievement.Instance.data[x].id);
					}
			}
			// Saves only after an Unlock has set isDirty; flags copied from the server alone do
			// not set it.
			if(isDirty) {
				GameData.Instance.Save();
			}
		}
	}

	/// <summary>
	/// Game Center version of Sync. Progress is a percent, so steps are estimated as that percent of
	/// the step target. For example, 40% of 20 skips gives 8.
	/// </summary>
	void IOSSync() {
		// Step targets are written into each branch: 20 skips, 5 and 50 solutions, 3, 10 and 50
		// time extenders, and 20, 100 and 500 arcade plays.
		if(GameCenterManager.IsPlayerAuthed) {
			for(int x=0; x<GameData.Instance.data.achievement.Length; x++) {
				// Float so the percent arithmetic below keeps fractional steps.
				float numsteps = 0;
				if(x == 26) {
					// CeilToInt counts a partial step as whole: 42 percent of 20 is 8.4, taken as
					// 9 steps.
					numsteps = GameData.Instance.data.skipUsage - Mathf.CeilToInt(GameCenterManager.getAchievementProgress(data[x].id) / 100f * 20f);
					// Raises skipUsage to the server's step estimate when that is higher, as Sync
					// does with currentSteps.
					GameData.Instance.data.skipUsage = Mathf.Max(Mathf.CeilToInt(GameCenterManager.getAchievementProgress(data[x].id) / 100f * 20f), GameData.Instance.data.skipUsage);
					if(GameData.Instance.data.achievement[x] == 0 && numsteps > 0f) {
						// The steps are turned into a percent of the target before they are added.
						GameCenterManager.submitAchievement(GameCenterManager.getAchievementProgress(Achievement.Instance.data[x].id) + numsteps * 100f / 20f, Achievement.Instance.data[x].id);
					}
				}
				else if(x == 30) {
					// Only the last index of each shared counter (26, 31, 34, 38) raises the local
					// counter from the server value; 30, 32, 33, 36 and 37 only compute and
					// submit.
					numsteps = GameData.Instance.data.solutionUsage - Mathf.CeilToInt(GameCenterManager.getAchievementProgress(data[x].id) / 100f * 5f);
					if(GameData.Instance.data.achievement[x] == 0 && numsteps > 0f) {
						// Example: with 0 percent on the server and solutionUsage 3, numsteps is 3
						// and 0 + 3 × 100 / 5 = 60 percent is submitted.
						GameCenterManager.submitAchievement(GameCenterManager.getAchievementProgress(Achievement.Instance.data[x].id) + numsteps * 100f / 5f, Achievement.Instance.data[x].id);
					}
				}
				else if(x == 31) {
					numsteps = GameData.Instance.data.solutionUsage - Mathf.CeilToInt(GameCenterManager.getAchievementProgress(data[x].id) / 100f * 50f);
					GameData.Instance.data.solutionUsage = Mathf.Max(Mathf.CeilToInt(GameCenterManager.getAchievementProgress(data[x].id) / 100f * 50f), GameData.Instance.data.solutionUsage);
					if(GameData.Instance.data.achievement[x] == 0 && numsteps > 0f) {
						GameCenterManager.submitAchievement(GameCenterManager.getAchievementProgress(Achievement.Instance.data[x].id) + numsteps * 100f / 50f, Achievement.Instance.data[x].id);
					}
				}
				else if(x == 32) {
					numsteps = GameData.Instance.data.timeExtenderUsage - Mathf.CeilToInt(GameCenterManager.getAchievementProgress(data[x].id) / 100f * 3f);
					if(GameData.Instance.data.achievement[x] == 0 && numsteps > 0f) {
						GameCenterManager.submitAchievement(GameCenterManager.getAchievementProgress(Achievement.Instance.data[x].id) + numsteps * 100f / 3f, Achievement.Instance.data[x].id);
					}
				}
				else if(x == 33) {
					numsteps = GameData.Instance.data.timeExtenderUsage - Mathf.CeilToInt(GameCenterManager.getAchievementProgress(data[x].id) / 100f * 10f);
					if(GameData.Instance.data.achievement[x] == 0 && numsteps > 0f) {
						GameCenterManager.submitAchievement(GameCenterManager.getAchievementProgress(Achievement.Instance.data[x].id) + numsteps * 100f / 10f, Achievement.Instance.data[x].id);
					}
				}
				else if(x == 34) {
					numsteps = GameData.Instance.data.timeExtenderUsage - Mathf.CeilToInt(GameCenterManager.getAchievementProgress(data[x].id) / 100f * 50f);
					GameData.Instance.data.timeExtenderUsage = Mathf.Max(Mathf.CeilToInt(GameCenterManager.getAchievementProgress(data[x].id) / 100f * 50f), GameData.Instance.data.timeExtenderUsage);
					if(GameData.Instance.data.achievement[x] == 0 && numsteps > 0f) {
						GameCenterManager.submitAchievement(GameCenterManager.getAchievementProgress(Achievement.Instance.data[x].id) + numsteps * 100f / 50f, Achievement.Instance.data[x].id);
					}
				}
				else if(x == 36) {
					numsteps = GameData.Instance.data.arcadeCount - Mathf.CeilToInt(GameCenterManager.getAchievementProgress(data[x].id) / 100f * 20f);
					if(GameData.Instance.data.achievement[x] == 0 && numsteps > 0f) {
						GameCenterManager.submitAchievement(GameCenterManager.getAchievementProgress(Achievement.Instance.data[x].id) + numsteps * 100f / 20f, Achievement.Instance.data[x].id);
					}
				}
				else if(x == 37) {
					// With a target of 100 plays, each play is one percent, so the step and
					// percent conversions cancel out.
					numsteps = GameData.Instance.data.arcadeCount - Mathf.CeilToInt(GameCenterManager.getAchievementProgress(data[x].id) / 100f * 100f);
					if(GameData.Instance.data.achievement[x] == 0 && numsteps > 0f) {
						GameCenterManager.submitAchievement(GameCenterManager.getAchievementProgress(Achievement.Instance.data[x].id) + numsteps * 100f / 100f, Achievement.Instance.data[x].id);
					}
				}
				else if(x == 38) {
					numsteps = GameData.Instance.data.arcadeCount - Mathf.CeilToInt(GameCenterManager.getAchievementProgress(data[x].id) / 100f * 500f);
					GameData.Instance.data.arcadeCount = Mathf.Max(Mathf.CeilToInt(GameCenterManager.getAchievementProgress(data[x].id) / 100f * 500f), GameData.Instance.data.arcadeCount);
					if(GameData.Instance.data.achievement[x] == 0 && numsteps > 0f) {
						GameCenterManager.submitAchievement(GameCenterManager.getAchievementProgress(Achievement.Instance.data[x].id) + numsteps * 100f / 500f, Achievement.Instance.data[x].id);
					}
				}
					// A progress of 100 or more marks the achievement unlocked locally, whether it
					// is counter-based or a one-shot.
					if(GameCenterManager.getAchievementProgress(data[x].id) >= 100f) {
						GameData.Instance.data.achievement[x] = 1;
						data[x].unlocked = 1;
						UIIcon[x].spriteName = "icon-achievement";
						UIRealName[x].text = data[x].realName;
						UIDesc[x].text = data[x].description;
					}
					else if(GameData.Instance.data.achievement[x] == 1) {
						data[x].unlocked = 1;
						UIIcon[x].spriteName = "icon-achievement";
						UIRealName[x].text = data[x].realName;
						UIDesc[x].text = data[x].description;
						GameCenterManager.submitAchievement(100f, Achievement.Instance.data[x].id, false);
					}
			}
			
			if(isDirty) {
				GameData.Instance.Save();
			}
		}
	}

	/// <summary>
	/// Unsubscribes before syncing, so one registration leads to one Sync even if more loads
	/// arrive.
	/// </summary>
	void OnAchievementLoaded() {
		GooglePlayManager.instance.removeEventListener("achievements_loaded", OnAchievementLoaded);
		Sync();
	}

	/// <summary>
	/// A failed load keeps the handler attached, so a later successful load still runs IOSSync.
	/// </summary>
	void OnIOSAchievementLoaded(ISN_Result result) {
		if(result.IsSucceeded) {
			GameCenterManager.OnAchievementsLoaded -= OnIOSAchievementLoaded;
			IOSSync();
		}
	}

	/// <summary>
	/// Sends steps only while the achievement is locked locally and Google Play is connected;
	/// offline calls send nothing, and for counter-based indices Sync later pushes any surplus from
	/// GameData's counters.
	/// </summary>
	public static void Increment(int i, int numsteps) {
		if(GameData.Instance.data.achievement[i] == 0 && GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED) {
			GooglePlayManager.instance.incrementAchievementById(Achievement.Instance.data[i].id, numsteps);
		}
	}

	/// <summary>
	/// Does nothing if the achievement is already unlocked, so repeated calls are harmless.
	/// Otherwise records the flag, repaints the row and sets isDirty so the next Sync or IOSSync
	/// saves GameData.
	/// </summary>
	public static void Unlock(int i) {
		if(GameData.Instance.data.achievement[i] == 0) {
			GameData.Instance.data.achievement[i] = 1;
			Achievement.Instance.data[i].unlocked = 1;
			Achievement.Instance.UIIcon[i].spriteName = "icon-achievement";
			Achievement.Instance.UIRealName[i].text = Achievement.Instance.data[i].realName;
			Achievement.Instance.UIDesc[i].text = Achievement.Instance.data[i].description;
			
			isDirty = true;
			
			// When connected, only the service call is made and no banner is queued; offline, the
			// in-game banner plays instead.
			if(GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED) {
				GooglePlayManager.instance.UnlockAchievementById(Achievement.Instance.data[i].id);
			}
			else {
				Achievement.Instance.waitingAnimation.Enqueue(i);
				Achievement.Instance.CheckAchievement();
			}
		}
	}
}
