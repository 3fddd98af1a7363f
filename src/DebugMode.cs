using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The DebugMode class provides debug key shortcuts for testing
/// </summary>
public class DebugMode : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	
		if(Input.GetKeyUp (KeyCode.F1)){
			for(int i = 0; i < 40; i++){
				Achievement.Unlock(i);
			}
		}else if(Input.GetKeyUp (KeyCode.F2)){
			GameObjectHelper.Instance.ShowNotifHighScorePop(true);
		}else if(Input.GetKeyUp (KeyCode.F3)){
			GameObjectHelper.Instance.ShowNotifHighScorePop(false);
		}else if(Input.GetKeyUp (KeyCode.F4)){
			Achievement.ResetAll();
		}else if(Input.GetKeyUp (KeyCode.F9)){
			string tempconvert = "[{\"id\":123456786,\"scoreGlobal\":203,\"scoreWeek\":203,\"nextReset\":1419753601}]";
			List<FBScoreModel> result = LitJson.JsonMapper.ToObject<List<FBScoreModel>>(tempconvert);
			print(result.Count);
		}else if(Input.GetKeyUp (KeyCode.F10)){
			#if UNITY_ANDROID && !UNITY_EDITOR
			GooglePurchaseTemplate temp = new GooglePurchaseTemplate();
			GameBilling.verify(temp); 
			#endif
		}else if(Input.GetKeyUp (KeyCode.F11)){
			GameObjectHelper.Instance.timeEffect.PlayForward();
			GameObjectHelper.Instance.timeEffect.ResetToBeginning();
			GameObjectHelper.Instance.timePointer.enabled = true;
			GameObjectHelper.Instance.timePointerSwipe.enabled = true;
			GameObjectHelper.Instance.timePointer.ResetToBeginning();
			GameObjectHelper.Instance.timePointerSwipe.ResetToBeginning();
			GameObjectHelper.Instance.TweenAlphaHelper(GameObjectHelper.Instance.timeEffect, true);
			GameObjectHelper.Instance.timePointerBlast.PlayForward();
			GameObjectHelper.Instance.timePointerBlast.ResetToBeginning();
			GameObjectHelper.Instance.timePointerBlast.PlayForward();
			GameObjectHelper.Instance.timePointerBlastAlpha.PlayForward();
			GameObjectHelper.Instance.timePointerBlastAlpha.ResetToBeginning();
			GameObjectHelper.Instance.timePointerBlastAlpha.PlayForward();
			GameObjectHelper.Instance.SmallFlashTop.color = new Color(0.411F,0.827F,0.827F);
			GameObjectHelper.Instance.SmallFlashBottom.color = new Color(0.411F,0.827F,0.827F);
			GameObjectHelper.Instance.SmallFlash.enabled = true;
			GameObjectHelper.Instance.SmallFlash.ResetToBeginning();
			GameObject temp = Instantiate (GameObjectHelper.Instance.TimeAdded,Vector3.zero, Quaternion.identity) as GameObject;
			temp.transform.parent = GameObjectHelper.Instance.PerfectGreatCoolContainer;
			temp.transform.localPosition = new Vector3(0,0,0);
			Destroy(temp, 1);
		}
		else if(Input.GetKeyUp (KeyCode.F12)){
			PlayerPrefs.DeleteKey("data");
			PlayerPrefs.DeleteKey("arcadeUnlocked");
			PlayerPrefs.DeleteKey("arcadeTutorial");
			PlayerPrefs.DeleteKey("isArcadeSale");
			PlayerPrefs.DeleteKey("arcadeSaleLimit");
		} else if (Input.GetKeyUp (KeyCode.Alpha5)) {
			GameData.Instance.data.timeExtenderMaster = 1;
				GameObjectHelper.Instance.TimeExtenderMasterOwned();
		} else if (Input.GetKeyUp (KeyCode.Alpha6)) {
			GameData.Instance.data.pointDoubler = 1;
				GameObjectHelper.Instance.DoublerOwned();
		} else if (Input.GetKeyUp (KeyCode.Equals)) {
			Time.timeScale *= 2;
			print("Current Timescale : " + Time.timeScale);
		} else if (Input.GetKeyUp (KeyCode.Minus)) {
			Time.timeScale /= 2;
			print("Current Timescale : " + Time.timeScale);
		} else if (Input.GetKeyUp (KeyCode.Alpha0)) {
			GameObjectHelper.Instance.showFrenzy (true);
			GameObject temp = Instantiate (GameObjectHelper.Instance.FrenzyFlare, Vector3.zero, Quaternion.identity) as GameObject;
			temp.transform.parent = GameObjectHelper.Instance.PerfectGreatCoolContainer;
			temp.transform.localPosition = new Vector3 (0, 350f, 0);
			Destroy (temp, 1);
		} else if (Input.GetKeyUp (KeyCode.Alpha9)) {
			GameObjectHelper.Instance.showFrenzy (false);
		} else if (Input.GetKeyUp (KeyCode.Alpha7)) {
			GameObjectHelper.Instance.showChallengeAlpha (true);
			GameObject temp = Instantiate (GameObjectHelper.Instance.ChallengeFlare, Vector3.zero, Quaternion.identity) as GameObject;
			temp.transform.parent = GameObjectHelper.Instance.PerfectGreatCoolContainer;
			temp.transform.localPosition = new Vector3 (0, 350f, 0);
			Destroy (temp, 1);
		} else if (Input.GetKeyUp (KeyCode.Alpha8)) {
			GameObjectHelper.Instance.ShowNotifHighScorePop(true);
		}
	}
}
