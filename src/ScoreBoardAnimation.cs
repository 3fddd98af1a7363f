/*
 * Shows the end-of-stage score board with NGUI tweens. UpdateText fills the labels from
 * GameStageController and GameData and captures the balance values. Animate(point) then slides the
 * board in and reveals stars with matching delayed sounds: one star, two for point 6, three for
 * point 7. With toggle false it runs everything back instead. On the show path the small and
 * TweenBalance coroutines reveal the time and moves stars and count the gained balance into the
 * balance label, so UpdateText has to run before Animate.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ScoreBoardAnimation : MonoBehaviour {


	/// <summary>
	/// Left star tweens always play on show; the right star's scale and shine need point 6 or more,
	/// and the middle star's need point 7.
	/// </summary>
	public TweenPosition Board;
	public TweenAlpha StarOutlineAlphaLeft;
	public TweenAlpha StarShineAlphaLeft;
	public TweenAlpha StarOutlineAlphaMiddle;
	public TweenAlpha StarShineAlphaMiddle;
	public TweenAlpha StarOutlineAlphaRight;
	public TweenAlpha StarShineAlphaRight;
	public TweenAlpha Glow;
	public TweenAlpha StarTimeAlpha;
	public TweenAlpha StarMovesAlpha;
	public TweenPosition StarOutlinePosLeft;
	public TweenPosition StarOutlinePosMiddle;
	public TweenPosition StarOutlinePosRight;
	public TweenPosition StarTimePos;
	public TweenPosition StarMovesPos;
	public TweenScale StarLeft;
	public TweenScale StarMiddle;
	public TweenScale StarRight;
	public TweenScale StarShineScaleLeft;
	public TweenScale StarShineScaleMiddle;
	public TweenScale StarShineScaleRight;



	public UILabel CurrentMovesText;
	public UILabel CurrentTimeText;
	public UILabel TotalMovesText;
	public UILabel TotalTimeText;
	public UILabel StageLabel;
	public UILabel Balance;
	public UILabel GainedBalance;

	/// <summary>
	/// Start values for TweenBalance's count-up, set only in UpdateText; gainedBalanceTween is
	/// doubled in place by the point doubler.
	/// </summary>
	public float balanceTween;
	public float gainedBalanceTween;

	public UILabel x2;

	// Use this for initialization
	void Start () {
	
	}
	
	public void UpdateText() {
		float movesRatio = ((float)GameStageController.Instance.currentStageMoves/(float)GameStageController.Instance.stageMoves);
		// Time is floored first, so 30.9 s against a 30 s limit counts as 30, and a ratio of
		// exactly 1 still counts as within the limit.
		float timeRatio = Mathf.FloorToInt(GameStageController.Instance.currentStageTimes)/GameStageController.Instance.stageTime;

		bool isMove = false;
		bool isTime = false;
		
		if(movesRatio<=1.0f) isMove = true;
		if(timeRatio<=1.0f) isTime = true;

		
		// NGUI colour tags: the current count is red (ff0000) once it exceeds the stage limit and
		// grey (393939) otherwise.
		CurrentMovesText.text = (isMove?"[393939]":"[ff0000]") + GameStageController.Instance.currentStageMoves.ToString() + "[393939] / " + GameStageController.Instance.stageMoves.ToString();
		CurrentTimeText.text = (isTime?"[393939]":"[ff0000]") + Mathf.FloorToInt(GameStageController.Instance.currentStageTimes).ToString() + " s[393939] / " + GameStageController.Instance.stageTime.ToString() + " s";

		// Stages come in groups of 40: stageNumber 45 gives group 45/40+1 = 2, which is passed to
		// Roman.ToRoman, and stage 45%40+1 = 6 within that group.
		StageLabel.text = Roman.ToRoman(Mathf.FloorToInt(GameStageController.Instance.stageNumber/40+1)) + " - " + (GameStageController.Instance.stageNumber%40+1);
		
		Balance.text = "[ffb628]" + GameData.Instance.data.Balance.ToString("#,##0");
		
		balanceTween = (float)GameData.Instance.data.Balance;
		gainedBalanceTween = (float)GameStageController.Instance.GainedBalance;

		GainedBalance.text = "[999999]( +   [ffb638]" + GameStageController.Instance.GainedBalance.ToString("#,##0") + " [999999])";
	}

	/// <summary>
	/// Rewinds the board and star tweens to their start without playing them, hides the glow sprite
	/// and x2 label by setting alpha directly, and turns the gradient off.
	/// </summary>
	public void Reset() {
		Board.ResetToBeginning();
		StarOutlinePosLeft.ResetToBeginning();
		StarOutlinePosMiddle.ResetToBeginning();
		StarOutlinePosRight.ResetToBeginning();
		StarOutlineAlphaLeft.ResetToBeginning();
		StarShineAlphaLeft.ResetToBeginning();
		StarOutlineAlphaMiddle.ResetToBeginning();
		StarShineAlphaMiddle.ResetToBeginning();
		StarOutlineAlphaRight.ResetToBeginning();
		StarShineAlphaRight.ResetToBeginning();
		Glow.GetComponent<UISprite>().alpha = 0.0f;

		StarLeft.ResetToBeginning();
		StarMiddle.ResetToBeginning();
		StarRight.ResetToBeginning();
		StarShineScaleLeft.ResetToBeginning();
		StarShineScaleMiddle.ResetToBeginning();
		StarShineScaleRight.ResetToBeginning();
		StarTimePos.ResetToBeginning();
		StarMovesPos.ResetToBeginning();

		x2.alpha = 0f;

		GameObjectHelper.Instance.ShowGradient(false);
	}

	/// <summary>
	/// Invoked by name 0.6 s into Animate, so renaming it breaks that Invoke without a compile
	/// error.
	/// </summary>
	void boardsound() {
		if(!GameObjectHelper.Instance.sound.mute)
			GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.ScoreBoardSound);
	}

	void sale() {
		GameObjectHelper.Instance.ShowSaleIcon(true);

	}
	
	/// <summary>
	/// Plays the coin sound 8 times, 0.1 s apart; mute is read once at the start, so muting midway
	/// does not stop the run.
	/// </summary>
	IEnumerator coinsound() {
		if(!GameObjectHelper.Instance.sound.mute) {
			for(int i=0; i<8; i++) {
				GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.CoinSound);
				yield return new WaitForSeconds(0.1f);
			}
		}
	}

	/// <summary>
	/// First star sound at 1.35 s, second at 1.55 s only for point 6 or more, third at 1.75 s only
	/// for point 7, lining up with the stars Animate reveals.
	/// </summary>
	IEnumerator sound(int point) {
		yield return new WaitForSeconds(1.35f);
		if(!GameObjectHelper.Instance.sound.mute) GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.StarSound1);
		yield return new WaitForSeconds(0.2f);
		if(!GameObjectHelper.Instance.sound.mute && point>=6) GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.StarSound2);
		yield return new WaitForSeconds(0.2f);
		if(!GameObjectHelper.Instance.sound.mute && point==7) GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.StarSound3);

	}

	public void Animate(int point, bool toggle = true) {
		GameObjectHelper.Instance.ShowGradient(toggle);

		if(toggle) {
			if(GameObjectHelper.Instance.gameState != GameState.TITLE) {
				Invoke("boardsound",0.6f);
				StartCoroutine("sound",point);
			}

			x2.alpha = 0f;

			StartCoroutine("small");

			// Every tween is enabled, played forward, rewound, then played forward again. The
			// first call sets the forward direction so ResetToBeginning rewinds to the from end,
			// and the second restarts it from there whatever state it was left in.
			Board.enabled = true;
			Board.PlayForward();
			Board.ResetToBeginning();
			Board.PlayForward();

			Glow.enabled = true;
			Glow.PlayForward();
			Glow.ResetToBeginning();
			Glow.PlayForward();

			StarOutlineAlphaLeft.enabled = true;
			StarOutlineAlphaLeft.PlayForward();
			StarOutlineAlphaLeft.ResetToBeginning();
			StarOutlineAlphaLeft.PlayForward();
			
			StarShineAlphaLeft.enabled = true;
			StarShineAlphaLeft.PlayForward();
			StarShineAlphaLeft.ResetToBeginning();
			StarShineAlphaLeft.PlayForward();

			StarOutlineAlphaMiddle.enabled = true;
			StarOutlineAlphaMiddle.PlayForward();
			StarOutlineAlphaMiddle.ResetToBeginning();
			StarOutlineAlphaMiddle.PlayForward();

			// The middle outline fades in for any point; its shine only for 7.
			if(point==7) {
				StarShineAlphaMiddle.enabled = true;
				StarShineAlphaMiddle.PlayForward();
				StarShineAlphaMiddle.ResetToBeginning();
				StarShineAlphaMiddle.PlayForward();
			}
			
			StarOutlineAlphaRight.enabled = true;
			StarOutlineAlphaRight.PlayForward();
			StarOutlineAlphaRight.ResetToBeginning();
			StarOutlineAlphaRight.PlayForward();
			
			if(point>=6) {
				StarShineAlphaRight.enabled = true;
				StarShineAlphaRight.PlayForward();
				StarShineAlphaRight.ResetToBeginning();
				StarShineAlphaRight.PlayForward();
			}

			StarOutlinePosLeft.enabled = true;
			StarOutlinePosLeft.PlayForward();
			StarOutlinePosLeft.ResetToBeginning();
			StarOutlinePosLeft.PlayForward();

			StarOutlinePosMiddle.enabled = true;
			StarOutlinePosMiddle.PlayForward();
			StarOutlinePosMiddle.ResetToBeginning();
			StarOutlinePosMiddle.PlayForward();

			StarOutlinePosRight.enabled = true;
			StarOutlinePosRight.PlayForward();
			StarOutlinePosRight.ResetToBeginning();
			StarOutlinePosRight.PlayForward();

			StarLeft.enabled = true;
			StarLeft.PlayForward();
			StarLeft.ResetToBeginning();
			StarLeft.PlayForward();
			
			if(point==7) {
				StarMiddle.enabled = true;
				StarMiddle.PlayForward();
				StarMiddle.ResetToBeginning();
				StarMiddle.PlayForward();
				
				StarShineScaleMiddle.enabled = true;
				StarShineScaleMiddle.PlayForward();
				StarShineScaleMiddle.ResetToBeginning();
				StarShineScaleMiddle.PlayForward();
			}
			
			if(point>=6) {
				StarRight.enabled = true;
				StarRight.PlayForward();
				StarRight.ResetToBeginning();
				StarRight.PlayForward();
				
				StarShineScaleRight.enabled = true;
				StarShineScaleRight.PlayForward();
				StarShineScaleRight.ResetToBeginning();
				StarShineScaleRight.PlayForward();
			}
			
			StarShineScaleLeft.enabled = true;
			StarShineScaleLeft.PlayForward();
			StarShineScaleLeft.ResetToBeginning();
			StarShineScaleLeft.PlayForward();

			StartCoroutine("TweenBalance");
		} else {

			// Hiding runs every board and star tween backwards whatever point was, including stars
			// that were never shown; the glow and the small time and moves stars are not touched.
			Board.enabled = true;
			Board.PlayReverse();
			Board.ResetToBeginning();
			Board.PlayReverse();

			StarOutlineAlphaLeft.enabled = true;
			StarOutlineAlphaLeft.PlayReverse();
			StarOutlineAlphaLeft.ResetToBeginning();
			StarOutlineAlphaLeft.PlayReverse();
			
			StarShineAlphaLeft.enabled = true;
			StarShineAlphaLeft.PlayReverse();
			StarShineAlphaLeft.ResetToBeginning();
			StarShineAlphaLeft.PlayReverse();
			
			StarOutlineAlphaMiddle.enabled = true;
			StarOutlineAlphaMiddle.PlayReverse();
			StarOutlineAlphaMiddle.ResetToBeginning();
			StarOutlineAlphaMiddle.PlayReverse();
			
			StarShineAlphaMiddle.enabled = true;
			StarShineAlphaMiddle.PlayReverse();
			StarShineAlphaMiddle.ResetToBeginning();
			StarShineAlphaMiddle.PlayReverse();
			
			StarOutlineAlphaRight.enabled = true;
			StarOutlineAlphaRight.PlayReverse();
			StarOutlineAlphaRight.ResetToBeginning();
			StarOutlineAlphaRight.PlayReverse();
			
			StarShineAlphaRight.enabled = true;
			StarShineAlphaRight.PlayReverse();
			StarShineAlphaRight.ResetToBeginning();
			StarShineAlphaRight.PlayReverse();

			StarOutlinePosLeft.enabled = true;
			StarOutlinePosLeft.PlayReverse();
			StarOutlinePosLeft.ResetToBeginning();
			StarOutlinePosLeft.PlayReverse();

			StarOutlinePosMiddle.enabled = true;
			StarOutlinePosMiddle.PlayReverse();
			StarOutlinePosMiddle.ResetToBeginning();
			StarOutlinePosMiddle.PlayReverse();

			StarOutlinePosRight.enabled = true;
			StarOutlinePosRight.PlayReverse();
			StarOutlinePosRight.ResetToBeginning();
			StarOutlinePosRight.PlayReverse();

			StarLeft.enabled = true;
			StarLeft.PlayReverse();
			StarLeft.ResetToBeginning();
			StarLeft.PlayReverse();
			
			StarMiddle.enabled = true;
			StarMiddle.PlayReverse();
			StarMiddle.ResetToBeginning();
			StarMiddle.PlayReverse();
			
			StarRight.enabled = true;
			StarRight.PlayReverse();
			StarRight.ResetToBeginning();
			StarRight.PlayReverse();
			
			StarShineScaleLeft.enabled = true;
			StarShineScaleLeft.PlayReverse();
			StarShineScaleLeft.ResetToBeginning();
			StarShineScaleLeft.PlayReverse();
			
			StarShineScaleMiddle.enabled = true;
			StarShineScaleMiddle.PlayReverse();
			StarShineScaleMiddle.ResetToBeginning();
			StarShineScaleMiddle.PlayReverse();
			
			StarShineScaleRight.enabled = true;
			StarShineScaleRight.PlayReverse();
			StarShineScaleRight.ResetToBeginning();
			StarShineScaleRight.PlayReverse();	
		}

	}
	

	/// <summary>
	/// wait starts at 1.7 s. If the time limit was met, the time star shows at 1.35 s and only the
	/// remaining 0.35 s is waited. So the moves star, when its limit was met, always appears 1.7 s
	/// after the start.
	/// </summary>
	IEnumerator small() {
		float wait = 1.7f;
		float moves = ((float)GameStageController.Instance.currentStageMoves/(float)GameStageController.Instance.stageMoves);
		float times = Mathf.FloorToInt(GameStageController.Instance.currentStageTimes)/GameStageController.Instance.stageTime;

		if(times<=1.0f) {
			wait-= 1.35f;
			yield return new WaitForSeconds(1.35f);
			
			StarTimeAlpha.enabled = true;
			StarTimeAlpha.ResetToBeginning();
			StarTimeAlpha.PlayForward();

			StarTimePos.enabled = true;
			StarTimePos.PlayForward();
			StarTimePos.ResetToBeginning();
			StarTimePos.PlayForward();
			
		}

		if(moves<=1.0f) {
			yield return new WaitForSeconds(wait);
			
			StarMovesAlpha.enabled = true;
			StarMovesAlpha.ResetToBeginning();
			StarMovesAlpha.PlayForward();
			
			StarMovesPos.enabled = true;
			StarMovesPos.PlayForward();
			StarMovesPos.ResetToBeginning();
			StarMovesPos.PlayForward();
		}
	}

	public IEnumerator TweenBalance() {

		// With the doubler on (pointDoubler 1), x2 appears at 2 s and the gained amount is
		// doubled, 250 becoming 500; both branches wait 2.7 s in total.
		if(GameData.Instance.data.pointDoubler==1) {
			
			yield return new WaitForSeconds(2.0f);
			x2.alpha = 1f;
			gainedBalanceTween*=2;
			GainedBalance.text = "[ffb638]" + gainedBalanceTween.ToString("#,##0") + " [999999])";
			yield return new WaitForSeconds(0.7f);

		} else yield return new WaitForSeconds(2.7f);

		if(gainedBalanceTween>0) StartCoroutine("coinsound");

		
		float toggle = 0;
		while(toggle<1.0f) {
			// toggle grows by Time.deltaTime per frame, so the count takes about one second; going
			// from 1,000 to 1,500, the frame at toggle 0.5 shows 1,250.
			float newA = Mathf.Lerp(balanceTween,(float)GameData.Instance.data.Balance,toggle);
			float newB = Mathf.Lerp(gainedBalanceTween,0f,toggle);
			Balance.text = "[ffb628]" + newA.ToString("#,##0");
			GainedBalance.text = "[ffb638]" + newB.ToString("#,##0") + " [999999])";
			yield return null;
			toggle += Time.deltaTime/1.0f;
		}
		
		// The loop exits before it ever shows toggle 1, so the exact totals are written here.
		Balance.text = "[ffb628]" + GameData.Instance.data.Balance.ToString("#,##0");
		GainedBalance.text = "[ffb638]0 [999999])";
	}


}
