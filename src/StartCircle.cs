/*
 * Runs the main-menu transition into the Classic, Arcade or Zen mode chosen by gameMode when this
 * circle is clicked. From MAINMENU it first tweens the menu buttons away and plays an expanding
 * hole and white flashes. It then hooks a one-shot callback on the hole's scale tween, so classic,
 * arcade or zen runs only once that animation finishes. In both accepted states it then sets up
 * the shared helper's panels for the mode and sets gameState to NONE. That state makes later
 * clicks here, and clicks on other state-checking buttons, do nothing until a callback sets the
 * next state.
 */
using UnityEngine;

public class StartCircle : MonoBehaviour
{
	public CameraFixer cameraFixer;

	public TweenAlpha startShape;
	public TweenPosition startShapePosition;
	public TweenScale bg;

	public Transform Hole;
	public Transform White;
	public Transform White2;
	public Transform Blue;

	public TweenAlpha Note;

	public GameObject SetSelection;

	public Transform myTransform;

	public TweenPosition PlayPos;
	public TweenPosition StorePos;
	public TweenPosition ArcPos;

	public TweenAlpha PlayAlpha;
	public TweenAlpha StoreAlpha;
	public TweenAlpha RealStoreAlpha;
	public TweenAlpha ArcAlpha;

	public GameMode gameMode;

	public TweenPosition arcTitlePos;
	public TweenPosition arcPlayPos;
	public TweenPosition boardPos;

	public TweenAlpha arcTitleAlpha;
	public TweenAlpha arcPlayAlpha;
	public TweenAlpha boardAlpha;

	void Start ()
	{
	}
	
	void Update () 
	{
		
	}

	/// <summary>
	/// Only MAINMENU and NOTIFARCADE are handled. Only MAINMENU plays the exit animation and
	/// registers the finish callback; NOTIFARCADE skips to the mode-specific panel setup below.
	/// </summary>
	public void OnClick()
	{
		if (GameObjectHelper.Instance.gameState == GameState.MAINMENU || GameObjectHelper.Instance.gameState == GameState.NOTIFARCADE)
		{
			if (!GameObjectHelper.Instance.sound.mute)
			{
				GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.PlaySound);
			}

			if (GameObjectHelper.Instance.gameState == GameState.MAINMENU)
			{
				
				// Turning off this circle's collider stops a second click from stacking another
				// set of tweens and callbacks while the transition plays.
				collider.enabled = false;
				
				// All six menu tweens start with no delay, overriding whatever delay was set in
				// the inspector.
				ArcPos.delay = StorePos.delay = PlayAlpha.delay = PlayPos.delay = StoreAlpha.delay = ArcAlpha.delay = 0f;
				
				// Each position tween starts from wherever its button is now, so a button caught
				// mid-animation moves on from there without jumping.
				PlayPos.from = PlayPos.transform.localPosition;
				PlayPos.to = new Vector3(0, 200, 0);
				StorePos.from = StorePos.transform.localPosition;
				StorePos.to = new Vector3(0, -300, 0);
				ArcPos.from = ArcPos.transform.localPosition;
				ArcPos.to = new Vector3(0, 700, 0);
				
				PlayPos.enabled = true;
				PlayPos.ResetToBeginning();
				PlayPos.PlayForward();
				StorePos.enabled = true;
				StorePos.ResetToBeginning();
				StorePos.PlayForward();
				ArcPos.enabled = true;
				ArcPos.ResetToBeginning();
				ArcPos.PlayForward();
				
				// Calling PlayReverse before ResetToBeginning sets the reverse direction, so the
				// reset rewinds to the tween's end value and the second PlayReverse fades from
				// there back toward its start value.
				PlayAlpha.enabled = true;
				PlayAlpha.PlayReverse();
				PlayAlpha.ResetToBeginning();
				PlayAlpha.PlayReverse();
				StoreAlpha.enabled = true;
				StoreAlpha.PlayReverse();
				StoreAlpha.ResetToBeginning();
				StoreAlpha.PlayReverse();
				ArcAlpha.enabled = true;
				ArcAlpha.PlayReverse();
				ArcAlpha.ResetToBeginning();
				ArcAlpha.PlayReverse();
				
				// Unlike the three alpha tweens above, this one has its from and to set in code,
				// so it always fades from 1 to 0 whatever the inspector holds.
				RealStoreAlpha.from = 1;
				RealStoreAlpha.to = 0;
				RealStoreAlpha.enabled = true;
				RealStoreAlpha.ResetToBeginning();
				RealStoreAlpha.PlayForward();
				
				Hole.gameObject.SetActive(true);
				Hole.GetComponent<TweenScale>().enabled = true;
				Hole.GetComponent<TweenScale>().ResetToBeginning();
				Hole.GetComponent<TweenScale>().PlayForward();
				White.gameObject.SetActive(true);
				White.GetComponent<TweenAlpha>().enabled = true;
				White.GetComponent<TweenAlpha>().ResetToBeginning();
				White.GetComponent<TweenAlpha>().PlayForward();
				White.GetComponent<TweenScale>().enabled = true;
				White.GetComponent<TweenScale>().ResetToBeginning();
				White.GetComponent<TweenScale>().PlayForward();
				White2.gameObject.SetActive(true);
				White2.GetComponent<TweenAlpha>().enabled = true;
				White2.GetComponent<TweenAlpha>().ResetToBeginning();
				White2.GetComponent<TweenAlpha>().PlayForward();
				White2.GetComponent<TweenScale>().enabled = true;
				White2.GetComponent<TweenScale>().ResetToBeginning();
				White2.GetComponent<TweenScale>().PlayForward();
				
				// The hole and both flashes are placed in world space 7.5 units below this circle
				// so that they expand from the same point.
				Vector3 inGamePos = new Vector3(myTransform.position.x, myTransform.position.y - 7.5f, myTransform.position.z);
				Hole.transform.position = inGamePos;
				White.transform.position = inGamePos;
				White2.transform.position = inGamePos;
				
				// The callback is marked oneShot, so it is removed after firing once and repeated
				// transitions don't pile up handlers on the hole's tween. Any gameMode other than
				// Classic or Arcade takes the Zen path, which first calls ZenOwned.
				if (gameMode == GameMode.Classic)
				{
					EventDelegate ed = new EventDelegate(this, "classic");
					ed.oneShot = true;
					Hole.GetComponent<TweenScale>().onFinished.Add(ed);
				} 
				else if (gameMode == GameMode.Arcade)
				{
					EventDelegate ed2 = new EventDelegate(this, "arcade");
					ed2.oneShot = true;
					Hole.GetComponent<TweenScale>().onFinished.Add(ed2);
				}
				else
				{
					GameObjectHelper.Instance.ZenOwned();
					EventDelegate ed3 = new EventDelegate(this, "zen");
					ed3.oneShot = true;
					Hole.GetComponent<TweenScale>().onFinished.Add(ed3);
				}
			}
			
			// The shared helper records the mode here for both accepted states, before the
			// per-mode setup below reads it.
			GameObjectHelper.Instance.gameMode = gameMode;
			
			if (gameMode == GameMode.Classic)
			{
				GameObjectHelper.Instance.frenzyBG.gameObject.SetActive(false);
				
				SetSelection.SetActive(true);
				GameObjectHelper.Instance.ArcadePanel.SetActive(false);
				GameObjectHelper.Instance.ZenPanel.SetActive(false);
				GameObjectHelper.Instance.trackback.gameObject.SetActive(true);
				GameObjectHelper.Instance.skipArcade.gameObject.SetActive(false);
				GameObjectHelper.Instance.timeExtender.gameObject.SetActive(false);
				// The three board layers get identical scale and position, and each second
				// sub-panel sits 1125 units to the right of the first, which starts at zero.
				GameObjectHelper.Instance.itemSubContainer.localPosition = new Vector3(180, 0, 0);
				
				GameObjectHelper.Instance.PiecePanel.localScale = new Vector3(1f, 1f, 1f);
				GameObjectHelper.Instance.DummyLinePanel.localScale = new Vector3(1f, 1f, 1f);
				GameObjectHelper.Instance.CheckerPanel.localScale = new Vector3(1f, 1f, 1f);
				
				GameObjectHelper.Instance.PiecePanel.localPosition = new Vector3(750f, 1050, 0);
				GameObjectHelper.Instance.DummyLinePanel.localPosition = new Vector3(750f, 1050, 0);
				GameObjectHelper.Instance.CheckerPanel.localPosition = new Vector3(750f, 1050, 0);
				
				GameObjectHelper.Instance.SubDummyLinePanel.localScale = new Vector3(1f, 1f, 1f);
				GameObjectHelper.Instance.SubDummyLinePanel2.localScale = new Vector3(1f, 1f, 1f);
				GameObjectHelper.Instance.SubPiecePanel.localScale = new Vector3(1f, 1f, 1f);
				GameObjectHelper.Instance.SubPiecePanel2.localScale = new Vector3(1f, 1f, 1f);
				GameObjectHelper.Instance.SubCheckerPanel.localScale = new Vector3(1f, 1f, 1f);
				GameObjectHelper.Instance.SubCheckerPanel2.localScale = new Vector3(1f, 1f, 1f);
				GameObjectHelper.Instance.SubDummyLinePanel.localPosition = Vector3.zero;
				GameObjectHelper.Instance.SubDummyLinePanel2.localPosition = new Vector3(1125f, 0f, 0);
				GameObjectHelper.Instance.SubPiecePanel.localPosition = Vector3.zero;
				GameObjectHelper.Instance.SubPiecePanel2.localPosition = new Vector3(1125f, 0f, 0);
				GameObjectHelper.Instance.SubCheckerPanel.localPosition = Vector3.zero;
				GameObjectHelper.Instance.SubCheckerPanel2.localPosition = new Vector3(1125f, 0f, 0);
				
				GameObjectHelper.Instance.ClearBoard0();
				GameObjectHelper.Instance.ClearBoard1();
				
				// back runs half a second later to show the back button. The Zen branch never
				// schedules it.
				Invoke("back", 0.5f);
			}
			else if (gameMode == GameMode.Arcade)
			{
				GameObjectHelper.Instance.ArcadeBG.alpha = 1;
				GameObjectHelper.Instance.ZenBG.alpha = 0f;
				
				GameObjectHelper.Instance.frenzyBG.gameObject.SetActive(true);
				GameObjectHelper.Instance.StartCoroutine("ChangeBG", GameObjectHelper.Instance.OSTArcadeGame);
				GameObjectHelper.Instance.ArcadePanel.SetActive(true);
				GameObjectHelper.Instance.ZenPanel.SetActive(false);
				GameObjectHelper.Instance.trackback.gameObject.SetActive(false);
				GameObjectHelper.Instance.skipArcade.gameObject.SetActive(true);
				GameObjectHelper.Instance.timeExtender.gameObject.SetActive(true);
				GameObjectHelper.Instance.itemSubContainer.localPosition = new Vector3(290, 0, 0);
				
				// The Arcade intro staggers three pairs of tweens by their delays: the title at
				// 1.15 s, the play control at 1.5 s and the board at 1.85 s. Each pair fades and
				// moves together over one second.
				arcTitleAlpha.enabled = arcTitlePos.enabled = arcPlayAlpha.enabled = arcPlayPos.enabled = boardAlpha.enabled = boardPos.enabled = true;
				
				arcTitleAlpha.duration = arcTitlePos.duration = arcPlayAlpha.duration = arcPlayPos.duration = 1f;
				
				arcTitlePos.delay = arcTitleAlpha.delay = 1.15f;
				arcPlayPos.delay = arcPlayAlpha.delay = 1.5f;
				boardPos.delay = boardAlpha.delay = 1.85f;
				
				GameObjectHelper.Instance.ArcadeTopLight.ResetToBeginning();
				GameObjectHelper.Instance.ArcadeTopLight.PlayForward();
				
				// A PlayForward before ResetToBeginning sets the forward direction, so the reset
				// rewinds each tween to its start value before the final PlayForward runs it.
				arcTitleAlpha.PlayForward();
				arcTitlePos.PlayForward();
				arcPlayAlpha.PlayForward();
				arcPlayPos.PlayForward();
				boardAlpha.PlayForward();
				boardPos.PlayForward();
				
				arcTitleAlpha.ResetToBeginning();
				arcTitlePos.ResetToBeginning();
				arcPlayAlpha.ResetToBeginning();
				arcPlayPos.ResetToBeginning();
				boardAlpha.ResetToBeginning();
				boardPos.ResetToBeginning();
				
				arcTitleAlpha.PlayForward();
				arcTitlePos.PlayForward();
				arcPlayAlpha.PlayForward();
				boardAlpha.PlayForward();
				boardPos.PlayForward();
				arcPlayPos.PlayForward();
				
				GameObjectHelper.Instance.lastScore.text = GameData.Instance.data.lastScore.ToString("#,##0");
				// If reading the best score throws, the exception is swallowed and the label keeps
				// its previous text. The last score is already set from saved data.
				try
				{
					GameObjectHelper.Instance.bestScore.text = Leaderboard.bestScore().ToString("#,##0");
				}
				catch
				{
					
				}
				Invoke("back", 0.5f);
			}
			else
			{
				GameObjectHelper.Instance.trackback.gameObject.SetActive(false);
				GameObjectHelper.Instance.skipArcade.gameObject.SetActive(true);
				GameObjectHelper.Instance.timeExtender.gameObject.SetActive(false);
				GameObjectHelper.Instance.itemSubContainer.localPosition = new Vector3(180, 0, 0);
				
				GameObjectHelper.Instance.frenzyBG.gameObject.SetActive(false);
				
				GameObjectHelper.Instance.ArcadeBG.alpha = 0f;
				GameObjectHelper.Instance.ZenBG.alpha = 1f;
				
				GameObjectHelper.Instance.ArcadePanel.SetActive(false);
				GameObjectHelper.Instance.ZenPanel.SetActive(true);
				GameObjectHelper.Instance.ZenAnimationReset();
				
				// On the first Zen entry there is no stored difficulty. It defaults to 0, is
				// stored, and lastZenDiff is set to -1 and saved to GameData.
				if (PlayerPrefs.HasKey("zenDiff"))
				{
					GameObjectHelper.Instance.zenDiff = PlayerPrefs.GetInt("zenDiff");
				}
				else
				{
					GameObjectHelper.Instance.zenDiff = 0;
					PlayerPrefs.SetInt("zenDiff", GameObjectHelper.Instance.zenDiff);
					GameData.Instance.data.lastZenDiff = -1;
					GameData.Instance.Save();
				}
				
				// The label shows the enum name that the stored integer casts to, and the
				// generator is set to that same difficulty.
				GameObjectHelper.Instance.zenDiffLabel.text = ((ArcadeGenerator.DifficultyType)(GameObjectHelper.Instance.zenDiff)).ToString();
				ArcadeGenerator.Instance.adjustDiff(GameObjectHelper.Instance.zenDiff);
			}
			
			bg.enabled = true;
			Note.duration = 1f;
			Note.delay = 1.25f;
			Note.enabled = true;
			Note.PlayForward();
			
			// NONE is held until the hole's finish callback sets the next state.
			GameObjectHelper.Instance.gameState = GameState.NONE;
			
			GameObjectHelper.Instance.uiwrapper.exception.SetActive(true);
		}
	}
	
	void destro()
	{
	}
	
	/// <summary>
	/// Called by name through Invoke, so renaming it breaks the delayed call in OnClick.
	/// </summary>
	void back()
	{
		print("back");
		GameObjectHelper.Instance.ShowBackButton(true);
	}
	
	/// <summary>
	/// Runs from the hole tween's onFinished, which finds it by name through EventDelegate, so it
	/// has to stay public and keep this name.
	/// </summary>
	public void classic()
	{
		GameObjectHelper.Instance.isMainMenu = false;
		GameObjectHelper.Instance.gameState = GameState.SET_SELECTION;
		GameObjectHelper.Instance.Container.SetActive(false);
		GameObjectHelper.Instance.sphere.SetActive(false);
		// Re-enables the collider on the nested panel of each scroll view item so that set entries
		// take clicks again. FindChild returns null when that path is missing, and the collider
		// access would then throw.
		for (int i = GameObjectHelper.Instance.ScrollViewItem.Count-1; i >= 0; i--)
		{
			GameObjectHelper.Instance.ScrollViewItem[i].FindChild("Panel/DeviceResolutionAdjuster/Panel").collider.enabled = true;
		}
	}
	
	public void arcade()
	{
		GameObjectHelper.Instance.isMainMenu = false;
		GameObjectHelper.Instance.gameState = GameState.ARCADEHOME;
		GameObjectHelper.Instance.TweenAlphaHelper(GameObjectHelper.Instance.StoreAndSocial, true);
		GameObjectHelper.Instance.Container.SetActive(false);
		GameObjectHelper.Instance.sphere.SetActive(false);
		
		// The Arcade tutorial opens only while the flag is 0. Setting both PlayerPrefs and
		// GameData to 1 keeps it from showing again in this session or later ones.
		if (GameData.Instance.arcadeTutorial == 0)
		{
			GameObjectHelper.Instance.showTutorial.OnClick();
			PlayerPrefs.SetInt("arcadeTutorial",1);
			GameData.Instance.arcadeTutorial = 1;
		}
	}
	
	public void zen()
	{
		GameObjectHelper.Instance.isMainMenu = false;
		GameObjectHelper.Instance.gameState = GameState.ZENHOME;
		GameObjectHelper.Instance.Container.SetActive(false);
		GameObjectHelper.Instance.sphere.SetActive(false);
		
		GameObjectHelper.Instance.StartCoroutine("ZenAnimation");
	}
}
