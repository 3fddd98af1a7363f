/*
 * Drives the arcade results display. UpdateText zeroes the counters and records the starting
 * balance and gain. TweenBalance then counts all seven labels from those values to the ones held
 * by GameData and GameStageController, so UpdateText must run first. animate replays the grid
 * tweens and, during an arcade sale, shows the sale icon.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class ArcadeScoreAnimation : MonoBehaviour {
	
	public UILabel Score,
					Balance,
					GainedBalance;
	public float balanceTween,
				 gainedBalanceTween;

	public TweenAlpha arcPlayAlpha;

	public UILabel Streak,
					Perfect,
					Great,
					Cool;
	public TweenAlpha[] gridAlpha;
	public TweenPosition[] gridPosition;
	

	
	void Start () {
		
	}
	
	public void animate(){

		// A sale counts only when the flag is 1 and its limit is still ahead of local time; the
		// icon tween is rewound now and shown half a second later by sale.
		if(GameData.Instance.isArcadeSale == 1 && GameData.Instance.arcadeSaleLimit > System.DateTime.Now){
			GameObjectHelper.Instance.SaleIcon.ResetToBeginning();
			Invoke("sale", 0.5f);
		}
		for (int i = 0;i<gridAlpha.Length;i++){
			gridAlpha[i].ResetToBeginning();
			gridAlpha[i].PlayForward();

		}
		for(int i = 0; i < gridPosition.Length; i++){
			gridPosition[i].ResetToBeginning();
			gridPosition[i].PlayForward();
		}
	}
	
	private void sale(){
		GameObjectHelper.Instance.ShowSaleIcon(true);
	}
	/// <summary>
	/// Stores the current balance and gain as the start points TweenBalance counts from.
	/// </summary>
	public void UpdateText(){
		Score.text = "[ffffff]"+0;
		Streak.text = Cool.text = Great.text = Perfect.text = "[00ffff]"+0;
		Balance.text = "[00ffff]"+GameData.Instance.data.Balance.ToString("#,##0");
		balanceTween = (float)GameData.Instance.data.Balance;
		gainedBalanceTween = (float)GameStageController.Instance.GainedBalance;
		GainedBalance.text = "[999999]( +   [00ffff]" + GameStageController.Instance.GainedBalance.ToString("#,##0") + " [999999])";
	}
	public void showPlay(){
		// Playing forward first fixes the direction, so ResetToBeginning rewinds to the start of
		// the fade; the second call then plays it after a 0.5 s delay.
		arcPlayAlpha.PlayForward();
		arcPlayAlpha.delay = .5f;
		arcPlayAlpha.ResetToBeginning();
		arcPlayAlpha.PlayForward();
	}
	public void hidePlay(){
		// Same pattern in reverse with no delay, so the fade rewinds to its end value and plays
		// back.
		arcPlayAlpha.PlayReverse();
		arcPlayAlpha.delay = 0;
		arcPlayAlpha.ResetToBeginning();
		arcPlayAlpha.PlayReverse();
	}

	public IEnumerator TweenBalance(){
		if(GameData.Instance.data.pointDoubler == 1){
			// With the doubler on, only the gain being counted down is doubled; the balance target
			// still comes from the stored data.
			gainedBalanceTween = gainedBalanceTween * 2;
			GainedBalance.text = "[00ffff]" + gainedBalanceTween.ToString("#,##0") + " [999999])";
		}
		yield return new WaitForSeconds(0.7f);

		if(gainedBalanceTween > 0){
			StartCoroutine("coinsound");
		}

		float dur = 0.8f;
		float t = 0;

		// t grows by deltaTime/0.8 each frame, so the count takes about 0.8 s; for example, a
		// balance going from 1000 to 1500 shows 1250 at t = 0.5.
		while (t < 1) {
			float newA =  Mathf.Lerp(balanceTween, (float)GameData.Instance.data.Balance, t);
			float newB =  Mathf.Lerp(gainedBalanceTween, 0, t);
			float newStreak = Mathf.Lerp(0, GameStageController.Instance.maxPerfectStreak, t); 
			float newPerfect = Mathf.Lerp(0, GameStageController.Instance.perfectCount, t); 
			float newGreat = Mathf.Lerp(0, GameStageController.Instance.greatCount, t); 
			float newCool = Mathf.Lerp(0, GameStageController.Instance.coolCount, t); 
			float newScore = Mathf.Lerp(0, (float)GameStageController.Instance.GainedBalance, t); 
			Balance.text = "[00ffff]" + newA.ToString("#,##0");
			GainedBalance.text = "[00ffff]" + newB.ToString("#,##0") + " [999999])";
			Streak.text = "[00ffff]" + newStreak.ToString("#,##0");
			Perfect.text = "[00ffff]" + newPerfect.ToString("#,##0");
			Great.text = "[00ffff]" + newGreat.ToString("#,##0");
			Cool.text = "[00ffff]" + newCool.ToString("#,##0");
			Score.text = "[ffffff]" + newScore.ToString("#,##0");
			
			yield return null;
			t += Time.deltaTime / dur;
		}
		
		// The loop exits before showing t = 1, so the exact final values are written here.
		Balance.text = "[00ffff]"+GameData.Instance.data.Balance.ToString("#,##0");
		GainedBalance.text = "[00ffff]0" + " [999999])";
		Streak.text = "[00ffff]" + GameStageController.Instance.maxPerfectStreak.ToString();
		Perfect.text = "[00ffff]" + GameStageController.Instance.perfectCount.ToString();
		Great.text = "[00ffff]" + GameStageController.Instance.greatCount.ToString();
		Cool.text = "[00ffff]" + GameStageController.Instance.coolCount.ToString();
		Score.text = "[ffffff]" + GameStageController.Instance.GainedBalance.ToString("#,##0");

	}

	private IEnumerator coinsound(){
		// Mute is checked once; unmuted, seven coin sounds play 0.1 s apart.
		if(!GameObjectHelper.Instance.sound.mute){
			for(int i = 0; i < 7; i++){
				GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.CoinSound);
				yield return new WaitForSeconds(0.1f);
			}
		}
	}
}
