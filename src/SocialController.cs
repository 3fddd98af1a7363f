/*
 * Connects or disconnects Facebook or Google Play, chosen by socialTypes, when clicked in the
 * social, tutorial or leaderboard state. Each click disables the button for 0.4 seconds. Facebook
 * logout resets both icons, stores 2 in isFBConnected and switches a Facebook leaderboard view to
 * its empty placeholder before saving. For Google, the manual-connect flag records 1 after a user
 * disconnect and 0 after a connect request, then saves.
 */
using UnityEngine;

public class SocialController : MonoBehaviour 
{
    public SocialType socialTypes;

	void OnClick(){
		if(GameObjectHelper.Instance.gameState == GameState.SOCIAL || GameObjectHelper.Instance.gameState == GameState.ARCADETUTORIAL || GameObjectHelper.Instance.gameState == GameState.ARCADELEADERBOARD){
			if(!GameObjectHelper.Instance.sound.mute){
				GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.Etc);
			}
			collider.enabled = false;
			Invoke("coll", 0.4f);
			if(socialTypes == SocialType.Facebook){
				// While logged in, a click logs out; otherwise it starts the Facebook connect
				// flow.
				if(SPFacebook.instance.IsLoggedIn){
					SPFacebook.instance.Logout();
					FacebookController.Instance.IsAuntifivated = false;
					GameObjectHelper.Instance.fbSprite.spriteName = "icon-facebook-connect";
					GameObjectHelper.Instance.fbSprite2.spriteName = "icon-facebook-connect";
					GameData.Instance.data.isFBConnected = 2;
					GameObjectHelper.Instance.emptyFBLeaderboardNote.text = "See how your score compare to your Facebook friends";
					GameObjectHelper.Instance.emptyFBLeaderboardSprite.localPosition = new Vector3(0, -970, 0);
					// The grid is swapped for the empty placeholder only while the Facebook board
					// is the one showing.
					if(Leaderboard.Instance.leaderboardType == "facebook"){
						GameObjectHelper.Instance.leaderboardGrid.SetActive(false);
						if(!GameObjectHelper.Instance.emptyFBLeaderboard.activeSelf){
							GameObjectHelper.Instance.emptyFBLeaderboard.SetActive(true);
						}
					}
					GameObjectHelper.Instance.emptyFBLeaderboardItem.SetActive(false);
					GameData.Instance.Save();
				}else{
					FacebookController.Instance.Connect();
				}
			}else if(socialTypes == SocialType.Google){
				// Disconnecting sets googleManualConnect to 1 and connecting sets it to 0; each is
				// saved right away.
				if(GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED) {
					GooglePlayConnection.instance.disconnect();
					GameData.Instance.data.googleManualConnect = 1;
				} else {
                    GooglePlayConnection.instance.connect();
					GameData.Instance.data.googleManualConnect = 0;
				}
				GameData.Instance.Save();
			}
		}
	}

	void coll(){
		collider.enabled = true;
	}
}
