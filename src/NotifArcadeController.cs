/*
 * Yes or no button on the arcade notification popup. Yes plays the white, grey and black cover
 * tweens forward, fades out the store and social panel, and queues delayexpand for when Black1Rot
 * finishes. delayexpand reverses the covers, resets the board and stage list, starts the arcade
 * run through startCircle, and sets the set's progress bar. No sets NONE, then coll restores
 * SCOREBOARD 0.4 seconds later.
 */
using UnityEngine;
using System.Linq;

public class NotifArcadeController : MonoBehaviour {

	/// <summary>
	/// delayexpand calls its OnClick, then calls its arcade method by name 2.3 seconds later.
	/// </summary>
	public StartCircle startCircle;
	/// <summary>
	/// True on the confirming button; false takes the back path.
	/// </summary>
	public bool yes;

	void OnClick () 
	{
		// Clicks are ignored outside NOTIFARCADE, so the buttons act only while the popup state is
		// set.
		if(GameObjectHelper.Instance.gameState == GameState.NOTIFARCADE)
		{
			GameObjectHelper.Instance.ShowNotifArcadePop(false);
			
			if(yes)
			{
				// Turned off so the panel updates its widgets while the tweens below move them.
				GameObjectHelper.Instance.BlackPanel.widgetsAreStatic = false;
				GameObjectHelper.Instance.White1Rot.enabled = GameObjectHelper.Instance.White1Pos.enabled = GameObjectHelper.Instance.White2Rot.enabled = GameObjectHelper.Instance.White2Pos.enabled =  true;
				// Delays of 0.2, 0.35 and 0.5 seconds for white, grey and black make the layers
				// start one after another, each running 0.5 seconds.
				GameObjectHelper.Instance.White1Rot.delay = GameObjectHelper.Instance.White1Pos.delay = GameObjectHelper.Instance.White2Rot.delay = GameObjectHelper.Instance.White2Pos.delay = 0.2f;
				GameObjectHelper.Instance.White1Rot.duration = GameObjectHelper.Instance.White1Pos.duration = GameObjectHelper.Instance.White2Rot.duration = GameObjectHelper.Instance.White2Pos.duration = 0.5f;
				GameObjectHelper.Instance.White1Rot.PlayForward();
				GameObjectHelper.Instance.White2Rot.PlayForward();
				GameObjectHelper.Instance.White1Pos.PlayForward();
				GameObjectHelper.Instance.White2Pos.PlayForward();
				
				GameObjectHelper.Instance.Grey1Rot.enabled = GameObjectHelper.Instance.Grey1Pos.enabled = GameObjectHelper.Instance.Grey2Rot.enabled = GameObjectHelper.Instance.Grey2Pos.enabled =  true;
				GameObjectHelper.Instance.Grey1Rot.delay = GameObjectHelper.Instance.Grey1Pos.delay = GameObjectHelper.Instance.Grey2Rot.delay = GameObjectHelper.Instance.Grey2Pos.delay = 0.35f;
				GameObjectHelper.Instance.Grey1Rot.duration = GameObjectHelper.Instance.Grey1Pos.duration = GameObjectHelper.Instance.Grey2Rot.duration = GameObjectHelper.Instance.Grey2Pos.duration = 0.5f;
				GameObjectHelper.Instance.Grey1Rot.PlayForward();
				GameObjectHelper.Instance.Grey2Rot.PlayForward();
				GameObjectHelper.Instance.Grey1Pos.PlayForward();
				GameObjectHelper.Instance.Grey2Pos.PlayForward();

				GameObjectHelper.Instance.Black1Rot.enabled = GameObjectHelper.Instance.Black1Pos.enabled = GameObjectHelper.Instance.Black2Rot.enabled = GameObjectHelper.Instance.Black2Pos.enabled =  true;
				GameObjectHelper.Instance.Black1Rot.delay = GameObjectHelper.Instance.Black1Pos.delay = GameObjectHelper.Instance.Black2Rot.delay = GameObjectHelper.Instance.Black2Pos.delay = 0.5f;
				GameObjectHelper.Instance.Black1Rot.duration = GameObjectHelper.Instance.Black1Pos.duration = GameObjectHelper.Instance.Black2Rot.duration = GameObjectHelper.Instance.Black2Pos.duration = 0.5f;
				GameObjectHelper.Instance.Black1Rot.PlayForward();
				GameObjectHelper.Instance.Black1Rot.ResetToBeginning();
				GameObjectHelper.Instance.Black1Rot.PlayForward();
				GameObjectHelper.Instance.Black2Rot.PlayForward();
				GameObjectHelper.Instance.Black1Pos.PlayForward();
				GameObjectHelper.Instance.Black2Pos.PlayForward();

				GameObjectHelper.Instance.TweenAlphaHelper(GameObjectHelper.Instance.StoreAndSocial,false);
				
				EventDelegate ev = new EventDelegate(this,"delayexpand");
				ev.oneShot = true;
				// The delegate is one-shot, so delayexpand runs on this finish only and is not
				// left on Black1Rot for later plays.
				GameObjectHelper.Instance.Black1Rot.onFinished.Add(ev);
			}
			else
			{		
				// NONE stops further clicks on this popup until coll sets SCOREBOARD.
				GameObjectHelper.Instance.gameState = GameState.NONE;
				if(!GameObjectHelper.Instance.sound.mute)
					GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.BackSound);
				Invoke("coll",0.4f);
			}
		}
	}

	/// <summary>
	/// Delays here run the other way round: black 0.15, grey 0.3 and white 0.45. The layers
	/// therefore start back in the reverse of the order they came in.
	/// </summary>
	void delayexpand()
	{
		GameObjectHelper.Instance.White1Rot.enabled = GameObjectHelper.Instance.White1Pos.enabled = GameObjectHelper.Instance.White2Rot.enabled = GameObjectHelper.Instance.White2Pos.enabled =  true;
		GameObjectHelper.Instance.White1Rot.delay = GameObjectHelper.Instance.White1Pos.delay = GameObjectHelper.Instance.White2Rot.delay = GameObjectHelper.Instance.White2Pos.delay = 0.45f;
		GameObjectHelper.Instance.White1Rot.duration = GameObjectHelper.Instance.White1Pos.duration = GameObjectHelper.Instance.White2Rot.duration = GameObjectHelper.Instance.White2Pos.duration = 0.5f;
		GameObjectHelper.Instance.White1Rot.PlayReverse();
		GameObjectHelper.Instance.White2Rot.PlayReverse();
		GameObjectHelper.Instance.White1Pos.PlayReverse();
		GameObjectHelper.Instance.White2Pos.PlayReverse();
		
		GameObjectHelper.Instance.Grey1Rot.enabled = GameObjectHelper.Instance.Grey1Pos.enabled = GameObjectHelper.Instance.Grey2Rot.enabled = GameObjectHelper.Instance.Grey2Pos.enabled =  true;
		GameObjectHelper.Instance.Grey1Rot.delay = GameObjectHelper.Instance.Grey1Pos.delay = GameObjectHelper.Instance.Grey2Rot.delay = GameObjectHelper.Instance.Grey2Pos.delay = 0.3f;
		GameObjectHelper.Instance.Grey1Rot.duration = GameObjectHelper.Instance.Grey1Pos.duration = GameObjectHelper.Instance.Grey2Rot.duration = GameObjectHelper.Instance.Grey2Pos.duration = 0.5f;
		GameObjectHelper.Instance.Grey1Rot.PlayReverse();
		GameObjectHelper.Instance.Grey2Rot.PlayReverse();
		GameObjectHelper.Instance.Grey1Pos.PlayReverse();
		GameObjectHelper.Instance.Grey2Pos.PlayReverse();
		
		GameObjectHelper.Instance.Black1Rot.enabled = GameObjectHelper.Instance.Black1Pos.enabled = GameObjectHelper.Instance.Black2Rot.enabled = GameObjectHelper.Instance.Black2Pos.enabled =  true;
		GameObjectHelper.Instance.Black1Rot.delay = GameObjectHelper.Instance.Black1Pos.delay = GameObjectHelper.Instance.Black2Rot.delay = GameObjectHelper.Instance.Black2Pos.delay = 0.15f;
		GameObjectHelper.Instance.Black1Rot.duration = GameObjectHelper.Instance.Black1Pos.duration = GameObjectHelper.Instance.Black2Rot.duration = GameObjectHelper.Instance.Black2Pos.duration = 0.5f;
		GameObjectHelper.Instance.Black1Rot.PlayReverse();
		GameObjectHelper.Instance.Black2Rot.PlayReverse();
		GameObjectHelper.Instance.Black1Pos.PlayReverse();
		GameObjectHelper.Instance.Black2Pos.PlayReverse();
		// Set selection is hidden and the score panel reset before startCircle starts the run.
		GameObjectHelper.Instance.setSelection.SetActive(false);
		GameObjectHelper.Instance.ScorePanel.Reset();
		startCircle.OnClick();
		startCircle.Invoke("arcade",2.3f);

		GameObjectHelper.Instance.ClearBoard(1);

		// The stage list panel parts are reactivated and their tweens rewound. The lines and back
		// button stay hidden until the reverse animation is triggered at the end.
		GameObjectHelper.Instance.CurrentPanel.SetActive(true);
		GameObjectHelper.Instance.CurrentPanelLine.SetActive(true);
		GameObjectHelper.Instance.CurrentBack.collider.enabled = true;
		GameObjectHelper.Instance.CurrentNav.SetActive(true);
		GameObjectHelper.Instance.CurrentNote.SetActive(true);
		GameObjectHelper.Instance.CurrentStageListContainer.SetActive(true);
		GameObjectHelper.Instance.CurrentPanel.GetComponent<TweenPosition>().ResetToBeginning();
		GameObjectHelper.Instance.CurrentPanel.GetComponent<StageListAnimation>().Line.ResetToBeginning();
		GameObjectHelper.Instance.CurrentPanel.GetComponent<StageListAnimation>().Line2.ResetToBeginning();
		GameObjectHelper.Instance.CurrentPanel.GetComponent<StageListAnimation>().Line.gameObject.SetActive(false);
		GameObjectHelper.Instance.CurrentPanel.GetComponent<StageListAnimation>().Line2.gameObject.SetActive(false);
		GameObjectHelper.Instance.CurrentPanel.GetComponent<StageListAnimation>().Back.ResetToBeginning();
		GameObjectHelper.Instance.CurrentPanel.GetComponent<StageListAnimation>().Back.gameObject.SetActive(false);

		// This is the index of the set holding the current stage. If StagePerSets is 40, stage 85
		// gives set 2, and t holds ClearedStage entries 80 to 119.
		var a = Mathf.FloorToInt((GameStageController.Instance.stageNumber / GameStageController.Instance.StagePerSets));
		var t = GameData.Instance.data.ClearedStage.Skip(a * GameStageController.Instance.StagePerSets).Take(GameStageController.Instance.StagePerSets).ToArray();
		var temp = t.Count(x => x >= 4);
		var val = 0f;
		// A cleared value of 4 adds one point, 6 adds two, 7 adds three, and anything else adds
		// none. For example, values 4, 7 and 2 give 4 points.
		for(int i=0;i<t.Length;i++)
		{
			if(t[i] == 4) val += 1;
			else if(t[i] == 6) val += 2;
			else if(t[i] == 7) val += 3;
		}
		// Points over 120 give the bar fill; three points on each of a set's 40 stages fill it.
		GameObjectHelper.Instance.ProgressList[a].value = (val / 120f);
		// Triggered last, once the panel parts are active and rewound and the progress bar holds
		// its new value.
		GameObjectHelper.Instance.CurrentPanel.GetComponent<StageListAnimation>().Back.GetComponent<StageListAnimationReverse>().OnClick();
	}

	/// <summary>
	/// Runs 0.4 seconds after the no path and puts the game back in SCOREBOARD.
	/// </summary>
	void coll()
	{
		GameObjectHelper.Instance.gameState = GameState.SCOREBOARD;
	}
}
