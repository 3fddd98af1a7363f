/*
 * Draggable item that reveals the full path of one colour when dropped on a game piece, or when
 * clicked. Release snaps it home and calls use. use checks pause, state, stock and the arcade cap,
 * then picks a colour and spends one item. It updates mode-specific counters and achievements and
 * saves. It then rebuilds the solution lists, clears non-hint checkers, resets pieces and spawns
 * linked checkers over that colour's pieces. With Animate the links grow in StartAnimate before
 * the win/lose check; otherwise they are sized at once. The panel's widgets are made non-static
 * while dragging and static again a frame after release.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class ItemColorSolution : UIDragDropItem {
	/// <summary>
	/// Home local position captured in Start; Reset and every release put the item back here.
	/// </summary>
	Vector3 pos;
	public float speed;
	/// <summary>
	/// chk, chksize and piece are filled only when Animate is set and consumed by StartAnimate.
	/// piece holds one more entry than chk, because the first piece has no link leading into it.
	/// </summary>
	List<UISprite> chk;
	List<int> chksize;
	List<GamePieceController> piece;
	public bool Animate = false;
	public BoxCollider MenuCollider;
	/// <summary>
	/// Lets a drag start outside IN_GAME and skips the stock check; cleared after one successful
	/// use or by Reset.
	/// </summary>
	public bool OneTimePass = false;
	public UIPanel container;
	/// <summary>
	/// Length of a straight link in UI units; diagonal links are this times √2, about 466.
	/// </summary>
	private int dist = 330;
	protected override void Start(){
		base.Start();
		pos = transform.localPosition;
	}	
	
	public void Reset(){
		OneTimePass = false;
		transform.localPosition = pos;
	}
	
	protected override void OnDragDropStart () {
		// Non-static widgets let the panel redraw the item as it moves.
		if(GameObjectHelper.Instance.gameState==GameState.IN_GAME || OneTimePass){
			container.widgetsAreStatic = false;
			base.OnDragDropStart();
		}
	}
	/// <summary>
	/// Waits one frame so the dropped item is redrawn at home before the panel goes static again.
	/// </summary>
	IEnumerator re(){
		yield return null;
		container.widgetsAreStatic = true;
	}
	
	protected override void OnDragDropRelease (GameObject surface) {
		transform.localPosition = pos;
		StartCoroutine("re");
		base.OnDragDropRelease(surface);
		use(surface);
	}
	
	void use(GameObject surface){
		if(GameObjectHelper.Instance.isPause)
		return ;
		
		if(GameObjectHelper.Instance.gameState!=GameState.IN_GAME)
		return ;
		
		if(GameData.Instance.data.colorSolution<1 && !OneTimePass){
			GameObjectHelper.Instance.ShowSimpleNotif("Not enough Item");
			GameObjectHelper.Instance.UpdateItemText();
			GameObjectHelper.Instance.ShowStore(true);
			
			if(!GameObjectHelper.Instance.sound.mute){
				GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.ItemFailSound);
			}
			
			return ;
		}

		// Arcade allows six uses per session, counted on ArcadeGenerator rather than in saved
		// data.
		if(ArcadeGenerator.Instance.solutionUsage>=6 && GameObjectHelper.Instance.gameMode==GameMode.Arcade){
			GameObjectHelper.Instance.limitSolutionText.alpha = 1;
			GameObjectHelper.Instance.ShowSimpleNotif("You have reached maximum usage of this item in single session");
			if(!GameObjectHelper.Instance.sound.mute){
				GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.ItemFailSound);
			}
			return ;
		}

		if(surface!=null){
			GamePieceController sp = surface.GetComponent<GamePieceController>();
			if(sp!=null){
				// Pieces already hinted are accepted only when their target is rainbow.
				if((sp.isHint && sp.targetcolor=="rainbow") || !sp.isHint){
					string color = string.Empty;
					if(sp.targetcolor!="rainbow"){
						color = sp.targetcolor;
						GameStageController.Instance.UsedColorHint.Add(color);
					}else{
						// Rainbow picks the first colour in colorList that has no hint yet and is on
						// the board. If none is left, color stays empty.
						for(int i=0;i<GameStageController.Instance.colorList.Count;i++){
							if(!GameStageController.Instance.UsedColorHint.Contains(GameStageController.Instance.colorList[i]) && GameStageController.Instance.stageColor.Split('#').Contains(GameStageController.Instance.colorList[i])){
								GameStageController.Instance.UsedColorHint.Add(GameStageController.Instance.colorList[i]);
								color = GameStageController.Instance.colorList[i];
								break;
							}
						}
					}

					// Nothing is spent when no colour was found.
					if(color==string.Empty){
						if(!GameObjectHelper.Instance.sound.mute){
							GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.ItemFailSound);
						}
						return ;
					}
				
					if(!GameObjectHelper.Instance.sound.mute){
						GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.ItemSolutionSound);
					}
					GameStageController.Instance.currentcolor = color;
					
					// The tutorial pass lets a use through with none in stock; it spends nothing then.
					if(GameData.Instance.data.colorSolution>0) GameData.Instance.data.colorSolution--;
					if(GameObjectHelper.Instance.gameMode==GameMode.Classic){
						GameData.Instance.data.solutionUsage++;
						// The event name encodes set and stage as two digits each. For example,
						// stageNumber 45 with StagePerSets 40 gives set 45/40+1 = 2 and stage
						// 45%40+1 = 6, so the name ends in "02:06".
						GA.API.Design.NewEvent("Item:Used:Solution:" + (Mathf.FloorToInt(GameStageController.Instance.stageNumber / GameStageController.Instance.StagePerSets) + 1).ToString("D2") + ":" + ((GameStageController.Instance.stageNumber % 40)+1).ToString("D2"),1);
					}else if(GameObjectHelper.Instance.gameMode==GameMode.Arcade){
						ArcadeGenerator.Instance.solutionUsage++;
						GameData.Instance.data.solutionUsage++;
						
						// Achievements 30 and 31 advance by one per use and unlock at 5 and 50
						// total uses.
						Achievement.Increment(30,1);
						Achievement.Increment(31,1);
						if(GameData.Instance.data.solutionUsage>=50){
							Achievement.Unlock(31);
						}
						if(GameData.Instance.data.solutionUsage>=5){
							Achievement.Unlock(30);
						}
						
						// Shows the limit text as soon as the sixth use lands, not only on the
						// next refused attempt.
						if(ArcadeGenerator.Instance.solutionUsage>=6 && GameObjectHelper.Instance.gameMode==GameMode.Arcade){
							GameObjectHelper.Instance.limitSolutionText.alpha = 1;
						}
					}else{
						GameData.Instance.data.solutionUsage++;
						GameData.Instance.data.lastZenSolutionUsage++;
						
						Achievement.Increment(30,1);
						Achievement.Increment(31,1);
						if(GameData.Instance.data.solutionUsage>=50){
							Achievement.Unlock(31);
						}
						if(GameData.Instance.data.solutionUsage>=5){
							Achievement.Unlock(30);
						}
					}
					
					GameData.Instance.Save();
					GameObjectHelper.Instance.UpdateItemText();
					if(OneTimePass){
						OneTimePass = false;
						GameObjectHelper.Instance.StartCoroutine("tutorialloop2");
					}
					
					// Marks entries whose colour has no hint, or is the colour being revealed,
					// then removes them together so indexes don't shift mid-loop. Only earlier
					// hinted colours survive, and this colour's entries are appended again below
					// in stage order.
					for(int i=0;i<GameStageController.Instance.colorsolution.Count;i++){
						if(!GameStageController.Instance.UsedColorHint.Contains(GameStageController.Instance.colorsolution[i]) || GameStageController.Instance.colorsolution[i] == color){
							GameStageController.Instance.solution[i] = "deleted";
							GameStageController.Instance.colorsolution[i] = "deleted";
						}
					}
					
					GameStageController.Instance.solution.RemoveAll(x => x == "deleted");
					GameStageController.Instance.colorsolution.RemoveAll(x => x == "deleted");
					
					// Classic always uses SubCheckerPanel; other modes pick a panel by the parity
					// of ArcadeGenerator.total. The spawn code below repeats the same choice, so
					// new checkers land on the panel cleared here.
					Transform SCP = null;
					if(GameObjectHelper.Instance.gameMode == GameMode.Classic){
						SCP = GameObjectHelper.Instance.SubCheckerPanel;
					}else if(ArcadeGenerator.Instance.total%2==0){
						SCP = GameObjectHelper.Instance.SubCheckerPanel2;
					}else{
						SCP = GameObjectHelper.Instance.SubCheckerPanel;
					}

					// Only non-hint checkers are reset and returned to the pool; checkers from
					// earlier reveals stay.
					for(int k=SCP.childCount-1;k>=0;k--){
						GameObject o = SCP.GetChild(k).gameObject;
						if(!o.GetComponent<CheckerStatus>().isHint){
							o.GetComponent<CheckerStatus>().Reset();
							if(o.activeSelf){
								o.name = "Checker";
								SelvilinPoolManager.Despawn(o);
							}
						}
					}

					// stageChallenge and stageColor are parallel '#'-separated lists, where entry
					// i holds a 1-based piece number and its colour. For example, "3#7" with
					// "red#red" means pieces at index 2 and 6 are red.
					string[] aa = GameStageController.Instance.stageChallenge.Split(new[] {"#"}, System.StringSplitOptions.None);
					string[] bb = GameStageController.Instance.stageColor.Split(new[] {"#"}, System.StringSplitOptions.None);

					CheckerStatus fr = null;
					GameObject checker = null;

					// Non-hint pieces restart with order MAX_CHECKER+1-num and no progress. Hint
					// pieces keep only hinted colours and drop "[Cache]Checker" entries, and their
					// order and current are raised by the number of hint checkers left on them.
					for(int i=0;i<GameStageController.Instance.piecearray.Count;i++){
						if(!GameStageController.Instance.piecearray[i].isHint){
							GameStageController.Instance.piecearray[i].order = ((GamePieceController.MAX_CHECKER+1)-GameStageController.Instance.piecearray[i].num);
							GameStageController.Instance.piecearray[i].current=0;
							GameStageController.Instance.piecearray[i].currentcolor.Clear();
							GameStageController.Instance.piecearray[i].checker.Clear();
						}else{
							GameStageController.Instance.piecearray[i].currentcolor.RemoveAll(x => !GameStageController.Instance.UsedColorHint.Contains(x));
							GameStageController.Instance.piecearray[i].checker.RemoveAll(x => x.name == "[Cache]Checker");
							int Used = GameStageController.Instance.piecearray[i].checker.Count(x => x.GetComponent<CheckerStatus>().isHint);
							GameStageController.Instance.piecearray[i].order = (GamePieceController.MAX_CHECKER+1)-GameStageController.Instance.piecearray[i].num + Used;
							GameStageController.Instance.piecearray[i].current = Used;
						}
					}
					
					chk = new List<UISprite>();
					chksize = new List<int>();
					piece = new List<GamePieceController>();
					
					for(int i=0;i<aa.Length;i++){
						// Convert.ToInt32 throws on a non-numeric entry.
						int m = System.Convert.ToInt32(aa[i]) - 1;
						if(bb[i] == color){
							if(Animate){
								piece.Add(GameStageController.Instance.CachedGamePiece[m]);
							}else{
								GameStageController.Instance.CachedGamePiece[m].order++;
								GameStageController.Instance.CachedGamePiece[m].AddGlow();
								GameStageController.Instance.CachedGamePiece[m].isFinished = true;
							}
							GameStageController.Instance.solution.Add(aa[i]);
							GameStageController.Instance.colorsolution.Add(color);
							GameStageController.Instance.CachedGamePiece[m].current++;
							GameStageController.Instance.CachedGamePiece[m].isHint = true;
							if(GameStageController.Instance.CachedGamePiece[m].Outline != null){
								GameStageController.Instance.CachedGamePiece[m].Outline.GetComponent<OutlineController>().loop = false;
								GameStageController.Instance.CachedGamePiece[m].Outline = null;
							}
							GameStageController.Instance.CachedGamePiece[m].currentcolor.Add(color);
							
							checker = SelvilinPoolManager.Spawn(GameStageController.Instance.Checker, new Vector3(0,0,0), Quaternion.identity);
							
							if(GameObjectHelper.Instance.gameMode == GameMode.Classic){
								checker.transform.parent = GameObjectHelper.Instance.SubCheckerPanel;
							}else if(ArcadeGenerator.Instance.total%2==0){
								checker.transform.parent = GameObjectHelper.Instance.SubCheckerPanel2;
							}else{
								checker.transform.parent = GameObjectHelper.Instance.SubCheckerPanel;
							}
							
							checker.transform.localScale = new Vector3(1,1,1);
							checker.transform.position = GameStageController.Instance.CachedGamePiece[m].transform.position;
							checker.name = "checker" + GameStageController.Instance.CachedGamePiece[m].transform.name;
							
							checker.GetComponent<CheckerStatus>().color = color;
							checker.GetComponent<CheckerStatus>().from = GameStageController.Instance.CachedGamePiece[m].transform;							
							GameStageController.Instance.CachedGamePiece[m].checker.Add(checker.transform);
							
							// Each checker after the first links the previous one to this piece.
							// The angle comes from atan2 of the position difference scaled by 100
							// and truncated. Whole 45° steps decide the width: an even step gives
							// dist, an odd one dist·√2. For example, 0° or 90° gives 330 and 45°
							// gives 466; -45° reads back as 315°, which is odd and so diagonal.
							if(fr!=null){
								fr.to = GameStageController.Instance.CachedGamePiece[m].transform;

								int posX = (int)((GameStageController.Instance.CachedGamePiece[m].transform.position.x-fr.transform.position.x)*100);
								int posY = (int)((GameStageController.Instance.CachedGamePiece[m].transform.position.y-fr.transform.position.y)*100);
								
								float rotationZ = Mathf.Atan2 ((float)posY,(float)posX) * Mathf.Rad2Deg;
								fr.transform.rotation = Quaternion.Euler (0, 0, rotationZ);
								int thispx = (int)(dist*(Mathf.FloorToInt(Mathf.Round(fr.transform.rotation.eulerAngles.z)/45)%2==0?1:Mathf.Sqrt(2)));
							
								if(Animate){
									chk.Add(fr.GetComponent<UISprite>());
									chksize.Add(thispx);
								}else{
									fr.GetComponent<UISprite>().width = (int)(dist*(Mathf.FloorToInt(Mathf.Round(fr.transform.rotation.eulerAngles.z)/45)%2==0?1:Mathf.Sqrt(2)));
								}
								
								// The collider spans the link length minus 200 and is centred at
								// half the length.
								fr.GetComponent<BoxCollider>().size = new Vector3(thispx-200,fr.GetComponent<UISprite>().height,10);
								fr.GetComponent<BoxCollider>().center = new Vector3(thispx/2,0,0);
								fr.GetComponent<BoxCollider>().enabled = true;
								fr.isHint = true;
							}
							
							fr = checker.GetComponent<CheckerStatus>();
						}
					}
					
					// At least one stage entry must match the colour, because fr and checker are
					// dereferenced here.
					fr.isHint = true;
					GameObjectHelper.Instance.CurrentChecker = checker.transform;
					GameStageController.Instance.currentcolor = color;
					
					// POWERUP and the disabled menu collider block other input while the links
					// grow.
					if(Animate){
						GameObjectHelper.Instance.gameState=GameState.POWERUP;
						MenuCollider.enabled = false;
						StartCoroutine("StartAnimate");
					}else{
						GameStageController.Instance.WinLoseCondition();
					}
				}
			}
		}
	}
	/// <summary>
	/// The first piece glows at once. Each link then widens by Lerp toward its full width and snaps
	/// to full once past 80%, after which the next piece glows. xFactor goes 0.1, 0.075, 0.05,
	/// 0.025 and then 0, so later links grow a little faster.
	/// </summary>
	IEnumerator StartAnimate(){
		float xFactor = 0.1f;
		piece[0].order++;
		piece[0].AddGlow();
		piece[0].isFinished = true;
		for(int i=0;i<chk.Count;i++){
			float t = 0;
			while(t<speed+xFactor){
				
				var newA =  Mathf.Lerp(0,(float)chksize[i],t);
				chk[i].width = Mathf.CeilToInt(newA);
				if((float)chk[i].width/(float)chksize[i]>0.8){
					t = speed+xFactor;
				}
				
				yield return null;
				t += Time.deltaTime / (speed+xFactor);
			}
			xFactor = Mathf.Max(0,xFactor-0.025f);
			chk[i].width = chksize[i];
			
			piece[i+1].AddGlow();
			piece[i+1].isFinished = true;
			piece[i+1].order++;
		}
		GameObjectHelper.Instance.gameState=GameState.IN_GAME;
		MenuCollider.enabled = enabled;
		yield return null;
		// The win/lose check runs one frame after control returns to IN_GAME.
		GameStageController.Instance.WinLoseCondition();
	}
	
	/// <summary>
	/// The item follows the touch point converted to world space through the game camera; delta is
	/// unused.
	/// </summary>
	protected override void OnDragDropMove (Vector3 delta) {
		mTrans.position = GameObjectHelper.Instance.cam.ScreenToWorldPoint(UICamera.lastTouchPosition);
	}
	/// <summary>
	/// A click without a drag acts as a drop on the first non-null cached piece that is not a hint.
	/// </summary>
	void OnClick(){
		for(int i=0;i<GameStageController.Instance.CachedGamePiece.Count;i++){
			if(GameStageController.Instance.CachedGamePiece[i]!=null){
				if(!GameStageController.Instance.CachedGamePiece[i].isHint){
					use(GameStageController.Instance.CachedGamePiece[i].gameObject);
					break;
				}
			}
		}
	}
}
