// Stand-in for iOS Native: Game Center (never signed in here) and the iOS rate pop-up.
using System;
using UnionAssets.FLE;

public class ISN_Result {
	public bool IsSucceeded;

	public ISN_Result(bool isSucceeded) { IsSucceeded = isSucceeded; }
}

public enum IOSDialogResult { RATED, REMIND, DECLINED }

public class IOSRateUsPopUp : EventDispatcher { }

public static class GameCenterManager {
	public static Action<ISN_Result> OnAchievementsLoaded = delegate { };

	public static bool IsPlayerAuthed { get { return false; } }
	public static float getAchievementProgress(string achievementId) { return 0f; }
	public static void submitAchievement(float percent, string achievementId, bool isCompleteNotification = true) { }
}
