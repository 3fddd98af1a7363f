/*
 * Shows ad state on a debug panel. Once a second it writes the showAdvertisement value into a
 * label and colors five sprites green or red from AdsController.Instance. Start finds the label
 * and the sprites under the child named black, so those paths must exist before the Do loop
 * starts.
 */
using UnityEngine;
using System.Collections;
using UnionAssets.FLE;

public class AdsDebug : MonoBehaviour {

	UILabel text;
	UISprite admob,vungle,ad,adc1,adc2;

	// Use this for initialization
	void Start () {
		text = transform.FindChild("black/data").GetComponent<UILabel>();
		ad = transform.FindChild("black/ad").GetComponent<UISprite>();
		admob = transform.FindChild("black/admob").GetComponent<UISprite>();
		vungle = transform.FindChild("black/vungle").GetComponent<UISprite>();
		adc1 = transform.FindChild("black/adc1").GetComponent<UISprite>();
		adc2 = transform.FindChild("black/adc2").GetComponent<UISprite>();
		StartCoroutine("Do");
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	IEnumerator Do(){
		while (true) {
			text.text = GameData.Instance.data.showAdvertisement.ToString();
			// Green once either the global time budget or the unit budget is used up. Unlike
			// AdCheck, this ignores the stage counter: for example, 260 s elapsed against 250
			// shows green even at 0 stages.
			if(AdsController.Instance.GlobalAdTime - AdsController.Instance.GlobalAdTimer <= 0 || AdsController.Instance.GlobalAdUnitLimit - AdsController.Instance.GlobalAdUnitCounter <= 0){
				ad.color = Color.green;
			}else{
				ad.color = Color.red;
			}
			
			if(AdsController.Instance.AdmobIsInterstisialsAdReady){
				admob.color = Color.green;
			}else{
				admob.color = Color.red;
			}
			
			if(AdsController.Instance.VungleIsVideoReady){
				vungle.color = Color.green;
			}else{
				vungle.color = Color.red;
			}
			
			if(AdsController.Instance.ADCIsVideoReady){
				adc1.color = Color.green;
			}else{
				adc1.color = Color.red;
			}
			
			if(AdsController.Instance.ADCIsVideoIncentiveReady){
				adc2.color = Color.green;
			}else{
				adc2.color = Color.red;
			}
			
			yield return new WaitForSeconds(1f);
		}
	}
}
