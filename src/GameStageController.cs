/*
 * Builds grid puzzle stages and runs the per-stage and per-run flow for the Classic, Arcade and
 * Zen modes. A stage arrives as two parallel '#'-separated strings, one of cell numbers
 * (stageChallenge) and one of colour names (stageColor). Create turns them into pooled pieces and
 * connector lines, and fills piecearray, CachedGamePiece and pioneer, which the limit, colour and
 * win checks read afterwards. WinLoseCondition runs ColorCheck and, once every piece's order
 * reaches 10, starts the Win coroutine in Classic; in the other modes it scores the stage with
 * getComboType and starts NextStageArcade, which requests the next stage and calls LoadStage
 * again. Update advances the clocks; at 60 seconds an Arcade run reports, saves and shows the
 * scoreboard, while a Zen run goes through ZenFinish, then delayexpand, then zenhome. All state
 * sits on one static instance and the GameObjectHelper, GameData and ArcadeGenerator singletons.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;


	/// <summary>
	/// Scene singleton reached through Instance. Methods read many fields through Instance rather
	/// than this, so a second copy would not be the one they read.
	/// </summary>
	public class GameStageController : MonoBehaviour {
		/// <summary>
		/// Seconds of "perfect" time per puzzle entry: Create sets singleStageTime = pieceCount *
		/// 0.3, so 12 entries give 3.6 s. The same value also serves as the delay before the
		/// Classic completion sound and as the grey tween delay in delayexpand.
		/// </summary>
		public const float PERFECT_COEFF = 0.3f;
		/// <summary>
		/// Spacing between cell centres in panel units. It is also the width of straight connector
		/// lines; diagonal lines use (int)(330 * √2) = 466.
		/// </summary>
		public int dist = 330;
		private static GameStageController  instance;
		/// <summary>
		/// Number of stages per set in Classic. Win divides stageNumber by it to find the set and
		/// uses it to slice ClearedStage.
		/// </summary>
		public int StagePerSets;

		public GameObject DummyLine;
		public GameObject Checker;
		/// <summary>
		/// Grid columns in x and rows in y. Cells are numbered from 1 at the top-left, left to
		/// right, then downward.
		/// </summary>
		public Vector2 stageSize = new Vector2(3,3);
		public int stageNumber;
		/// <summary>
		/// '#'-separated cell numbers. A number that appears more than once makes that cell a
		/// "rainbow" piece whose num is its count.
		/// </summary>
		public string stageChallenge;
		/// <summary>
		/// '#'-separated colour names, one per entry in stageChallenge, in the same order.
		/// </summary>
		public string stageColor;
		/// <summary>
		/// Split forms of stageChallenge and stageColor. They must have the same length because
		/// indexes into one are used in the other.
		/// </summary>
		private string[] stage;
		private string[] color;
		/// <summary>
		/// Classic move and time limits. LoadStage fills them from getMovesLimit and getTimeLimit;
		/// Win compares the current values against them.
		/// </summary>
		public int stageMoves;
		public float stageTime;
		public int currentStageMoves;
		/// <summary>
		/// Elapsed seconds for the stage in Classic, or for the whole run in Arcade; an Arcade or
		/// Zen run ends at 60.
		/// </summary>
		public float currentStageTimes;
		/// <summary>
		/// Shifts the grid so it is centred on the panel origin; see Create.
		/// </summary>
		private Vector2 offset;
		/// <summary>
		/// Score multiplier per perfect streak, indexed with Mathf.Clamp(perfectStreak, 1, 8).
		/// Index 0 is never read, a streak of 3 gives 2.25, and any streak of 8 or more gives 3.
		/// </summary>
		public float[] PERFECT_STREAK_COEFF = new float[] {1, 1.5f, 2,  2.25f, 2.5f, 2.5f, 2.75f, 2.75f, 3};
		
		// generator
		public List<string> colorList;
		public int colorindex;
		public List<string> solution;
		public List<string> colorsolution;
		
		
		public StageListController stageList;
		public Transform Container;
		public Transform buttontemplate;
		public int idx;
		/// <summary>
		/// Holds only the pieces actually spawned for the current stage. A stage is won when every
		/// element has order 10.
		/// </summary>
		public List<GamePieceController> piecearray;
		public UILabel WinLose;
		
		public string currentcolor;
		
		
		/// <summary>
		/// Holds one entry per grid cell in numbering order, with null for cells absent from the
		/// stage, so index = cell number - 1.
		/// </summary>
		public List<GamePieceController> CachedGamePiece;
		
		/// <summary>
		/// Holds two cell numbers per non-rainbow colour: those of the colour's first and last
		/// entries in stage. The two are equal when a colour occurs only once. Count / 2 is
		/// therefore used as the number of colours.
		/// </summary>
		public List<string> pioneer;
		
		public List<string> UsedColorHint;
		/// <summary>
		/// Points earned by the current stage or run. LoadStage resets it to 0; it is added to
		/// Balance, doubled when pointDoubler == 1.
		/// </summary>
		public decimal GainedBalance;
		/// <summary>
		/// Number of entries in stage, counting repeated cells, stored as float for the scoring
		/// formulas.
		/// </summary>
		public float pieceCount;
		
		
		public bool touchValid;
		/// <summary>
		/// Lets the 50-second alarm play once while the flag stays false.
		/// </summary>
		public bool isAlarmFinished;
		public bool isHighScore;
		
		// Time
		public float singleStageTime;
		/// <summary>
		/// Counts consecutive perfect stages and drops to 0 on any great or cool. maxPerfectStreak
		/// keeps its highest value for analytics.
		/// </summary>
		public int perfectStreak;
		public int perfectCount;
		public int greatCount;
		public int coolCount;
		public int maxPerfectStreak;
		
	/// <summary>
	/// Returns the first instance registered in Awake, or null before Awake and after
	/// OnApplicationQuit.
	/// </summary>
	public static GameStageController Instance
	{
		get 
		{
			return instance;
		}
	}
	
	public void  OnApplicationQuit (){
			instance = null;
		}
	
    /// <summary>
    /// The first instance to wake becomes the singleton. Later ones only log an error and stay
    /// alive without replacing it.
    /// </summary>
    void Awake()
    {
        if (instance != null)
        {
            Debug.LogError("Multiple instances");
        }
        else
        {
            instance = this;
        }
       
    }

	// Use this for initialization
	void Start ()
	{
		// Prewarms 45 connector lines and 45 checkers in the pool so Create can spawn them without
		// instantiating.
		SelvilinPoolManager.Add(DummyLine, 45);
        SelvilinPoolManager.Add(Checker, 45);
		// Plays the soundtrack on a loop through the component's attached AudioSource.
		audio.loop = true;
		audio.clip = GameObjectHelper.Instance.OST;
		audio.Play();
	}
	
	// Update is called once per frame
	void Update () {
		
		// Zen only watches the clock here. Setting gameState to NONE before ZenFinish keeps this
		// branch from firing again on later frames.
		if(GameObjectHelper.Instance.gameState == GameState.IN_GAME && GameObjectHelper.Instance.gameMode == GameMode.Zen ){
			if(currentStageTimes >= 60){
				GameObjectHelper.Instance.gameState = GameState.NONE;
				ZenFinish();
			}
		} else if(GameObjectHelper.Instance.gameState == GameState.IN_GAME && ArcadeGenerator.Instance.isFrenzy == false && GameObjectHelper.Instance.gameMode == GameMode.Arcade ){
			
			// Outside frenzy both clocks advance by the helper's deltaTime. During frenzy the
			// later branch only lowers singleStageTime, so frenzy time does not use up the
			// 60-second run.
			currentStageTimes += GameObjectHelper.Instance.deltaTime;
			singleStageTime -= GameObjectHelper.Instance.deltaTime;
			
			//alarm
			if(currentStageTimes >= 50 && currentStageTimes < 60 && GameObjectHelper.Instance.sound.mute == false && isAlarmFinished == false){
				GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.timerSound);
				isAlarmFinished = true;
			}
			
			// The run ends here. The gameState check together with setting NONE near the end of
			// this block makes it run only once.
			if(currentStageTimes >= 60 && GameObjectHelper.Instance.gameState == GameState.IN_GAME){
				TipsDispenser.Dispense();
				
				// Needs a strict majority of one rating over both others. Any tie, for example 5
				// cool and 5 great, unlocks none of the three.
				if(coolCount > greatCount && coolCount > perfectCount ){
					Achievement.Unlock(15); // Cool
				} else if ( greatCount > coolCount && greatCount > perfectCount) {
					Achievement.Unlock(16); // Great
				} else if (perfectCount > coolCount && perfectCount > greatCount){
					Achievement.Unlock(17); // Perfect
				}
				
				// The thresholds are independent, so a score of 1500 or more unlocks all four.
				if(ArcadeGenerator.Instance.pieceCount >= 300f){
					Achievement.Unlock(20);
				}
				if(ArcadeGenerator.Instance.pieceCount >= 800f){
					Achievement.Unlock(21);
				}
				if(ArcadeGenerator.Instance.pieceCount >= 1000f){
					Achievement.Unlock(22);
				}
				if(ArcadeGenerator.Instance.pieceCount >= 1500f){
					Achievement.Unlock(23);
				}
				
				// Matches only when the rounded-up score is exactly 777.
				if(Mathf.CeilToInt( ArcadeGenerator.Instance.pieceCount) == 777){
					Achievement.Unlock(3);
				}
				
				// Each item's usage count is sent as a two-digit suffix in the event name, for
				// example 3 gives "03".
				GA.API.Design.NewEvent("Arcade:Item:Solution:" + ArcadeGenerator.Instance.solutionUsage.ToString("D2"), 1f);
				GA.API.Design.NewEvent("Arcade:Item:Skip:" + ArcadeGenerator.Instance.skipUsage.ToString("D2"), 1f);
				// While timeExtenderMaster is set, the extender usage is always reported as "00".
				if(GameData.Instance.data.timeExtenderMaster == 0){
					GA.API.Design.NewEvent("Arcade:Item:TimeExtender:" + ArcadeGenerator.Instance.timeExtenderUsage.ToString("D2"), 1f);
				} else {
					GA.API.Design.NewEvent("Arcade:Item:TimeExtender:" + "00", 1f);
				}

                // Builds a 100-point bucket: 1234.5 / 100 = 12.345 rounds up to 13, giving upper
                // 1300 and lower 1201, so the event is "1201-1300". An exact 1200 gives
                // "1101-1200".
                int temppiececount = Mathf.CeilToInt(((float)Mathf.CeilToInt(ArcadeGenerator.Instance.pieceCount / 100f)) * 100f);
				int temppiececount2 = temppiececount-99;
				GA.API.Design.NewEvent("Arcade:ScoreGrade:" + temppiececount2.ToString("D4") + "-" + temppiececount.ToString("D4"), Mathf.CeilToInt(ArcadeGenerator.Instance.pieceCount));
				
				GA.API.Design.NewEvent("Arcade:Performance:PerfectCombo:" + Instance.maxPerfectStreak.ToString("D2"), 1f);
				GA.API.Design.NewEvent("Arcade:Performance:Perfect:" + Instance.perfectCount.ToString("D2"), 1f);
				GA.API.Design.NewEvent("Arcade:Performance:Great:" + Instance.greatCount.ToString("D2"), 1f);
				GA.API.Design.NewEvent("Arcade:Performance:Cool:" + Instance.coolCount.ToString("D2"), 1f);
				
				//analytic
				if(GameData.Instance.data.arcadeCount % 10 == 0 && GameData.Instance.data.arcadeCount > 0){
					GA.API.Design.NewEvent("Arcade:Engagement:" + (GameData.Instance.data.arcadeCount - 9).ToString("D4") + "-" + GameData.Instance.data.arcadeCount.ToString("D4"), 1f);
				} else if (GameData.Instance.data.arcadeCount == 1){
					GA.API.Design.NewEvent("Arcade:Engagement:0001-0001", 1f);
				}
				
				GameObjectHelper.Instance.showChallengeAlpha(false);
				// Counts the finished run toward the ad counters that AdsController reads.
				AdsController.Instance.GlobalAdUnitCounter++;
				AdsController.Instance.GlobalMinStageCounter++;
				// Stops the clock coroutine by name, which only affects coroutines started with
				// the string "StartTimer".
				StopCoroutine("StartTimer");
				
				// The run's reward is the rounded-up score; 1234.5 gives 1235.
				GainedBalance = System.Convert.ToDecimal(Mathf.CeilToInt(ArcadeGenerator.Instance.pieceCount));
				// Because currentStageTimes is at least 60, NextStageArcade only increments total
				// and swaps panels; it does not load a new stage.
				StartCoroutine("NextStageArcade");
				
				// Resetting and playing again restarts the scoreboard tween from its start even if
				// it ran before.
				GameObjectHelper.Instance.ArcadeScoreboard.enabled = true;
				GameObjectHelper.Instance.ArcadeScoreboard.delay = 0.5f;
				GameObjectHelper.Instance.ArcadeScoreboard.PlayForward();
				GameObjectHelper.Instance.ArcadeScoreboard.ResetToBeginning();
				GameObjectHelper.Instance.ArcadeScoreboard.PlayForward();
				GameObjectHelper.Instance.ArcadeScoreboard2.ResetToBeginning();
				
				
				// Blocks the leaderboard button until coll2 re-enables it 1.3 s later.
				GameObjectHelper.Instance.leaderboardClicker.enabled = false;
				this.Invoke("coll2", 1.3f);
				// aftermath runs once when the scoreboard tween finishes. oneShot removes the
				// delegate so later plays do not call it again.
				EventDelegate del2 = new EventDelegate(this, "aftermath");
				del2.oneShot = true;
				GameObjectHelper.Instance.ArcadeScoreboard.onFinished.Add(del2);
				GameObjectHelper.Instance.ShowMenuButton(false);
				GameObjectHelper.Instance.arcadescoreanimation.UpdateText();
				// The cast truncates the decimal reward to int for the leaderboard and lastScore.
				Leaderboard.submitScore((int)GainedBalance);
				GameData.Instance.data.lastScore = (int)GainedBalance;
				GameObjectHelper.Instance.lastScore.text = GameData.Instance.data.lastScore.ToString("#,##0");
				
				// If reading the best score throws, the exception is swallowed and the label keeps
				// its previous text.
				try{
					GameObjectHelper.Instance.bestScore.text = Leaderboard.bestScore().ToString("#,##0");
				} catch {
					//do nothing
				}
				
				
				// The prefix is NGUI colour markup for the label.
				GameObjectHelper.Instance.arcadescoreanimation.GainedBalance.text = "[00ffff]" 
					+ Instance.GainedBalance.ToString("#,##0") + " )";
				GameObjectHelper.Instance.arcadescoreanimation.gainedBalanceTween = ((float)Instance.GainedBalance);
					
				// With the doubler owned, a 1235 reward adds 2470 to the stored balance.
				GameData.Instance.data.Balance += (GameData.Instance.data.pointDoubler == 1) ? GainedBalance * 2 : GainedBalance;

				GameData.Instance.Save();
				
				// Set after saving, so the end-of-run block in Update cannot run again.
				GameObjectHelper.Instance.gameState = GameState.NONE;
				GameObjectHelper.Instance.arcadescoreanimation.StartCoroutine("TweenBalance");
				GameObjectHelper.Instance.arcadescoreanimation.animate();
			}
		} else if (GameObjectHelper.Instance.gameState == GameState.IN_GAME && GameObjectHelper.Instance.gameMode == GameMode.Arcade ){
			singleStageTime -= GameObjectHelper.Instance.deltaTime;
		}else if (GameObjectHelper.Instance.gameState == GameState.IN_GAME && GameObjectHelper.Instance.gameMode == GameMode.Classic ){
			currentStageTimes += GameObjectHelper.Instance.deltaTime;
		}
	}
	
	/// <summary>
	/// Second half of the Zen ending, called once when Black1Rot finishes in ZenFinish. It replays
	/// the white, grey and black tweens in reverse and then calls zenhome after 0.5 s.
	/// </summary>
	void delayexpand(){
		
		GameObjectHelper.Instance.reportZenAnalytic();
		GameObjectHelper.Instance.ZenPanel.SetActive(true);
		GameObjectHelper.Instance.ZenAnimationReset();
		GameObjectHelper.Instance.White1Rot.enabled = GameObjectHelper.Instance.White1Pos.enabled = GameObjectHelper.Instance.White2Rot.enabled = GameObjectHelper.Instance.White2Pos.enabled = true;
		// White waits 0.45 s, grey 0.3 s (PERFECT_COEFF) and black 0.15 s, so the reverse
		// animation starts with black and ends with white.
		GameObjectHelper.Instance.White1Rot.delay = GameObjectHelper.Instance.White1Pos.delay = GameObjectHelper.Instance.White2Rot.delay = GameObjectHelper.Instance.White2Pos.delay =  0.45f;
		GameObjectHelper.Instance.White1Rot.duration = GameObjectHelper.Instance.White1Pos.duration = GameObjectHelper.Instance.White2Rot.duration = GameObjectHelper.Instance.White2Pos.duration = 0.5f;
		
		GameObjectHelper.Instance.White1Rot.PlayReverse();
		GameObjectHelper.Instance.White2Rot.PlayReverse();
		GameObjectHelper.Instance.White1Pos.PlayReverse();
		GameObjectHelper.Instance.White2Pos.PlayReverse();
		
		GameObjectHelper.Instance.Grey1Rot.enabled = GameObjectHelper.Instance.Grey1Pos.enabled = GameObjectHelper.Instance.Grey2Rot.enabled = GameObjectHelper.Instance.Grey2Pos.enabled = true;
		GameObjectHelper.Instance.Grey1Rot.delay = GameObjectHelper.Instance.Grey1Pos.delay = GameObjectHelper.Instance.Grey2Rot.delay = GameObjectHelper.Instance.Grey2Pos.delay = PERFECT_COEFF;
		GameObjectHelper.Instance.Grey1Rot.duration = GameObjectHelper.Instance.Grey1Pos.duration = GameObjectHelper.Instance.Grey2Rot.duration = GameObjectHelper.Instance.Grey2Pos.duration = 0.5f;
		
		GameObjectHelper.Instance.Grey1Rot.PlayReverse();
		GameObjectHelper.Instance.Grey2Rot.PlayReverse();
		GameObjectHelper.Instance.Grey1Pos.PlayReverse();
		GameObjectHelper.Instance.Grey2Pos.PlayReverse();
		
		GameObjectHelper.Instance.Black1Rot.enabled = GameObjectHelper.Instance.Black1Pos.enabled = GameObjectHelper.Instance.Black2Rot.enabled = GameObjectHelper.Instance.Black2Pos.enabled = true;
		GameObjectHelper.Instance.Black1Rot.delay = GameObjectHelper.Instance.Black1Pos.delay = GameObjectHelper.Instance.Black2Rot.delay = GameObjectHelper.Instance.Black2Pos.delay = 0.15f;
		GameObjectHelper.Instance.Black1Rot.duration = GameObjectHelper.Instance.Black1Pos.duration = GameObjectHelper.Instance.Black2Rot.duration = GameObjectHelper.Instance.Black2Pos.duration = 0.5f;

		GameObjectHelper.Instance.Black1Rot.PlayReverse();
		GameObjectHelper.Instance.Black2Rot.PlayReverse();
		GameObjectHelper.Instance.Black1Pos.PlayReverse();
		GameObjectHelper.Instance.Black2Pos.PlayReverse();
		this.Invoke("zenhome", 0.5f);
	}
	
	/// <summary>
	/// Switches to the Zen home state and starts the helper's ZenAnimation coroutine by name.
	/// </summary>
	void zenhome(){
		GameObjectHelper.Instance.gameState = GameState.ZENHOME;
		GameObjectHelper.Instance.StartCoroutine("ZenAnimation");
	}
	
	void coll2(){
			GameObjectHelper.Instance.leaderboardClicker.enabled = true;
	}
	
	/// <summary>
	/// Runs once the Arcade scoreboard tween ends. It shows at most one popup, tried in order: high
	/// score, the doubler/extender sale, the Arcade pack sale, then rate-us, falling back to an ad
	/// check. Whatever is shown, the "touch next" hint is scheduled 2 s later.
	/// </summary>
	void aftermath(){
		
		GameObjectHelper.Instance.gameState = GameState.ARCADESCOREBOARD;
		// Needs both the new-high-score flag and a first dataYou score of at least 200.
		if((GameData.Instance.data.dataYou[0].Score >= 200) && (isHighScore)){
			GameObjectHelper.Instance.NewHighScoreText.text = "[ffffff]" + System.Convert.ToDecimal(GameData.Instance.data.lastScore).ToString("#,##0");
			GameObjectHelper.Instance.ShowNotifHighScorePop(true);
		} 
		
		else if(( (GameData.Instance.data.timeExtenderUsage >= 3) && (!PlayerPrefs.HasKey("isSaleDoubler")) )
			|| ( (GameData.Instance.data.arcadeCount % 40 == 0) && (GameData.Instance.data.arcadeCount > 39) &&  ( (GameData.Instance.data.timeExtenderMaster == 0) || (GameData.Instance.data.pointDoubler == 0) ) )){
			// Shown when the extender has been used at least 3 times and this sale was never shown
			// (PlayerPrefs key absent), or on every 40th Arcade game from the 40th on while the
			// extender or the doubler is not owned.
			GA.API.Design.NewEvent("Sale:Shown:DoublerAndExtender:Auto", 1f);
			PlayerPrefs.SetInt("isSaleDoubler", 1);
			GameObjectHelper.Instance.ShowSalePointDoublerPop(true);
		}
		else if((GameData.Instance.data.dataYou[0].Score >= 300) && (GameData.Instance.isArcadeSale == 0) && (GameData.Instance.data.timeExtenderUsage > 0) && (GameData.Instance.data.solutionUsage > 0) && (GameData.Instance.data.skipUsage > 0)){
			GA.API.Design.NewEvent("Sale:Shown:ArcadePack:Auto", 1f);
			GameData.Instance.isArcadeSale = 1;
			GameData.Instance.arcadeSaleLimit = DateTime.Now.AddDays(3);
			PlayerPrefs.SetInt("isArcadeSale", GameData.Instance.isArcadeSale);
			PlayerPrefs.SetString("arcadeSaleLimit", GameData.Instance.arcadeSaleLimit.ToString());
			GameObjectHelper.Instance.StartCoroutine("ArcadeSale");
			GameObjectHelper.Instance.ShowSalePop(true);
		} else  if(!GameObjectHelper.Instance.RateUs()){
			
				// Reached only when RateUs returns false.
				AdsController.Instance.AdCheck();
		}
		
		this.Invoke("touch", 2f);

	}
	
	/// <summary>
	/// Skips the hint if the player has already left the scoreboard state during the 2 s delay.
	/// </summary>
	private void touch(){
		
		if(GameObjectHelper.Instance.gameState == GameState.ARCADESCOREBOARD){
		GameObjectHelper.Instance.TweenAlphaHelper(GameObjectHelper.Instance.TouchNextHelper, true);
		}
	}	
	
	/// <summary>
	/// Computes the Classic time limit in seconds from the stage layout. Stages 0 to 9 always get
	/// 10 s.
	/// </summary>
	private float getTimeLimit(){
		if(stageNumber < 10){
			return 10f;
		}
		
		// Counts pieces by num, the number of times their cell appears in stageChallenge.
		int template2 = piecearray.Where(x => x.num == 2).Count();
		int template3 = piecearray.Where(x => x.num == 3).Count();
		int template4 = piecearray.Where(x => x.num == 4).Count();
		
		// Each multi-entry piece adds 3, 4 or 5, plus (n-1)n/2 for each group of n such pieces.
		// With two num-2 pieces and one num-3 piece: 6 + 4 + 1 = 11.
		int linkit = (((template2) * 3) + ((template3) * 4) + ((template4) * 5)) + (((template2 - 1) * (template2 ) / 2) 
			+ ((template3 - 1) * ( template3 ) / 2) +  ((template4 - 1) * ( template4 ) / 2));
		
		// Half the grid area rounded up, computed in float: 3x3 gives 5 and 4x4 gives 8.
		int tileNumber = Mathf.CeilToInt(stageSize.x * stageSize.y / 2);
		
		int identifier = pioneer.Count/2;

		// Continuing the example on a 4x4 grid with three colours: (11 + 8 + 3) * 0.75 = 16.5,
		// floored to 16.
		return Mathf.FloorToInt(((float)linkit + (float)tileNumber + (float)identifier)*.75f);

	}
	
	/// <summary>
	/// Computes the Classic move limit from the number of entries, the number of colours and the
	/// size of the largest colour group.
	/// </summary>
	private int getMovesLimit(){
		int identifier = pioneer.Count/2;
		
		// This local shadows the color field. Its buckets count green, orange, and every other
		// name, including rainbow.
		int[] color = new int[3];
		
		string[] zz = stageColor.Split( new string[] { "#" }, System.StringSplitOptions.None );
		for(int x = 0; x < zz.Length; x++){
			if(zz[x] == "green"){
				color[0] += 1;
			} else if(zz[x] == "orange") {
				color[1] += 1;
			} else {
				color[2] += 1;
			}
		}
		
		// cc is the size of the largest of the three buckets.
		int cc = color.Max();
		
		
		// Single-colour stage: entries - 1 + cc/2, floored. Six green entries give 6 - 1 + 3 = 8.
		if(identifier == 1){
		return Mathf.FloorToInt((float)stageChallenge.Split( new string[] { "#" }, System.StringSplitOptions.None ).Count() - (float)(pioneer.Count/2) + (1f * (float)cc * 1f/2f));
		}
		
		
		// Several colours: entries - colours + cc. Ten entries split 4 green, 3 orange and 3 red
		// give 10 - 3 + 4 = 11.
		return Mathf.FloorToInt((float)(stageChallenge.Split( new string[] { "#" }, System.StringSplitOptions.None ).Count() - pioneer.Count/2) + ((float)cc));
	}
	
	/// <summary>
	/// Refreshes the time label and fill bar every frame until stopped by name. The label shows the
	/// remaining seconds rounded up and never below 0.
	/// </summary>
	public IEnumerator StartTimer(){
		while(true){
			// With stageTime 16 and 10.2 s elapsed, the label shows ceil(5.8) = 6 and the bar fill
			// is 5.8 / 16.
			GameObjectHelper.Instance.TimeText.text = Mathf.Max(0 ,Mathf.CeilToInt(stageTime - currentStageTimes) ).ToString();
			GameObjectHelper.Instance.TimeSprite.fillAmount = Mathf.Max(0f, stageTime - currentStageTimes) / stageTime;
			yield return null;
		} 
	}
	
		/// <summary>
		/// Resets per-stage state, picks the stage source for the current mode, and builds it with
		/// Create. jj only selects which panel pair the new pieces go to.
		/// </summary>
		public void LoadStage(int jj = 1){
		// Fresh lists are created here so Create and the checks never see the previous stage's
		// pieces.
		UsedColorHint = new List<string>();
		
		GameObjectHelper.Instance.isPause = false;
		GameObjectHelper.Instance.isRetrying = false;
		GameObjectHelper.Instance.isQuitting = false;
		GainedBalance = 0;
		
		// Finds the stage button by its path in the stage list. For stage 45: floor(45/20) = 2, 2
		// % 2 = 0, and 45 % 40 = 5, giving "UIWrap/0/Widget/5".
		if(GameObjectHelper.Instance.gameMode == GameMode.Classic){
				GameObjectHelper.Instance.CurrentStage = GameObjectHelper.Instance.CurrentStageListContainer.transform.
	FindChild("UIWrap/" + (int)Mathf.FloorToInt(stageNumber/20f)%2 + "/Widget/" + (stageNumber % 40).ToString()).GetComponent<GoToStage>();
		}
		
		piecearray = new List<GamePieceController>();
		CachedGamePiece = new List<GamePieceController>();
		
		solution = new List<string>();
		colorsolution = new List<string>();
		
		pioneer = new List<string>();
		
		idx = stageNumber;
		
		// In create mode the layout comes from ArcadeGenerator's joined strings, whatever the game
		// mode.
		if(ArcadeGenerator.Instance.createMode){
			
			stageSize = ArcadeGenerator.Instance.stageSize;
			stageChallenge = ArcadeGenerator.Instance.JoinAllChallenge();
			stageColor = ArcadeGenerator.Instance.JoinAllColor();
			
		} else if(GameObjectHelper.Instance.gameMode == GameMode.Classic){
			
			//set size and challenge map
			stageSize = stageList.stageDefinition[idx].stageSize;
			// Classic reads the stage definition and restarts its move and time counters. Arcade
			// has no branch body, so stageSize, stageChallenge and stageColor must already hold
			// the next stage.
			stageChallenge = stageList.stageDefinition[idx].challenge;
			stageColor = stageList.stageDefinition[idx].color;
			currentStageMoves = 0;
			currentStageTimes = 0;
			
		} else if(GameObjectHelper.Instance.gameMode == GameMode.Arcade){
		}
		// Create must run before the limits below, because getTimeLimit and getMovesLimit read
		// piecearray and pioneer, which Create fills.
		Create(jj);
		
		
		//only classic mode
		if(GameObjectHelper.Instance.gameMode == GameMode.Classic){
			stageTime = getTimeLimit();
			stageMoves = getMovesLimit();
		}
		
	}
		
		/// <summary>
		/// Splits the stage strings, derives pioneer, spawns a piece for each numbered cell and a
		/// connector line to each later neighbour that is present. It also fills piecearray and
		/// CachedGamePiece. Odd jj builds under the first panel set and even jj under the "2" set.
		/// </summary>
		public void Create(int jj){
			int count = 1;
			
			// For 3 columns, (3 - 1) * 330 / -2 = -330, so the columns sit at -330, 0 and 330.
			offset.x = (stageSize.x - 1f) * dist / -2f;
			offset.y = (stageSize.y - 1f) * dist / -2f;
			
			// Splitting with StringSplitOptions.None keeps empty entries, so a trailing '#' would
			// add an empty entry.
			stage = stageChallenge.Split( new string[] { "#" }, System.StringSplitOptions.None );
			color = stageColor.Split( new string[] { "#" }, System.StringSplitOptions.None);
			
			// Each entry counts, including repeats of a rainbow cell; the perfect window uses this
			// count.
			pieceCount = stage.Length;
			singleStageTime = pieceCount * PERFECT_COEFF;
			
			GameObject g;
			GameObject g2;
			// For each distinct colour other than rainbow, adds the cell numbers of its first and
			// last entries. With stage "1#2#5" and colours "green#green#green", pioneer becomes
			// {"1", "5"}.
			string[] xzz = color.Distinct().Where(x => x != "rainbow").ToArray();
			for(int jjj = 0; jjj < xzz.Length; jjj++){
				
				pioneer.Add( stage[System.Array.IndexOf( color, xzz[jjj])]);
				pioneer.Add( stage[System.Array.LastIndexOf( color, xzz[jjj])]);
			}
			
			//Instantiate Tile Pieces 
			
			Transform dummylinetrans = null;
			// Rows run from the top (row y-1) down while count increases, so cell 1 is placed
			// top-left.
			for(int row = (int)stageSize.y - 1; row >= 0 ; row--){
				for(int kk = 0; kk < stageSize.x ; kk++){
					// A cell number that does not appear in stage leaves a null in
					// CachedGamePiece, but count still advances.
					if(stage.Contains(count.ToString())){
					
					g = SelvilinPoolManager.Spawn(GameObjectHelper.Instance.PieceTemplate, Vector3.zero,Quaternion.identity) ;
					g.name = count.ToString();
					
					
					// The parity must match the tween branch in NextStageArcade, which reads the
					// same ArcadeGenerator.total passed in as jj.
					g.transform.parent =  (jj % 2 == 1) ? GameObjectHelper.Instance.SubPiecePanel : GameObjectHelper.Instance.SubPiecePanel2;
					g.transform.localScale =  new Vector3(1,1,1);
					
					g.transform.localPosition = new Vector3(kk * dist + offset.x,
																row * dist + offset.y , 0);
					
					//piece attributes
					GamePieceController p = g.transform.GetComponent<GamePieceController>();
					CachedGamePiece.Add(p);
					// Marks the piece if its cell number is in pioneer.
					p.isPioneer = (instance.pioneer.Contains(g.name)) ? true : false;
					// float.Parse runs on every entry, so a non-numeric entry throws here. A cell
					// listed once takes the colour at its position; a cell listed more than once
					// becomes "rainbow".
					if(stage.Where(x => float.Parse(x) == count).Count() == 1){
                        int pos = Array.IndexOf(stage, count.ToString());
						p.targetcolor = color[pos];
					} else {
						g.transform.GetComponent<GamePieceController>().targetcolor = "rainbow";
					}
					// num is the number of times the cell is listed, and order starts at 10 - num.
					// A cell listed three times starts at 7; WinLoseCondition treats a piece as
					// done once order is 10.
					p.num = stage.Where(x => float.Parse(x) == count).Count();
					p.order = 10 - stage.Where(x => float.Parse(x) == count).Count();
					p.max = 10;
					p.checker = new List<Transform>();
					piecearray.Add(p);
					
					// Lines are drawn only toward higher-numbered cells, so each pair gets a
					// single line named "low-high". Left-column cells look right, down and
					// down-right; right-column cells look down and down-left; the others look in
					// all four directions.
					if(count % stageSize.x == 1) {
						if (stage.Contains((count + 1).ToString())){
							g2 = SelvilinPoolManager.Spawn(DummyLine, Vector3.zero, Quaternion.identity);
							
							g2.name = count.ToString() + "-" + (count + 1).ToString();
							dummylinetrans = g2.transform;
							dummylinetrans.parent = (jj % 2 == 1) ? GameObjectHelper.Instance.SubDummyLinePanel : GameObjectHelper.Instance.SubDummyLinePanel2;
							dummylinetrans.localScale = new Vector3(1,1,1);
							dummylinetrans.localPosition = new Vector3(kk * dist + offset.x,
																row * dist + offset.y , 0);
							dummylinetrans.GetChild(0).GetComponent<UISprite>().width = dist;
						}
						

						// A rotation of -90 turns the line to point down to the cell one row
						// below.
						if (stage.Contains((count + stageSize.x).ToString())){
							g2 = SelvilinPoolManager.Spawn(DummyLine, Vector3.zero, Quaternion.Euler(new Vector3(0,0,-90)));
							
							g2.name = count.ToString() + "-" + (count + stageSize.x).ToString();
							dummylinetrans = g2.transform;
							dummylinetrans.parent = (jj % 2 == 1) ? GameObjectHelper.Instance.SubDummyLinePanel : GameObjectHelper.Instance.SubDummyLinePanel2;
							dummylinetrans.localScale = new Vector3(1,1,1);
							dummylinetrans.localPosition = new Vector3(kk * dist + offset.x,
																row * dist + offset.y , 0);
							
							dummylinetrans.GetChild(0).GetComponent<UISprite>().width = dist;
						}

						// A rotation of -45 points the line to the cell down-right. Diagonals are
						// √2 times longer, so the width becomes 466.
						if (stage.Contains((count + stageSize.x + 1).ToString())){
							g2 = SelvilinPoolManager.Spawn(DummyLine, Vector3.zero, Quaternion.Euler(new Vector3(0,0,-45)));
							
							g2.name = count.ToString() + "-" + (count + stageSize.x + 1).ToString();
							dummylinetrans = g2.transform;
							dummylinetrans.parent = (jj % 2 == 1) ? GameObjectHelper.Instance.SubDummyLinePanel : GameObjectHelper.Instance.SubDummyLinePanel2;
							dummylinetrans.localScale = new Vector3(1,1,1);
							dummylinetrans.localPosition = new Vector3(kk * dist + offset.x,
																row * dist + offset.y , 0);
							
							dummylinetrans.GetChild(0).GetComponent<UISprite>().width = (int)(dist * Mathf.Sqrt(2));
						}
						
					} else if( count % stageSize.x == 0) {
						// Creates a line from this right-column cell down to the one below it when
						// that cell is in the stage.
						if (stage.Contains((count + (int)stageSize.x).ToString())){
							g2 = SelvilinPoolManager.Spawn(DummyLine, Vector3.zero, Quaternion.Euler(new Vector3(0,0,-90)));
							
							g2.name = count.ToString() + "-" + (count + stageSize.x).ToString();
							dummylinetrans = g2.transform;
							dummylinetrans.parent = (jj % 2 == 1) ? GameObjectHelper.Instance.SubDummyLinePanel : GameObjectHelper.Instance.SubDummyLinePanel2;
							dummylinetrans.localScale = new Vector3(1,1,1);
							dummylinetrans.localPosition = new Vector3(kk * dist + offset.x,
																row * dist + offset.y , 0);
							
							dummylinetrans.GetChild(0).GetComponent<UISprite>().width = dist;
						}
						
						// When the grid has one column, count + x - 1 equals count itself, so the
						// extra check prevents a line from a cell to itself.
						if (stage.Contains((count + stageSize.x - 1).ToString()) && stageSize.x != 1){
							g2 = SelvilinPoolManager.Spawn(DummyLine, Vector3.zero, Quaternion.Euler(new Vector3(0,0,-135)));
							
							g2.name = count.ToString() + "-" + (count + stageSize.x - 1).ToString();
							dummylinetrans = g2.transform;
							dummylinetrans.parent = (jj % 2 == 1) ? GameObjectHelper.Instance.SubDummyLinePanel : GameObjectHelper.Instance.SubDummyLinePanel2;
							dummylinetrans.localScale = new Vector3(1,1,1);
							dummylinetrans.localPosition = new Vector3(kk * dist + offset.x,
																row * dist + offset.y , 0);
							
							dummylinetrans.GetChild(0).GetComponent<UISprite>().width = (int)(dist * Mathf.Sqrt(2));
						}
					} else {
						
						// Creates a horizontal line from a middle-column cell to its right
						// neighbour when that cell is in the stage.
						if (stage.Contains((count + 1).ToString())){
							g2 = SelvilinPoolManager.Spawn(DummyLine, Vector3.zero, Quaternion.identity);
							
							g2.name = count.ToString() + "-" + (count + 1).ToString();
							dummylinetrans = g2.transform;
							dummylinetrans.parent = (jj % 2 == 1) ? GameObjectHelper.Instance.SubDummyLinePanel : GameObjectHelper.Instance.SubDummyLinePanel2;
							dummylinetrans.localScale = new Vector3(1,1,1);
							dummylinetrans.localPosition = new Vector3(kk * dist + offset.x,
																row * dist + offset.y , 0);
							dummylinetrans.GetChild(0).GetComponent<UISprite>().width = dist;
						}
						

						if (stage.Contains((count + stageSize.x ).ToString())){
							g2 = SelvilinPoolManager.Spawn(DummyLine, Vector3.zero, Quaternion.Euler(new Vector3(0,0,-90)));
							
							g2.name = count.ToString() + "-" + (count + stageSize.x).ToString();
							dummylinetrans = g2.transform;
							dummylinetrans.parent = (jj % 2 == 1) ? GameObjectHelper.Instance.SubDummyLinePanel : GameObjectHelper.Instance.SubDummyLinePanel2;
							dummylinetrans.localScale = new Vector3(1,1,1);
							dummylinetrans.localPosition = new Vector3(kk * dist + offset.x,
																row * dist + offset.y , 0);
							
							dummylinetrans.GetChild(0).GetComponent<UISprite>().width = dist;
						}
						

						// A rotation of -135 points the line to the cell down-left.
						if (stage.Contains((count + stageSize.x - 1).ToString())){
							g2 = SelvilinPoolManager.Spawn(DummyLine, Vector3.zero, Quaternion.Euler(new Vector3(0,0,-135)));
							
							g2.name = count.ToString() + "-" + (count + stageSize.x - 1).ToString();
							dummylinetrans = g2.transform;
							dummylinetrans.parent = (jj % 2 == 1) ? GameObjectHelper.Instance.SubDummyLinePanel : GameObjectHelper.Instance.SubDummyLinePanel2;
							dummylinetrans.localScale = new Vector3(1,1,1);
							dummylinetrans.localPosition = new Vector3(kk * dist + offset.x,
																row * dist + offset.y , 0);
							
							dummylinetrans.GetChild(0).GetComponent<UISprite>().width = (int)(dist * Mathf.Sqrt(2));
						}
						// Creates a diagonal line from a middle-column cell down-right to the next
						// row when that cell is in the stage.
						if (stage.Contains((count + stageSize.x + 1).ToString())){
							g2 = SelvilinPoolManager.Spawn(DummyLine, Vector3.zero, Quaternion.Euler(new Vector3(0,0,-45)));
							
							g2.name = count.ToString() + "-" + (count + stageSize.x + 1).ToString();
							dummylinetrans = g2.transform;
							dummylinetrans.parent = (jj % 2 == 1) ? GameObjectHelper.Instance.SubDummyLinePanel : GameObjectHelper.Instance.SubDummyLinePanel2;
							dummylinetrans.localScale = new Vector3(1,1,1);
							dummylinetrans.localPosition = new Vector3(kk * dist + offset.x,
																row * dist + offset.y , 0);
							
							dummylinetrans.GetChild(0).GetComponent<UISprite>().width = (int)(dist * Mathf.Sqrt(2));
						}
					}
					
					} else {
						// Keeps CachedGamePiece aligned one-to-one with grid cells.
						CachedGamePiece.Add(null);
					}
					
					
					count++;
				}
			}
			dummylinetrans = null;
			
			
			// On the first Classic stage, hides the sprites found at these three scene paths.
			if(Instance.stageNumber == 0 && GameObjectHelper.Instance.gameMode == GameMode.Classic){
				GameObject.Find("PiecePanel/a/1").GetComponent<UISprite>().alpha = 0f;
				GameObject.Find("PiecePanel/a/2").GetComponent<UISprite>().alpha = 0f;
				GameObject.Find("PiecePanel/a/3").GetComponent<UISprite>().alpha = 0f;
			}
			
		}
	
	
	
	
	
	
	/// <summary>
	/// Updates highlighting for currentcolor. Once both endpoint pieces of that colour have order
	/// 10, it marks its done pieces finished and outlines its unfinished non-pioneer pieces, plus
	/// rainbow ones when allowed. Otherwise it clears the finished flag and stops the outline loop
	/// for that colour.
	/// </summary>
	public void ColorCheck(){
		GameObject g;
		// Selects done pieces (order 10) whose target is the current colour or rainbow.
		GamePieceController[] sf = Instance.piecearray.Where(v => v.order == 10 && (v.targetcolor == Instance.currentcolor || v.targetcolor == "rainbow"))
				.ToArray();
		
		int temp = 0;
		
		// Exactly two pioneers among them means both ends of the current colour's path are
		// complete.
		if(sf.Where( vv => vv.isPioneer == true).Count() == 2){
		for(int i = 0; i <  Instance.piecearray.Count; i++){
			if(Instance.piecearray[i].order == 10 && (Instance.piecearray[i].targetcolor == Instance.currentcolor)  ){
				// Only exact colour matches are marked finished; rainbow pieces are never marked
				// finished here.
				Instance.piecearray[i].isFinished = true;
			} else {

					// Applies only to pieces still below order 10 whose target is the current
					// colour or rainbow.
					if(Instance.piecearray[i].order < 10){
						
						 if(Instance.piecearray[i].targetcolor == Instance.currentcolor || Instance.piecearray[i].targetcolor == "rainbow"){
							
							if( Instance.piecearray[i].isPioneer == false){
								
								// A rainbow piece is outlined only when the number of finished
								// pioneer pieces equals pioneer.Count. Until then it is skipped
								// and does not count toward temp.
								if(Instance.pioneer.Count !=  Instance.piecearray.Where(v => v.order == 10 && v.isPioneer).Count() && Instance.piecearray[i].targetcolor == "rainbow")
									continue;
									
								temp++;
								// An existing outline is reused, so a piece never gets two.
								if(Instance.piecearray[i].Outline == null){
									g = SelvilinPoolManager.Spawn(GameObjectHelper.Instance.OutlineTemplate.gameObject
																	 ,  Vector3.zero, Quaternion.identity);
									g.transform.parent = GameObjectHelper.Instance.PiecePanel;
									g.transform.localScale = new Vector3(1,1,1);
									g.transform.position = Instance.piecearray[i].transform.position;
									Instance.piecearray[i].Outline = g;
									Instance.piecearray[i].Outline.GetComponent<OutlineController>().activate(true);
								}
								
								// Picks the outline sprite from the target colour. A colour
								// without a branch keeps the sprite the outline already had.
								if(Instance.piecearray[i].targetcolor == "green"){
									Instance.piecearray[i].Outline.GetComponent<UISprite>().spriteName = "Shape-1-outerline";
								} else if(Instance.piecearray[i].targetcolor == "orange") {
									Instance.piecearray[i].Outline.GetComponent<UISprite>().spriteName = "Shape-2-outerline";
								} else if(Instance.piecearray[i].targetcolor == "red") {
									Instance.piecearray[i].Outline.GetComponent<UISprite>().spriteName = "Shape-3-outerline";
								} else if(Instance.piecearray[i].targetcolor == "rainbow") {
									Instance.piecearray[i].Outline.GetComponent<UISprite>().spriteName = "con-outerline";
								}
								
								// Links the outline back to its piece and keeps it animating while
								// the colour stays complete.
								Instance.piecearray[i].Outline.GetComponent<OutlineController>().owner = Instance.piecearray[i];
								Instance.piecearray[i].Outline.GetComponent<OutlineController>().loop = true;
							} 
						}
					}
			}
		}
		
		// If the colour is complete but nothing is left to outline, a small flash is shown
		// instead.
		if(temp == 0){
			GameObjectHelper.Instance.ShowSmallFlash();
				
		}
		
						} else {
							// If the colour is not complete, all its pieces and all rainbow pieces
							// are unmarked, and any outlines stop looping.
							for(int i = 0; i <  Instance.piecearray.Count; i++){
								if(Instance.piecearray[i].targetcolor == Instance.currentcolor || Instance.piecearray[i].targetcolor == "rainbow" ){
								Instance.piecearray[i].isFinished = false;
								
									if(Instance.piecearray[i].Outline != null){
										Instance.piecearray[i].Outline.GetComponent<OutlineController>().loop = false;
									}
								}
							}
		}
		
	}
	
	/// <summary>
	/// Invoked 0.3 s after a Classic win; plays nothing when muted.
	/// </summary>
	void sound(){
			if(GameObjectHelper.Instance.sound.mute == false)
				GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.StageComplete);
	}
	
	/// <summary>
	/// Rates a solved stage from singleStageTime and updates the streak and counters. In Arcade it
	/// adds points and shows a popup; in Zen it pays out balance. The score label is refreshed at
	/// the end in every mode.
	/// </summary>
	public void getComboType(){
		// Perfect: any time left in the perfect window.
		if(singleStageTime > 0){
			perfectStreak++;
			perfectCount++;
			maxPerfectStreak = Mathf.Max(maxPerfectStreak, perfectStreak);
			
			if(GameObjectHelper.Instance.gameMode == GameMode.Arcade){
				
				// 10 entries at mult 1 with a streak of 3 add 10 * 1 * 2.25 = 22.5 points.
				ArcadeGenerator.Instance.pieceCount += pieceCount * ArcadeGenerator.Instance.mult * PERFECT_STREAK_COEFF[
					Mathf.Clamp(perfectStreak, 1, 8)
				];
				
				GameObject g2 = Instantiate(GameObjectHelper.Instance.Perfect, Vector3.zero, Quaternion.identity) as GameObject;
				// The label says "Perfect x" and the streak only from the second perfect in a row;
				// a single perfect keeps the prefab's text.
				if(perfectStreak > 1){
					g2.GetComponent<UILabel>().text = "Perfect x" + perfectStreak;
				}
				g2.transform.parent = GameObjectHelper.Instance.PerfectGreatCoolContainer;
				g2.transform.localPosition = new Vector3(0,0,0);
				Destroy(g2, 1f);
				
				if(GameObjectHelper.Instance.sound.mute == false){
					GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.perfectSound);
				}
			}
			
		} else if(singleStageTime > -(pieceCount * PERFECT_COEFF * .6f)){
			// Great: up to 60% of the window past zero. For 10 entries the window is 3 s, so great
			// lasts until 1.8 s over, and great pays pieceCount * mult.
			perfectStreak = 0;
			greatCount++;
			
			if(GameObjectHelper.Instance.gameMode == GameMode.Arcade){
				ArcadeGenerator.Instance.pieceCount += pieceCount * ArcadeGenerator.Instance.mult;
				GameObject g2 = Instantiate(GameObjectHelper.Instance.Great, Vector3.zero, Quaternion.identity) as GameObject;
				g2.transform.parent = GameObjectHelper.Instance.PerfectGreatCoolContainer;
				g2.transform.localPosition = new Vector3(0,0,0);
				Destroy(g2, 1f);
				if(GameObjectHelper.Instance.sound.mute == false){
					GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.greatSound);
				}
			}
		} else {
			// Cool: later than the great limit; pays 70% of the great amount.
			perfectStreak = 0;
			coolCount++;
			
			if(GameObjectHelper.Instance.gameMode == GameMode.Arcade){
				
				ArcadeGenerator.Instance.pieceCount += pieceCount * ArcadeGenerator.Instance.mult * .7f;
				
				GameObject g2 = Instantiate(GameObjectHelper.Instance.Cool, Vector3.zero, Quaternion.identity) as GameObject;
				
				g2.transform.parent = GameObjectHelper.Instance.PerfectGreatCoolContainer;
				g2.transform.localPosition = new Vector3(0,0,0);
				Destroy(g2, 1f);
				if(GameObjectHelper.Instance.sound.mute == false){
					GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.coolSound);
				}
			}
			
		}
		
		//zen
		if(GameObjectHelper.Instance.gameMode == GameMode.Zen){
			// Zen reward: 10 entries at mult 1 with zenDiff 2 give ceil(10 * 2.05) = 21, added
			// both to the score and to the balance.
			GainedBalance = (decimal)Mathf.CeilToInt(pieceCount * ArcadeGenerator.Instance.mult * (1.35f+ GameObjectHelper.Instance.zenDiff*0.35f)); //zen mult
			ArcadeGenerator.Instance.pieceCount += Mathf.CeilToInt(pieceCount * ArcadeGenerator.Instance.mult * (1.35f+ GameObjectHelper.Instance.zenDiff*0.35f));
			GameData.Instance.data.Balance += (GameData.Instance.data.pointDoubler == 1) ? GainedBalance * 2 : GainedBalance;
			// Zen saves after every stage, so the balance and stage count persist even if the run
			// is left.
			GameData.Instance.data.lastZenStageCleared++;

			GameData.Instance.Save();
			
			if(GameObjectHelper.Instance.sound.mute == false){
				GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.perfectSound);
			}
		}
		
		// The score is shown rounded up with thousands separators.
		GameObjectHelper.Instance.scoreArcade.text = Mathf.CeilToInt(ArcadeGenerator.Instance.pieceCount).ToString("#,##0");
		
		
	}
	
	/// <summary>
	/// Called to check a move's result. It refreshes colour highlighting and, when all pieces have
	/// order 10, finishes the stage for the current mode. Any exception is shown through the error
	/// display instead of propagating.
	/// </summary>
	public void WinLoseCondition(){
		try{
		ColorCheck();
		// With an empty piecearray both counts are 0, so the stage counts as won.
		if(Instance.piecearray.Where( x => x.order == 10 ).Count() == (Instance.piecearray.Count)){
			
			// Counts every solved stage in every mode; the achievement checks below use the new
			// total.
			GameData.Instance.data.completedPuzzle++;
			
			if(GameData.Instance.data.completedPuzzle >= 1){
				Achievement.Unlock(5);
			}
			
			if(GameData.Instance.data.completedPuzzle >= 15){
				Achievement.Unlock(6);
			}
			
			// Classic pauses the game and hands scoring, stars and saving to the Win coroutine.
			if(GameObjectHelper.Instance.gameMode == GameMode.Classic){
				
				this.Invoke("sound", PERFECT_COEFF);
				GameObjectHelper.Instance.CurrentStage.isFinished = true;
				GameObjectHelper.Instance.isPause = true;
				StartCoroutine("Win");
			} else {
				// Arcade and Zen rate the stage first, so the streak checks below see the updated
				// perfectStreak.
				getComboType();
					// Stages played at mult 2 count toward challengeCount.
					if(ArcadeGenerator.Instance.mult == 2){
						ArcadeGenerator.Instance.challengeCount++;
					}
				
				if(GameObjectHelper.Instance.gameMode == GameMode.Arcade){
					// The thresholds are independent; a streak of 20 unlocks both 18 and 19.
					if(perfectStreak >= 10){
						Achievement.Unlock(18);
					}
					
					if(perfectStreak >= 20){
						Achievement.Unlock(19);
					}
					
					if(ArcadeGenerator.Instance.challengeCount >= 3){
						Achievement.Unlock(27);
					}
					
					if(ArcadeGenerator.Instance.challengeCount >= 5){
						Achievement.Unlock(28);
					}
					
					if(ArcadeGenerator.Instance.challengeCount >= 7){
						Achievement.Unlock(29);
					}
					
					// Unlocks an achievement when the stage layout equals this exact string.
					if(stageChallenge == "36#29#22#16#17#18#19#20#28#35#42#1#9#17#23#30#31#24#25#26#33#34#27#19#13#7#45#37#38#32#40#41#47"){
						Achievement.Unlock(4);
					}
					
					// Saves only when an unlock above left Achievement dirty.
					if(Achievement.isDirty){
						GameData.Instance.Save();
					}
					
				}
				
				// Entries solved outside frenzy build toward the next frenzy; entries solved
				// during frenzy are tallied separately.
				if(ArcadeGenerator.Instance.isFrenzy){
					ArcadeGenerator.Instance.frenzyPieceCount += (int)pieceCount;
				} else {
					ArcadeGenerator.Instance.frenzySessionCount += (int)pieceCount;
				}
				
				// Frenzy starts when the tally reaches the threshold for frenzyNum, only in Arcade
				// and only before the 60-second mark.
				if(ArcadeGenerator.Instance.frenzySessionCount >= ArcadeGenerator.Instance.FRENZY_PIECE_REQUIRED[ArcadeGenerator.Instance.frenzyNum] && currentStageTimes < 60f
				&& GameObjectHelper.Instance.gameMode == GameMode.Arcade){

					GameObjectHelper.Instance.showFrenzy(true);
					GameObjectHelper.Instance.StartCoroutine("ChangeBG", GameObjectHelper.Instance.OstArcadeFrenzy);
					ArcadeGenerator.Instance.isFrenzy = true;
					GameObject g2 = Instantiate(GameObjectHelper.Instance.FrenzyFlare, Vector3.zero, Quaternion.identity) as GameObject;

					g2.transform.parent = GameObjectHelper.Instance.PerfectGreatCoolContainer;
					g2.transform.localPosition = new Vector3(0,650f,0);
					Destroy(g2, 1f);
					
					// Frenzy lasts 15 s. Both tallies reset, and frenzyNum is set to 1, so every
					// later frenzy uses the threshold at index 1.
					ArcadeGenerator.Instance.currentFrenzyTime = 15f;
					ArcadeGenerator.Instance.frenzySessionCount = 0;
					ArcadeGenerator.Instance.frenzyPieceCount = 0;
					ArcadeGenerator.Instance.frenzyNum = 1;
				}
				
				// Loads the next stage; by then gameState has not yet been set to NONE, which
				// NextStageArcade does first.
				StartCoroutine("NextStageArcade");
				
			}
		}
		
		} catch(Exception e){
			
			//MONITORING
			GameObjectHelper.Instance.error.ShowError("WINLOSE " + e.ToString());
		}
	}
	
	/// <summary>
	/// First half of the Zen ending. It stops the clock, runs NextStageArcade, which only
	/// increments total because the time is up, and plays the white, grey and black tweens forward.
	/// When Black1Rot finishes, it chains to delayexpand.
	/// </summary>
	private void ZenFinish(){
		
		StopCoroutine("StartTimer");
		StartCoroutine("NextStageArcade");
		 GameObjectHelper.Instance.showChallengeAlpha(false);
		 
		 GameObjectHelper.Instance.BlackPanel.widgetsAreStatic = false;
		 // White waits 0.2 s, grey 0.35 s and black 0.5 s, so white moves first and black last.
		 GameObjectHelper.Instance.White1Rot.enabled = GameObjectHelper.Instance.White1Pos.enabled = GameObjectHelper.Instance.White2Rot.enabled = GameObjectHelper.Instance.White2Pos.enabled = true;
		 GameObjectHelper.Instance.White1Rot.delay = GameObjectHelper.Instance.White1Pos.delay = GameObjectHelper.Instance.White2Rot.delay =GameObjectHelper.Instance.White2Pos.delay =  0.2f;
		 GameObjectHelper.Instance.White1Rot.duration = GameObjectHelper.Instance.White1Pos.duration = GameObjectHelper.Instance.White2Rot.duration = GameObjectHelper.Instance.White2Pos.duration = 0.5f;
		 
		GameObjectHelper.Instance.White1Rot.PlayForward();
		GameObjectHelper.Instance.White2Rot.PlayForward();
		GameObjectHelper.Instance.White1Pos.PlayForward();
		GameObjectHelper.Instance.White2Pos.PlayForward();
		
		GameObjectHelper.Instance.Grey1Rot.enabled = GameObjectHelper.Instance.Grey1Pos.enabled = GameObjectHelper.Instance.Grey2Rot.enabled = GameObjectHelper.Instance.Grey2Pos.enabled = true;
		GameObjectHelper.Instance.Grey1Rot.delay = GameObjectHelper.Instance.Grey1Pos.delay =GameObjectHelper.Instance.Grey2Rot.delay= GameObjectHelper.Instance.Grey2Pos.delay= 0.35f;
		GameObjectHelper.Instance.Grey1Rot.duration = GameObjectHelper.Instance.Grey1Pos.duration = GameObjectHelper.Instance.Grey2Rot.duration = GameObjectHelper.Instance.Grey2Pos.duration = 0.5f;
		
		GameObjectHelper.Instance.Grey1Rot.PlayForward();
		GameObjectHelper.Instance.Grey2Rot.PlayForward();
		GameObjectHelper.Instance.Grey1Pos.PlayForward();
		GameObjectHelper.Instance.Grey2Pos.PlayForward();
		
		
		GameObjectHelper.Instance.Black1Rot.enabled = GameObjectHelper.Instance.Black1Pos.enabled = GameObjectHelper.Instance.Black2Rot.enabled = GameObjectHelper.Instance.Black2Pos.enabled = true;
		GameObjectHelper.Instance.Black1Rot.delay = GameObjectHelper.Instance.Black1Pos.delay = GameObjectHelper.Instance.Black2Rot.delay = GameObjectHelper.Instance.Black2Pos.delay = 0.5f;
		GameObjectHelper.Instance.Black1Rot.duration = GameObjectHelper.Instance.Black1Pos.duration = GameObjectHelper.Instance.Black2Rot.duration = GameObjectHelper.Instance.Black2Pos.duration = 0.5f;
		GameObjectHelper.Instance.Black1Rot.PlayForward();
		// Black1Rot is reset and replayed so it runs from its start; its finish is what triggers
		// delayexpand.
		GameObjectHelper.Instance.Black1Rot.ResetToBeginning();
		GameObjectHelper.Instance.Black1Rot.PlayForward();
		GameObjectHelper.Instance.Black2Rot.PlayForward();
		GameObjectHelper.Instance.Black1Pos.PlayForward();
		GameObjectHelper.Instance.Black2Pos.PlayForward();
		
		EventDelegate del;
		// oneShot removes the delegate after one call, so later plays of Black1Rot do not run
		// delayexpand again.
		del = new EventDelegate(this, "delayexpand");
                del.oneShot = true;
		GameObjectHelper.Instance.Black1Rot.onFinished.Add(del);

	}
	
	/// <summary>
	/// Moves an Arcade or Zen run to its next stage. It blocks input, waits a frame, requests and
	/// loads the next layout unless 60 s have passed, then plays panel swap tweens chosen by the
	/// parity of ArcadeGenerator.total.
	/// </summary>
	IEnumerator NextStageArcade(){
		// Setting NONE first stops Update's timing branches while the swap is under way.
		GameObjectHelper.Instance.gameState = GameState.NONE;
		
		touchValid = false;
		// Waits one frame before stopping the clock and loading.
		yield return 0;
		
		StopCoroutine("StartTimer");
		
		//assign next level
		if(currentStageTimes >= 60){
			ArcadeGenerator.Instance.total++;
		} else {
			if(GameObjectHelper.Instance.gameMode == GameMode.Arcade){
				// During frenzy the next stage comes from RequestFrenzy and the percentage below
				// is not used.
				if(ArcadeGenerator.Instance.isFrenzy){
					ArcadeGenerator.Instance.RequestFrenzy();
				} else {
                        // The percentage grows with score: 400 points give (400 - 150) / 10 = 25.
                        // Below 150 it is negative, because it is only clamped above 700 points.
                        float chance2 = (ArcadeGenerator.Instance.pieceCount - 150f) / 10f;

                        // Above 700 points 10 is added and the result is clamped to 0–80: 900
                        // points give 75 + 10 = 85, reduced to 80.
                        if (ArcadeGenerator.Instance.pieceCount > 700f)
                        {
                            chance2 = Mathf.Clamp(chance2 + 10f, 0f, 80f);
                        }

                        ArcadeGenerator.Instance.RequestGameStage(GameObjectHelper.Instance.randomByPercentage(chance2));
				}
			} else if(GameObjectHelper.Instance.gameMode == GameMode.Zen){
				// Zen uses 6 per difficulty step: zenDiff 2 gives 12.
				float chance = GameObjectHelper.Instance.zenDiff*6;
				
				// Above 700 points, Zen adds 10 and clamps to 15–20: zenDiff 1 gives 16, and
				// zenDiff 3 gives 28, reduced to 20.
				if(ArcadeGenerator.Instance.pieceCount > 700f){
                   chance = Mathf.Clamp(chance + 10f, 15f, 20f);
                }

				ArcadeGenerator.Instance.RequestGameStage(GameObjectHelper.Instance.randomByPercentage(chance));
			}
			
			// Passing total as jj makes Create build on the panel pair that matches the tween
			// branch below.
			LoadStage(ArcadeGenerator.Instance.total);
			
			
			
		}
		
		// Even total plays the "2" tweens at index 0 and the plain tweens at index 1; odd total
		// plays the reverse. Each of the three panel groups gets both a position and a scale
		// tween, and ResetToBeginning makes each one replay from its start.
		if(ArcadeGenerator.Instance.total % 2 == 0){
		GameObjectHelper.Instance.SubPanelTween2[0].enabled = true;
		GameObjectHelper.Instance.SubPanelTween2[0].ResetToBeginning();
		GameObjectHelper.Instance.SubPanelTween2[0].PlayForward();
		
		GameObjectHelper.Instance.SubPanelTween[1].enabled = true;
		GameObjectHelper.Instance.SubPanelTween[1].ResetToBeginning();
		GameObjectHelper.Instance.SubPanelTween[1].PlayForward();
		
		
		GameObjectHelper.Instance.SubDummyLinePanelTween2[0].enabled = true;
		GameObjectHelper.Instance.SubDummyLinePanelTween2[0].ResetToBeginning();
		GameObjectHelper.Instance.SubDummyLinePanelTween2[0].PlayForward();
		
		GameObjectHelper.Instance.SubDummyLinePanelTween[1].enabled = true;
		GameObjectHelper.Instance.SubDummyLinePanelTween[1].ResetToBeginning();
		GameObjectHelper.Instance.SubDummyLinePanelTween[1].PlayForward();
		
		
		GameObjectHelper.Instance.SubCheckerPanelTween2[0].enabled = true;
		GameObjectHelper.Instance.SubCheckerPanelTween2[0].ResetToBeginning();
		GameObjectHelper.Instance.SubCheckerPanelTween2[0].PlayForward();
		
		GameObjectHelper.Instance.SubCheckerPanelTween[1].enabled = true;
		GameObjectHelper.Instance.SubCheckerPanelTween[1].ResetToBeginning();
		GameObjectHelper.Instance.SubCheckerPanelTween[1].PlayForward();
		
		
		
		
		
		GameObjectHelper.Instance.SubPanelTweenScale2[0].enabled = true;
		GameObjectHelper.Instance.SubPanelTweenScale2[0].ResetToBeginning();
		GameObjectHelper.Instance.SubPanelTweenScale2[0].PlayForward();
		
		GameObjectHelper.Instance.SubPanelTweenScale[1].enabled = true;
		GameObjectHelper.Instance.SubPanelTweenScale[1].ResetToBeginning();
		GameObjectHelper.Instance.SubPanelTweenScale[1].PlayForward();
		
		
		GameObjectHelper.Instance.SubDummyLinePanelTweenScale2[0].enabled = true;
		GameObjectHelper.Instance.SubDummyLinePanelTweenScale2[0].ResetToBeginning();
		GameObjectHelper.Instance.SubDummyLinePanelTweenScale2[0].PlayForward();
		
		GameObjectHelper.Instance.SubDummyLinePanelTweenScale[1].enabled = true;
		GameObjectHelper.Instance.SubDummyLinePanelTweenScale[1].ResetToBeginning();
		GameObjectHelper.Instance.SubDummyLinePanelTweenScale[1].PlayForward();
		
		
		GameObjectHelper.Instance.SubCheckerPanelTweenScale2[0].enabled = true;
		GameObjectHelper.Instance.SubCheckerPanelTweenScale2[0].ResetToBeginning();
		GameObjectHelper.Instance.SubCheckerPanelTweenScale2[0].PlayForward();
		
		GameObjectHelper.Instance.SubCheckerPanelTweenScale[1].enabled = true;
		GameObjectHelper.Instance.SubCheckerPanelTweenScale[1].ResetToBeginning();
		GameObjectHelper.Instance.SubCheckerPanelTweenScale[1].PlayForward();
		} else {
		
			// For an odd total, plays the plain tweens at index 0 and the "2" tweens at index 1.
			GameObjectHelper.Instance.SubPanelTween[0].enabled = true;
		GameObjectHelper.Instance.SubPanelTween[0].ResetToBeginning();
		GameObjectHelper.Instance.SubPanelTween[0].PlayForward();
		
		GameObjectHelper.Instance.SubPanelTween2[1].enabled = true;
		GameObjectHelper.Instance.SubPanelTween2[1].ResetToBeginning();
		GameObjectHelper.Instance.SubPanelTween2[1].PlayForward();
		
		
		GameObjectHelper.Instance.SubDummyLinePanelTween[0].enabled = true;
		GameObjectHelper.Instance.SubDummyLinePanelTween[0].ResetToBeginning();
		GameObjectHelper.Instance.SubDummyLinePanelTween[0].PlayForward();
		
		GameObjectHelper.Instance.SubDummyLinePanelTween2[1].enabled = true;
		GameObjectHelper.Instance.SubDummyLinePanelTween2[1].ResetToBeginning();
		GameObjectHelper.Instance.SubDummyLinePanelTween2[1].PlayForward();
		
		
		GameObjectHelper.Instance.SubCheckerPanelTween[0].enabled = true;
		GameObjectHelper.Instance.SubCheckerPanelTween[0].ResetToBeginning();
		GameObjectHelper.Instance.SubCheckerPanelTween[0].PlayForward();
		
		GameObjectHelper.Instance.SubCheckerPanelTween2[1].enabled = true;
		GameObjectHelper.Instance.SubCheckerPanelTween2[1].ResetToBeginning();
		GameObjectHelper.Instance.SubCheckerPanelTween2[1].PlayForward();
		
		
		
		
		
		GameObjectHelper.Instance.SubPanelTweenScale[0].enabled = true;
		GameObjectHelper.Instance.SubPanelTweenScale[0].ResetToBeginning();
		GameObjectHelper.Instance.SubPanelTweenScale[0].PlayForward();
		
		GameObjectHelper.Instance.SubPanelTweenScale2[1].enabled = true;
		GameObjectHelper.Instance.SubPanelTweenScale2[1].ResetToBeginning();
		GameObjectHelper.Instance.SubPanelTweenScale2[1].PlayForward();
		
		
		GameObjectHelper.Instance.SubDummyLinePanelTweenScale[0].enabled = true;
		GameObjectHelper.Instance.SubDummyLinePanelTweenScale[0].ResetToBeginning();
		GameObjectHelper.Instance.SubDummyLinePanelTweenScale[0].PlayForward();
		
		GameObjectHelper.Instance.SubDummyLinePanelTweenScale2[1].enabled = true;
		GameObjectHelper.Instance.SubDummyLinePanelTweenScale2[1].ResetToBeginning();
		GameObjectHelper.Instance.SubDummyLinePanelTweenScale2[1].PlayForward();
		
		
		GameObjectHelper.Instance.SubCheckerPanelTweenScale[0].enabled = true;
		GameObjectHelper.Instance.SubCheckerPanelTweenScale[0].ResetToBeginning();
		GameObjectHelper.Instance.SubCheckerPanelTweenScale[0].PlayForward();
		
		GameObjectHelper.Instance.SubCheckerPanelTweenScale2[1].enabled = true;
		GameObjectHelper.Instance.SubCheckerPanelTweenScale2[1].ResetToBeginning();
		GameObjectHelper.Instance.SubCheckerPanelTweenScale2[1].PlayForward();
		}
		
		
		// The camera tween plays only while the run continues.
		if(currentStageTimes < 60){
			GameObjectHelper.Instance.tweenCam();
		}
	}
	
	/// <summary>
	/// Scores a cleared Classic stage: stars, reward, set progress and unlocks, achievements and
	/// save. It then advances stageNumber, shrinks the board and shows the score panel.
	/// </summary>
	private IEnumerator Win(){
		
		
		// Waits one frame before stopping the clock.
		yield return 0;
		StopCoroutine("StartTimer");
		
		// Set index from the stage number: with 40 stages per set, stage 45 is in set 1.
		int currentset = Mathf.FloorToInt((float)(Instance.stageNumber / (float)Instance.StagePerSets));
		// Clearing the last stage of a set moves CurrentSet forward: stage 39 gives 40 / 40 + 1 =
		// 2, capped by the number of set items in the scroll view.
		GameData.Instance.data.CurrentSet = Mathf.Min(((Instance.stageNumber + 1) / Instance.StagePerSets) + 1, GameObjectHelper.Instance.ScrollViewItem.Count);
		
		GameObjectHelper.Instance.TimeText.text = Mathf.Max(0, Mathf.CeilToInt(stageTime - currentStageTimes) ).ToString();
		GameObjectHelper.Instance.ScorePanel.UpdateText();
		
		// A ratio of 1 or less means the limit was met. Time uses whole elapsed seconds, so 16.9 s
		// against a 16 s limit counts as 16 and still passes.
		float moves = Instance.currentStageMoves / (float)Instance.stageMoves;
		float times = Mathf.FloorToInt( Instance.currentStageTimes) / (float)Instance.stageTime;
		
		
		// Event names use the set and the stage within the set, both 1-based: stage 45 gives
		// "Moves:02:06".
		GA.API.Design.NewEvent("Moves:" + (currentset+1).ToString("D2") +":" + (Instance.stageNumber%40+1).ToString("D2"),
		(float)Instance.currentStageMoves / (float)Instance.stageMoves);
		
		GA.API.Design.NewEvent("Time:" + (currentset+1).ToString("D2") +":" + (Instance.stageNumber%40+1).ToString("D2"), 
		Instance.currentStageTimes / Instance.stageTime);
		
		// Points per stage: 4 is one star, 6 two stars (either limit met), 7 three stars (both
		// limits met).
		int point = 4;
				
					if(moves <= 1f && times <= 1f){
						point = 7;
					} else if(moves <= 1f || times <= 1f) {
						point = 6;
					}
				
				// The stored points for this stage; below 4 means it was never cleared.
				int aaa = GameData.Instance.data.ClearedStage[Instance.stageNumber];
				if(aaa < 4){
					GameObjectHelper.Instance.stageClearedPerSet[currentset]++;
					
					// A first clear pays 100, 200 or 300 for 1, 2 or 3 stars and adds the stars to
					// the set's total.
					if(point == 4){
						GainedBalance = System.Convert.ToDecimal(1 * Mathf.Pow(10, 2));
						GameObjectHelper.Instance.CurrentStage.transform.FindChild("Stars").GetComponent<UISprite>().spriteName = "icon-1star";
						GameObjectHelper.Instance.CurrentStage.transform.FindChild("Stars").GetComponent<UISprite>().enabled = true;
						GameObjectHelper.Instance.starsPerSet[currentset] += 1;
					} else if(point == 6){
						GainedBalance = System.Convert.ToDecimal(2 * Mathf.Pow(10, 2));
						GameObjectHelper.Instance.CurrentStage.transform.FindChild("Stars").GetComponent<UISprite>().spriteName = "icon-2star";
						GameObjectHelper.Instance.CurrentStage.transform.FindChild("Stars").GetComponent<UISprite>().enabled = true;
						GameObjectHelper.Instance.starsPerSet[currentset] += 2;
					} else if(point == 7){
						GainedBalance = System.Convert.ToDecimal(3 * Mathf.Pow(10, 2));
						GameObjectHelper.Instance.CurrentStage.transform.FindChild("Stars").GetComponent<UISprite>().spriteName = "icon-3star";
						GameObjectHelper.Instance.CurrentStage.transform.FindChild("Stars").GetComponent<UISprite>().enabled = true;
						GameObjectHelper.Instance.starsPerSet[currentset] += 3;
					}
					
					// Stores the points so later replays compare against them.
					GameData.Instance.data.ClearedStage[Instance.stageNumber] = point;
					GameData.Instance.data.totalStars = GameObjectHelper.Instance.starsPerSet.Sum();
					
					
					// Counts cleared stages (4 or more points) in this set's slice of
					// ClearedStage.
					int[] zzz = GameData.Instance.data.ClearedStage.Skip(currentset * Instance.StagePerSets)
					.Take(Instance.StagePerSets).ToArray();
					
					int ct = zzz.Count(x => x >= 4);
					GameObjectHelper.Instance.CurrentStage.transform.FindChild("Tile").GetComponent<UISprite>().spriteName = "stage-tile-finish";
					GameObjectHelper.Instance.CurrentStage.transform.FindChild("Sprite").GetComponent<UISprite>().enabled = false;
					GameObjectHelper.Instance.CurrentStage.transform.FindChild("Tile/Label").GetComponent<UILabel>().color = Color.black;
					
				
					
					
					if(ct == Instance.StagePerSets){
						//once per expansion packs
						if(currentset + 2 == 11){
							// Clearing every stage of the set at index 9 flags game completion;
							// any earlier set unlocks set currentset + 2, so set index 0 unlocks
							// 2.
							GameObjectHelper.Instance.isCompletingGame = true;
						} else {
							GameData.Instance.data.UnlockedSet.Add(currentset+2);
							
							if(currentset+2 == 2){
								Achievement.Unlock(10);
							}
							
							GameObjectHelper.Instance.SpecialPass = true;
						}
					}
					
					// The total shown is always 40, independent of StagePerSets.
					GameObjectHelper.Instance.CurrentNote.GetComponent<UILabel>().text = ct.ToString () + " / 40";
					
				} else {
					
					// A replay pays only for the stars gained: 4→6 and 6→7 pay 100, 4→7 pays 200.
					// Matching or lower results pay nothing, since LoadStage reset GainedBalance
					// to 0.
					if(point == 6){
						if(aaa == 4){
							GainedBalance = System.Convert.ToDecimal(1 * Mathf.Pow(10, 2));
							GameObjectHelper.Instance.CurrentStage.transform.FindChild("Stars").GetComponent<UISprite>().spriteName = "icon-2star";
							GameObjectHelper.Instance.CurrentStage.transform.FindChild("Stars").GetComponent<UISprite>().enabled = true;
							GameObjectHelper.Instance.starsPerSet[currentset] += 1;
						}
					} else if(point == 7){
						
						if(aaa == 4){
							GainedBalance = System.Convert.ToDecimal(2 * Mathf.Pow(10, 2));
							GameObjectHelper.Instance.CurrentStage.transform.FindChild("Stars").GetComponent<UISprite>().spriteName = "icon-3star";
							GameObjectHelper.Instance.CurrentStage.transform.FindChild("Stars").GetComponent<UISprite>().enabled = true;
							GameObjectHelper.Instance.starsPerSet[currentset] += 2;
						} else if(aaa == 6){
							GainedBalance = System.Convert.ToDecimal(1 * Mathf.Pow(10, 2));
							GameObjectHelper.Instance.CurrentStage.transform.FindChild("Stars").GetComponent<UISprite>().spriteName = "icon-3star";
							GameObjectHelper.Instance.CurrentStage.transform.FindChild("Stars").GetComponent<UISprite>().enabled = true;
							GameObjectHelper.Instance.starsPerSet[currentset] += 1;
						}
						
					}
					
					// Keeps the better of the stored and the new points.
					GameData.Instance.data.ClearedStage[Instance.stageNumber] = GameData.Instance.data.ClearedStage[Instance.stageNumber] <= point ? point : GameData.Instance.data.ClearedStage[Instance.stageNumber];
					GameData.Instance.data.totalStars = GameObjectHelper.Instance.starsPerSet.Sum();
					
					// Recounts cleared stages in the set for the label.
					int temp = GameData.Instance.data.ClearedStage.Skip(currentset * Instance.StagePerSets)
					.Take(Instance.StagePerSets).Count(x => x >= 4);
					
					GameObjectHelper.Instance.CurrentStage.transform.FindChild("Tile").GetComponent<UISprite>().spriteName = "stage-tile-finish";
					GameObjectHelper.Instance.CurrentStage.transform.FindChild("Sprite").GetComponent<UISprite>().enabled = false;
					GameObjectHelper.Instance.CurrentStage.transform.FindChild("Tile/Label").GetComponent<UILabel>().color = Color.black;
					
					
					GameObjectHelper.Instance.CurrentNote.GetComponent<UILabel>().text = temp.ToString () + " / 40";
				}
			
		// NGUI colour markup prefixes the reward label.
		GameObjectHelper.Instance.ScorePanel.GainedBalance.text = "[ffb628]" 
			 +  Instance.GainedBalance.ToString("#,##0") + " )";
		GameObjectHelper.Instance.ScorePanel.gainedBalanceTween = ((float)Instance.GainedBalance);
			 // Adds the reward, doubled when pointDoubler == 1.
			 GameData.Instance.data.Balance += (GameData.Instance.data.pointDoubler == 1) ? GainedBalance * 2 : GainedBalance;
			 
			 //starachieve
		       if(GameData.Instance.data.totalStars >= 500){
			       		// The star thresholds are independent; 500 stars unlocks all three.
			       		Achievement.Unlock(9);
			       }
		       if(GameData.Instance.data.totalStars >= 250){
			       		Achievement.Unlock(8);
			       }
		       if(GameData.Instance.data.totalStars >= 30){
			       		Achievement.Unlock(7);
			       }
			 
			 // A set counts as complete when its cleared-stage tally equals StagePerSets.
			 int totalcompleteset = 0;
			  for (int j = 0; j < GameObjectHelper.Instance.stageClearedPerSet.Length; ++j)
				{
					if(GameObjectHelper.Instance.stageClearedPerSet[j] == (int)Instance.StagePerSets){
						totalcompleteset++;
					}
				}
				
			// Of 10, 7 and 3 complete sets, only the highest reached is unlocked in this call; one
			// complete set is checked on its own below.
			if(totalcompleteset >= 10){
				Achievement.Unlock(14);
			} else if (totalcompleteset >= 7){
				Achievement.Unlock(13);
			} else if (totalcompleteset >= 3){
				Achievement.Unlock(12);
			}
			
			if(totalcompleteset >= 1){
				Achievement.Unlock(11);
			}

			
			
			//savegame
			GameData.Instance.Save();
			
			
			// Advanced after saving, so the next LoadStage builds the following stage.
			Instance.stageNumber++;
			GameObjectHelper.Instance.ShowMenuButton(false);
			
			// Counts the cleared stage toward the ad counters that AdsController reads.
			AdsController.Instance.GlobalAdUnitCounter++;
			AdsController.Instance.GlobalMinStageCounter++;
			
			// Stops both tutorial loops by name and hides the tutorial panel.
			GameObjectHelper.Instance.StopCoroutine("tutorialloop");
        GameObjectHelper.Instance.StopCoroutine("tutorialloop2");
        GameObjectHelper.Instance.TutorialPanel.SetActive(false);
        
        // All three board panels shrink from the piece panel's current scale to zero after 0.8 s.
        TweenScale tween = GameObjectHelper.Instance.PiecePanel.GetComponent<TweenScale>();
        tween.from = GameObjectHelper.Instance.PiecePanel.localScale;
		tween.to = Vector3.zero;
		tween.delay = 0.8f;
		tween.enabled = true;
		tween.ResetToBeginning();
		 
		TweenScale tween2 = GameObjectHelper.Instance.DummyLinePanel.GetComponent<TweenScale>();
		// The line panel's tween starts from PiecePanel's scale, the same start value the piece
		// and checker tweens use.
		tween2.from = GameObjectHelper.Instance.PiecePanel.localScale;
		tween2.to = Vector3.zero;
		tween2.delay = 0.8f;
		tween2.enabled = true;
		tween2.ResetToBeginning();
			
		TweenScale tween3 = GameObjectHelper.Instance.CheckerPanel.GetComponent<TweenScale>();
		tween3.from = GameObjectHelper.Instance.PiecePanel.localScale;
		tween3.to = Vector3.zero;
		tween3.delay = 0.8f;
		tween3.enabled = true;
		tween3.ResetToBeginning();
			
			GameObjectHelper.Instance.TutorialPanelText.enabled = true;
			GameObjectHelper.Instance.TutorialPanelText.PlayReverse();
			
		    // The scoreboard state is set before the popups and the score panel are shown.
		    GameObjectHelper.Instance.gameState = GameState.SCOREBOARD;
		    GameObjectHelper.Instance.showStageLabel(false);
		 
		    // Arcade unlocks once 30 stages of the first set are cleared, stored in PlayerPrefs
		    // and shown with a popup. Otherwise rate-us is tried only when AdCheck returns NONE.
		    if((GameObjectHelper.Instance.stageClearedPerSet[0] >= 30) && (GameData.Instance.arcadeUnlocked == 0)){
				PlayerPrefs.SetInt("arcadeUnlocked", 1);
				GameData.Instance.arcadeUnlocked = 1;
				GameObjectHelper.Instance.arcadeLock.alpha = 0f;
				GameObjectHelper.Instance.ShowNotifArcadePop(true);
			} else {
					if(!(AdsController.Instance.AdCheck() != AdsType.NONE))
		 			GameObjectHelper.Instance.RateUs();
			}
		    
			
			// Waits 0.1 s before showing the score panel, which is reactivated first if inactive.
			yield return new WaitForSeconds(0.1f);
			
			if(GameObjectHelper.Instance.ScorePanel.gameObject.activeSelf == false)
        	 	GameObjectHelper.Instance.ScorePanel.gameObject.SetActive(true);
			
			// Picks an offer and shows the score panel with this stage's points.
			GameObjectHelper.Instance.RandomizeOffer();
		    GameObjectHelper.Instance.ShowScore(point, true);
	}
	
	
}
