/*
 * Opens the arcade leaderboard from the arcade home screen or the arcade scoreboard. The click
 * stores the current state so the leaderboard can return to it, then shows the store-and-social
 * strip and the leaderboard. When opened from home, it also hides the home screen and asks
 * Facebook and Google Play for fresh scores. The state stays NONE until the leaderboard
 * container's tween finishes, when a one-shot callback sets ARCADELEADERBOARD.
 */
using UnityEngine;
using UnionAssets.FLE;

public class ShowLeaderboard : MonoBehaviour {

	/// <summary>
	/// When true, the click also replays the arcade scoreboard's play animation and shows the back
	/// button.
	/// </summary>
	public bool showPlay = false;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void OnClick(){
		if(GameObjectHelper.Instance.gameState == GameState.ARCADEHOME || GameObjectHelper.Instance.gameState == GameState.ARCADESCOREBOARD){
			if(!GameObjectHelper.Instance.sound.mute){
				GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.Etc);
			}
			// Saved before the state is set to NONE, so the leaderboard knows whether to go back
			// to home or to the scoreboard.
			GameObjectHelper.Instance._prevLeaderboardState = GameObjectHelper.Instance.gameState;
			GameObjectHelper.Instance.TweenAlphaHelper(GameObjectHelper.Instance.StoreAndSocial, true);

            if (GameObjectHelper.Instance.gameState == GameState.ARCADEHOME)
            {
                GameObjectHelper.Instance.TweenAlphaHelper(GameObjectHelper.Instance.HomeAlpha, false);
                // Turns off the collider of the object named PlayZ so the hidden play button
                // cannot be tapped under the leaderboard; Find throws if that object is missing.
                GameObject.Find("PlayZ").collider.enabled = false;
                if (SPFacebook.instance.IsLoggedIn)
                {
                    if (!FacebookController.Instance.IsUserInfoLoaded)
                    {
                        SPFacebook.instance.LoadUserData();
                    }
                    // Once friends are loaded, the next open fetches their scores and clears the
                    // flag. Otherwise it requests the friends list first.
                    if (FacebookController.Instance.IsFriendLoaded)
                    {
                        FacebookController.Instance.LoadCustomFBScore(SPFacebook.instance.friendsIds);
                        FacebookController.Instance.IsFriendLoaded = false;
                    }
                    else
                    {
                        SPFacebook.instance.LoadFrientdsInfo(9999);
                    }
                }
                if (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED)
                {
                    // Asks for the top 10 global scores twice, once for all time and once for the
                    // current week.
                    GooglePlayManager.instance.loadTopScores("YOUR_LEADERBOARD_ID", GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL, 10);
                    GooglePlayManager.instance.loadTopScores("YOUR_LEADERBOARD_ID", GPBoardTimeSpan.WEEK, GPCollectionType.GLOBAL, 10);
                }
            }
			GameObjectHelper.Instance.gameState = GameState.NONE;
			GameObjectHelper.Instance.showLeaderboard(true);
			GameObjectHelper.Instance.TweenAlphaHelper(GameObjectHelper.Instance.TouchNextHelper, false);
			GameObjectHelper.Instance.LeaderboardBtn2.enabled = true;
			GameObjectHelper.Instance.LeaderboardBtn2.PlayForward();
			// PlayForward sets the forward direction, so ResetToBeginning snaps the button to its
			// start value before the fade-in.
			GameObjectHelper.Instance.LeaderboardBtn2.ResetToBeginning();
			GameObjectHelper.Instance.TweenAlphaHelper(GameObjectHelper.Instance.LeaderboardBtn2, true);
			EventDelegate ev = new EventDelegate(this, "coll2");
			// A one-shot delegate is dropped after it fires once, so repeated opens do not stack
			// callbacks on the container.
			ev.oneShot = true;
			GameObjectHelper.Instance.LeaderboardContainer.onFinished.Add(ev);
			if(showPlay){
				GameObjectHelper.Instance.arcadescoreanimation.showPlay();
				GameObjectHelper.Instance.ArcadeScoreboard2.enabled = true;
				GameObjectHelper.Instance.ArcadeScoreboard2.PlayForward();
				GameObjectHelper.Instance.ArcadeScoreboard2.ResetToBeginning();
				GameObjectHelper.Instance.ArcadeScoreboard2.PlayForward();
				GameObjectHelper.Instance.ShowBackButton(true);
			}
		}
	}

	void coll2(){
		GameObjectHelper.Instance.gameState = GameState.ARCADELEADERBOARD;
	}
}
