/*
 * On click in the arcade high-score notice or score board, hides the overlays and posts a native
 * screenshot with textToShare to Facebook or Twitter, according to type.
 */
using UnityEngine;

public class ShareHighScore : MonoBehaviour {

	public SocialType type;

	public string textToShare;
	
	void OnClick() {
		if(GameObjectHelper.Instance.gameState == GameState.NOTIFARCADEHIGHSCORE || GameObjectHelper.Instance.gameState == GameState.ARCADESCOREBOARD) {
			// The collider is off for 1 s, so taps within that second do not reach OnClick; coll,
			// invoked by name, turns it back on. Any other SocialType does nothing beyond this.
			collider.enabled = false;
			Invoke("coll",1f);
			if(type == SocialType.Facebook) {
				// Current positions of the social container, high-score notice, fade and sale icon
				// are saved into GameObjectHelper. The container is then made transparent and the
				// other three are moved to 99999, 99999 before the screenshot call.
				GameObjectHelper.Instance.TcontainerSocial = GameObjectHelper.Instance.containerSocial.transform.localPosition;
				GameObjectHelper.Instance.TNotifHighScore = GameObjectHelper.Instance.NotifHighScore.transform.localPosition;
				GameObjectHelper.Instance.TNotifPopUpFade = GameObjectHelper.Instance.NotifPopUpFade.transform.localPosition;
				GameObjectHelper.Instance.TSaleIcon = GameObjectHelper.Instance.SaleIcon.transform.localPosition;
				GameObjectHelper.Instance.containerSocial.alpha = 0f;
				GameObjectHelper.Instance.NotifHighScore.transform.localPosition = new Vector3(99999,99999,0);
				GameObjectHelper.Instance.NotifPopUpFade.transform.localPosition = new Vector3(99999,99999,0);
				GameObjectHelper.Instance.SaleIcon.transform.localPosition = new Vector3(99999,99999,0);
				FacebookController.Instance.PostNativeScreenshot(textToShare);
			} else if(type == SocialType.Twitter) {
				GameObjectHelper.Instance.TcontainerSocial = GameObjectHelper.Instance.containerSocial.transform.localPosition;
				GameObjectHelper.Instance.TNotifHighScore = GameObjectHelper.Instance.NotifHighScore.transform.localPosition;
				GameObjectHelper.Instance.TNotifPopUpFade = GameObjectHelper.Instance.NotifPopUpFade.transform.localPosition;
				GameObjectHelper.Instance.TSaleIcon = GameObjectHelper.Instance.SaleIcon.transform.localPosition;
				GameObjectHelper.Instance.containerSocial.alpha = 0f;
				GameObjectHelper.Instance.NotifHighScore.transform.localPosition = new Vector3(99999,99999,0);
				GameObjectHelper.Instance.NotifPopUpFade.transform.localPosition = new Vector3(99999,99999,0);
				GameObjectHelper.Instance.SaleIcon.transform.localPosition = new Vector3(99999,99999,0);
				TwitterController.Instance.PostNativeScreenshot(textToShare);
			}
		}
	}

	void coll() {
		collider.enabled = true;
	}
}
