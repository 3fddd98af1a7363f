/*
 * Runs the transition from the stage-select list into a stage when a stage button is tapped.
 * OnClick saves the button's slide tween settings and fades out the other buttons, or on the first
 * run only resets them. It then slides this button away and starts staggered white, grey and black
 * curtain tweens, and delayexpand starts the ex coroutine. After 1.5s, ex restores the button and
 * panels, hides the menu containers, loads the stage and plays the curtains in reverse. After
 * another 0.55s, a camera method picks a target offset from the board size and the device. The
 * GameObjectHelper, GameStageController and AdsController singletons hold the state these steps
 * share.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GoToStage : MonoBehaviour {
	
	/// <summary>
	/// Index into stageDefinition; it is copied to GameStageController.stageNumber on click and is
	/// also read directly by tweenCam.
	/// </summary>
	public int stagenumber;
	public bool isFinished;
	
	/// <summary>
	/// Alpha tweens of the stage buttons; the entry equal to this button's own tween is skipped
	/// when fading or resetting.
	/// </summary>
	public List <TweenAlpha> alpha;
		
	public TweenScale Cube;
	public TweenScale Black;
	
	public TweenPosition Black1Pos;
	public TweenPosition Black2Pos;
	public TweenPosition White1Pos;
	public TweenPosition White2Pos;
	public TweenPosition Grey1Pos;
	public TweenPosition Grey2Pos;
	
	public TweenRotation Black1Rot;
	public TweenRotation Black2Rot;
	public TweenRotation White1Rot;
	public TweenRotation White2Rot;
	public TweenRotation Grey1Rot;
	public TweenRotation Grey2Rot;
	
	/// <summary>
	/// This button's own tweens, fetched in Start; OnClick and ex need both components on the same
	/// GameObject.
	/// </summary>
	private TweenAlpha myalpha;
	private TweenPosition mypos;
	private EventDelegate a;
	private EventDelegate b;
	private EventDelegate c;
	/// <summary>
	/// Copies of mypos.from and mypos.to taken before OnClick changes them, so ex can put the slide
	/// tween back to its setup values.
	/// </summary>
	private Vector3 from;
	private Vector3 to;
	
	void Start () {		
		myalpha = GetComponent<TweenAlpha>();
		mypos = GetComponent<TweenPosition>();
	}
	
	void Update () {
		
	}
	
	public void OnClick()
	{
		// This flag is cleared even when the click is then ignored because the state is already
		// PLAY.
		GameObjectHelper.Instance.isMainMenu=false;
		
		if( GameObjectHelper.Instance.gameState==GameState.PLAY)
			return;
		
		
		
		// Switching the state to NONE and disabling CurrentBack's collider keeps further input out
		// while the transition runs.
		GameObjectHelper.Instance.gameState = GameState.NONE;
		GameObjectHelper.Instance.CurrentBack.collider.enabled=false;
		GameObjectHelper.Instance.BulletAlpha.delay=0f;
		
		// These must be saved before the branch below overwrites mypos.from and mypos.to.
		from = mypos.from;
		to = mypos.to;
		
		if(GameObjectHelper.Instance.isFirstRun==false)
		{   
			// On a normal run the other buttons fade out via PlayReverse with no delay, and this
			// button slides to (385,-480,0) over 0.4s after a 0.1s delay.
			if( !GameObjectHelper.Instance.sound.mute)
				GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.StageSound);
			
			GameObjectHelper.Instance.ShowStoreTop(false);
			GameObjectHelper.Instance.ShowBullet(false);
			
			for(int i=0;i<alpha.Count;i++)
			{
				if(alpha[i]!=myalpha)
				{
					alpha[i].delay = 0f;
					alpha[i].enabled = true;
					alpha[i].PlayReverse();
				}
			}
		
			mypos.from = transform.localPosition;	
			mypos.to =  new Vector3(385,-480,0);
			mypos.duration=0.4f;
			mypos.delay=0.1f;
			mypos.enabled=true;
			mypos.ResetToBeginning();
			
			// With widgetsAreStatic off, the parent NGUI panel tracks moving widgets so the slide
			// and fades are redrawn; ex turns it back on after the transition.
			transform.parent.GetComponent<UIPanel>().widgetsAreStatic=false;
			
		}
		else
		{   //STart Game
			
			// On the first run there is no fade: the other buttons' alpha tweens are only reset to
			// their start.
			for(int i=0;i<alpha.Count;i++)
			{
				if(alpha[i]!=myalpha)
				{
					alpha[i].ResetToBeginning();

				}
			}
		}
		
		
		// The curtain pieces close in three waves: white after 0.65s, grey after 0.8s and black
		// after 0.95s, each lasting 0.5s; ex later reverses them in the opposite order.
		GameObjectHelper.Instance.BlackPanel.widgetsAreStatic=false;
		
		White1Rot.enabled=White1Pos.enabled=White2Rot.enabled=White2Pos.enabled=true;
		White1Rot.delay=White1Pos.delay=White2Rot.delay=White2Pos.delay=0.65f;
		White1Rot.duration=White1Pos.duration=White2Rot.duration=White2Pos.duration=0.5f;
		White1Rot.PlayForward();
		White2Rot.PlayForward();
		White1Pos.PlayForward();
		White2Pos.PlayForward();
		
		
		Grey1Rot.enabled=Grey1Pos.enabled=Grey2Rot.enabled=Grey2Pos.enabled=true;
		Grey1Rot.delay=Grey1Pos.delay=Grey2Rot.delay=Grey2Pos.delay=0.8f;
		Grey1Rot.duration=Grey1Pos.duration=Grey2Rot.duration=Grey2Pos.duration=0.5f;
		Grey1Rot.PlayForward();
		Grey2Rot.PlayForward();
		Grey1Pos.PlayForward();
		Grey2Pos.PlayForward();
		
		Black1Rot.enabled=Black1Pos.enabled=Black2Rot.enabled=Black2Pos.enabled=true;
		Black1Rot.delay=Black1Pos.delay=Black2Rot.delay=Black2Pos.delay=0.95f;
		Black1Rot.duration=Black1Pos.duration=Black2Rot.duration=Black2Pos.duration=0.5f;
		Black1Rot.PlayForward();
		Black2Rot.PlayForward();
		Black1Pos.PlayForward();
		Black2Pos.PlayForward();
		
		
		delayexpand();
		
		// The stars are hidden for the transition and shown again in ex after its 1.5s wait.
		transform.FindChild("Stars").GetComponent<UISprite>().alpha=0f;
		
		GameStageController.Instance.stageNumber = stagenumber;
		
		// Worked example: stageNumber 25 with StagePerSets 10 gives set 2, so scroll items 1 and 3
		// are deactivated; the bounds checks skip neighbours outside the list, such as the one
		// before set 0.
		int currentSet = Mathf.FloorToInt(GameStageController.Instance.stageNumber /  GameStageController.Instance.StagePerSets);
		
		if(currentSet-1>=0)
			GameObjectHelper.Instance.ScrollViewItem[currentSet-1].gameObject.SetActive(false);
		if(currentSet+1<GameObjectHelper.Instance.ScrollViewItem.Count)
			GameObjectHelper.Instance.ScrollViewItem[currentSet+1].gameObject.SetActive(false);
		
	}
	
	private void delayexpand()
	{
		bool isVungleAvailable = false;		
		
		// This method only ever sets the flag to true.
		if( !AdsController.Instance.isAdmobStarted)
			AdsController.Instance.isAdmobStarted = true; 
		
		// On the first run the stage list container is shown and all four ad timers are set to
		// -150.
		if(GameObjectHelper.Instance.isFirstRun==true)
		{
			GameObjectHelper.Instance.CurrentStageListContainer.SetActive(true);

			AdsController.Instance.AdmobTimer = -150f;
			AdsController.Instance.VungleTimer = -150f;
			AdsController.Instance.ADCTimer = -150f;
			AdsController.Instance.AdBuddizTimer = -150f;
		}
		
		
		// The coroutine is started by name, so renaming ex breaks this call without a compile
		// error.
		StartCoroutine("ex");
		
	}
	
	/// <summary>
	/// Shows Black again and grows its y scale from 0.1 to 117 over 0.5s after a 0.2s delay. It
	/// first removes the handler stored in a, then adds an onFinished handler that calls expand,
	/// which starts ex.
	/// </summary>
	private void black()
	{
		
		Black.RemoveOnFinished(a);
		Black.gameObject.SetActive(true);
		
		Black.from = new Vector3(110f,0.1f,1f);
		Black.to = new Vector3(110f,117f,1f);
		Black.duration=0.5f;
		Black.delay=0.2f;
		Black.enabled=true;
		Black.ResetToBeginning();
	
		b = new EventDelegate(this,"expand");
		Black.onFinished.Add(b);
		
		
	}
	
	private void expand()
	{
		StartCoroutine("ex");
	}
	
	IEnumerator ex()
	{
		// The moves and time HUD tweens are reset before the wait, and isFirstRun is cleared so
		// the next click takes the fade path in OnClick.
		GameObjectHelper.Instance.MovesPos.ResetToBeginning();
		GameObjectHelper.Instance.MovesScale.ResetToBeginning();

		
		GameObjectHelper.Instance.TimePos.ResetToBeginning();
		GameObjectHelper.Instance.TimeScale.ResetToBeginning();
		
		GameObjectHelper.Instance.isFirstRun=false;
		GameObjectHelper.Instance.scoreArcade.text = string.Empty;
		
		// The 1.5s wait covers the curtain close started in OnClick, whose last wave ends at 0.95s
		// delay plus 0.5s, that is 1.45s.
		yield return new WaitForSeconds(1.5f);
		
		transform.parent.GetComponent<UIPanel>().widgetsAreStatic=true;
		
		transform.FindChild("Stars").GetComponent<UISprite>().alpha=1f;
		
		GameObjectHelper.Instance.SaleIcon.ResetToBeginning();
		
		// All three play panels start at (750,1050,0), and the offset below adds to that: for a
		// stage below 13, an iPad ends at (750,950,0), an iPhone4 at (750,1000,0), and other
		// devices stay put.
		GameObjectHelper.Instance.PiecePanel.localPosition= new Vector3(750,1050,0);
		GameObjectHelper.Instance.DummyLinePanel.localPosition= new Vector3(750,1050,0);
		GameObjectHelper.Instance.CheckerPanel.localPosition= new Vector3(750,1050,0);

		// Stages below 13 are moved down 100 units on iPad and 50 units on iPhone4.
		if(GameStageController.Instance.stageNumber < 13)
		{
	
			int patchLevel = 0;
			
			if(GameObjectHelper.Instance.deviceType == DeviceResolution.iPad)
				patchLevel = -100;
			else if(GameObjectHelper.Instance.deviceType == DeviceResolution.iPhone4)
				patchLevel = -50;
			
			GameObjectHelper.Instance.PiecePanel.localPosition+= new Vector3(0,patchLevel,0);
			GameObjectHelper.Instance.DummyLinePanel.localPosition+= new Vector3(0,patchLevel,0);
			GameObjectHelper.Instance.CheckerPanel.localPosition+= new Vector3(0,patchLevel,0);
			
		}
		
		
		// Puts this button back as OnClick found it. The alpha tween runs 0 to 1 again, the slide
		// tween gets its saved from and to, and the button is placed at to with alpha 0, so it can
		// be used again.
		myalpha.from=0f;
		myalpha.to=1f;
		myalpha.ResetToBeginning();
		mypos.from = from;
		mypos.to= to;
		myalpha.ResetToBeginning();
		transform.localPosition=to;
		GetComponent<UIWidget>().alpha=0f;
		
		GameObjectHelper.Instance.CurrentPanel.SetActive(false);
		GameObjectHelper.Instance.CurrentStageListContainer.SetActive(false);
		GameObjectHelper.Instance.CurrentPanelLine.SetActive(false);
		GameObjectHelper.Instance.CurrentNav.SetActive(false);
		GameObjectHelper.Instance.CurrentNote.SetActive(false);
		GameObjectHelper.Instance.CreditPanel.SetActive(false);
		
		
		GameStageController.Instance.LoadStage(1);

		// The curtains reverse in the opposite stagger to OnClick: black after 0.15s, grey after
		// 0.3s, white after 0.45s.
		White1Rot.enabled=White1Pos.enabled=White2Rot.enabled=White2Pos.enabled=true;
		White1Rot.delay=White1Pos.delay=White2Rot.delay=White2Pos.delay=0.45f;
		White1Rot.duration=White1Pos.duration=White2Rot.duration=White2Pos.duration=0.5f;
		White1Rot.PlayReverse();
		White2Rot.PlayReverse();
		White1Pos.PlayReverse();
		White2Pos.PlayReverse();
		
		Grey1Rot.enabled=Grey1Pos.enabled=Grey2Rot.enabled=Grey2Pos.enabled=true;
		Grey1Rot.delay=Grey1Pos.delay=Grey2Rot.delay=Grey2Pos.delay=0.3f;
		Grey1Rot.duration=Grey1Pos.duration=Grey2Rot.duration=Grey2Pos.duration=0.5f;
		Grey1Rot.PlayReverse();
		Grey2Rot.PlayReverse();
		Grey1Pos.PlayReverse();
		Grey2Pos.PlayReverse();
		
		Black1Rot.enabled=Black1Pos.enabled=Black2Rot.enabled=Black2Pos.enabled=true;
		Black1Rot.delay=Black1Pos.delay=Black2Rot.delay=Black2Pos.delay=0.15f;
		Black1Rot.duration=Black1Pos.duration=Black2Rot.duration=Black2Pos.duration=0.5f;
		Black1Rot.PlayReverse();
		Black2Rot.PlayReverse();
		Black1Pos.PlayReverse();
		Black2Pos.PlayReverse();
		
		// The camera target is computed 0.55s later; both methods are invoked by name, so renaming
		// them breaks these calls without a compile error.
		if(ArcadeGenerator.Instance.createMode == true)
		{
			Invoke("tweenCamArcade",0.55f);
		}
		else
		{
			Invoke("tweenCam",0.55f);
		}
		
		
		
				
		yield return null;
		
	}
	
	/// <summary>
	/// Sets BlackPanel back to static, the opposite of the widgetsAreStatic=false assignment in
	/// OnClick.
	/// </summary>
	private void BlackPanelStatic()
	{
		GameObjectHelper.Instance.BlackPanel.widgetsAreStatic=true;
	}
	
	/// <summary>
	/// Applies the same rules as tweenCam but reads ArcadeGenerator.stageSize. The first four
	/// branches all pass x*330, or 990 when x is below 3; for example, a 3x3 board on an iPhone5 is
	/// under its maximum of 5 and yields 990.
	/// </summary>
	private void tweenCamArcade()
	{
		int maxboardsize = 0;
		
		// iPad and iPhone4 count boards of size 4 and up as large; other devices count 5 and up.
		if(GameObjectHelper.Instance.deviceType == DeviceResolution.iPad || GameObjectHelper.Instance.deviceType == DeviceResolution.iPhone4)
		{
			maxboardsize = 4;
		}
		else
		{
			maxboardsize = 5;
		}
		
		
		// An iPad never takes this branch or the square branch, so on iPad only boards wider than
		// tall avoid the final formula.
		if(ArcadeGenerator.Instance.stageSize.x < maxboardsize && ArcadeGenerator.Instance.stageSize.y < maxboardsize && GameObjectHelper.Instance.deviceType !=DeviceResolution.iPad)
		{
			float newpos =  ArcadeGenerator.Instance.stageSize.x < 3 ? 990f : ArcadeGenerator.Instance.stageSize.x * 330f; 
			
			
			GameObjectHelper.Instance.TweenPiecePanel(newpos);
			
		}
		else if(ArcadeGenerator.Instance.stageSize.x > ArcadeGenerator.Instance.stageSize.y)
		{
			float newpos =  ArcadeGenerator.Instance.stageSize.x < 3 ? 990f : ArcadeGenerator.Instance.stageSize.x * 330f; 
			
			GameObjectHelper.Instance.TweenPiecePanel(newpos);
		}
		else if(ArcadeGenerator.Instance.stageSize.x == ArcadeGenerator.Instance.stageSize.y && GameObjectHelper.Instance.deviceType !=DeviceResolution.iPad)
		{
			// 5x5 patch for everything except iPad
			float newpos =  ArcadeGenerator.Instance.stageSize.x < 3 ? 990f : ArcadeGenerator.Instance.stageSize.x * 330f; 
			GameObjectHelper.Instance.TweenPiecePanel(newpos);
		}
		else if(ArcadeGenerator.Instance.stageSize.x - ArcadeGenerator.Instance.stageSize.y == -1 && GameObjectHelper.Instance.deviceType == DeviceResolution.iPhone5)
		{
			float newpos =  ArcadeGenerator.Instance.stageSize.x < 3 ? 990f : ArcadeGenerator.Instance.stageSize.x * 330f; 
			
			GameObjectHelper.Instance.TweenPiecePanel(newpos);
		}
		else
		{
			
			float temp;
			
			// temp depends on the screen's height-to-width ratio: above 1.7 gives 1.2, from 1.6 to
			// 1.7 gives 1.8; otherwise an iPhone4 gives 2.8, and any other device gets 4+(y-4),
			// which equals y.
			if((float)UnityEngine.Screen.height/(float)UnityEngine.Screen.width > 1.7f )
			{
				temp = 1.2f;
			}
			else if((float)UnityEngine.Screen.height/(float)UnityEngine.Screen.width >= 1.6f )
			{
				temp = 1.8f;
			}
			else if(GameObjectHelper.Instance.deviceType == DeviceResolution.iPhone4 )
			{
				
				temp = 2.8f;
				
			}
			else
			{
				temp = 4 + (ArcadeGenerator.Instance.stageSize.y - 4);
				
			}
		
						
			// Worked example: a 4x6 board on an iPad with a 4:3 screen (ratio 1.33) gets temp 6
			// and newpos (6+6)*330*1125/2000 = 2227.5.
			float newpos =  ( ArcadeGenerator.Instance.stageSize.y + temp )  * 330f * 1125f/2000f;
			
			
			GameObjectHelper.Instance.TweenPiecePanel(newpos);
		}
	}
	
	/// <summary>
	/// Reads the board size from stageDefinition. The first test and the temp fallback index it
	/// with GameStageController.stageNumber, and the other lookups use this button's stagenumber,
	/// which OnClick made equal.
	/// </summary>
	private void tweenCam()
	{
		
		int maxboardsize = 0;
		
		if(GameObjectHelper.Instance.deviceType == DeviceResolution.iPad || GameObjectHelper.Instance.deviceType == DeviceResolution.iPhone4)
		{
			maxboardsize = 4;
		}
		else
		{
			maxboardsize = 5;
		}
		
		
		if(GameStageController.Instance.stageList.stageDefinition[GameStageController.Instance.stageNumber].stageSize.x < maxboardsize && GameStageController.Instance.stageList.stageDefinition[GameStageController.Instance.stageNumber].stageSize.y < maxboardsize && GameObjectHelper.Instance.deviceType !=DeviceResolution.iPad)
		{
			// For example, a 2x2 board gives 990 because of the x<3 floor, and a 4x4 board on a
			// non-iPad phone with maximum 5 gives 4*330 = 1320.
			float newpos =  GameStageController.Instance.stageList.stageDefinition[stagenumber].stageSize.x < 3 ? 990f : GameStageController.Instance.stageList.stageDefinition[stagenumber].stageSize.x * 330f; //break overlap 3x3 (1320/4)*3
			
			
			GameObjectHelper.Instance.TweenPiecePanel(newpos);
			
		}
		else if(GameStageController.Instance.stageList.stageDefinition[stagenumber].stageSize.x > GameStageController.Instance.stageList.stageDefinition[stagenumber].stageSize.y)
		{
			float newpos =  GameStageController.Instance.stageList.stageDefinition[stagenumber].stageSize.x < 3 ? 990f : GameStageController.Instance.stageList.stageDefinition[stagenumber].stageSize.x * 330f; //break overlap 3x3 (1320/4)*3
			
			
			GameObjectHelper.Instance.TweenPiecePanel(newpos);
		}
		else if(GameStageController.Instance.stageList.stageDefinition[stagenumber].stageSize.x == GameStageController.Instance.stageList.stageDefinition[stagenumber].stageSize.y && GameObjectHelper.Instance.deviceType !=DeviceResolution.iPad)
		{
			// 5x5 patch for everything except iPad
			float newpos =  GameStageController.Instance.stageList.stageDefinition[stagenumber].stageSize.x < 3 ? 990f : GameStageController.Instance.stageList.stageDefinition[stagenumber].stageSize.x * 330f; //break overlap 3x3 (1320/4)*3
			
			GameObjectHelper.Instance.TweenPiecePanel(newpos);
		}
		else if(GameStageController.Instance.stageList.stageDefinition[stagenumber].stageSize.x - GameStageController.Instance.stageList.stageDefinition[stagenumber].stageSize.y == -1 && GameObjectHelper.Instance.deviceType == DeviceResolution.iPhone5)
		{
			float newpos =  GameStageController.Instance.stageList.stageDefinition[stagenumber].stageSize.x < 3 ? 990f : GameStageController.Instance.stageList.stageDefinition[stagenumber].stageSize.x * 330f; //break overlap 3x3 (1320/4)*3
			
			GameObjectHelper.Instance.TweenPiecePanel(newpos);
		}
		else
		{
			float temp;
			
			if((float)UnityEngine.Screen.height/(float)UnityEngine.Screen.width > 1.7f )
			{
				temp = 1.2f;
			}
			else if((float)UnityEngine.Screen.height/(float)UnityEngine.Screen.width >= 1.6f )
			{
				temp = 1.8f;
			}
			else if(GameObjectHelper.Instance.deviceType == DeviceResolution.iPhone4 )
			{
				
				temp = 2.8f;
				
			}
			else
			{
				temp = 4 + (GameStageController.Instance.stageList.stageDefinition[GameStageController.Instance.stageNumber].stageSize.y - 4);
				
			}
			
					
			
			// The factor 330*1125/2000 is 185.625; with a screen ratio above 1.7 and y=6, temp 1.2
			// gives (6+1.2)*185.625 = 1336.5.
			float newpos =  ( GameStageController.Instance.stageList.stageDefinition[stagenumber].stageSize.y + temp )  * 330f * 1125f/2000f;
			
			
			GameObjectHelper.Instance.TweenPiecePanel(newpos);
		}
	}
	
	
}
