/*
 * Drives one board piece in a path-drawing puzzle. It chooses the piece's sprite each frame from
 * its counters and colour, and turns press, drag, drag-over and drag-out events into connector
 * objects called checkers, drawn from piece to piece. Every step is stored as a pair in two
 * parallel lists on GameStageController: solution holds piece names and colorsolution holds
 * colours, and every edit changes both lists at the same index. A press on a starting piece opens
 * a path and sets GameObjectHelper's CurrentPiece and CurrentChecker. OnDrag then aims and sizes
 * that checker at the touch, and OnDragOver on a piece within reach closes the checker there and
 * opens the next one. Pressing a piece already on a path cuts the path back to it, and releasing
 * hides the open checker.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// One instance sits on each piece object. Piece names must be numeric strings counting from 1,
/// because rollback and prevPiece reach a piece's controller through CachedGamePiece at index name
/// minus one.
/// </summary>
public class GamePieceController : MonoBehaviour {
	public const int MAX_CHECKER = 9;
	/// <summary>
	/// current goes up by one each time the piece is added to a path and down by one each time an
	/// entry is undone. order moves in step with it, and Update reads order, together with num, to
	/// choose the sprite.
	/// </summary>
	public int order, current, num;
	/// <summary>
	/// Checkers drawn out of this piece. Each carries a CheckerStatus with from, to and color. An
	/// open checker, still following the finger, has to == null, and a closed one has to set to the
	/// piece it reaches.
	/// </summary>
	public List<Transform> checker;
	[HideInInspector]
	public UISprite sprite;
	/// <summary>
	/// OnDragOver adds this piece to a path only while both current and order are below this value.
	/// </summary>
	public int max = 1;

	private int ct;

	/// <summary>
	/// Colours of the path entries passing through this piece, in the order they were added. A
	/// rainbow piece can hold several.
	/// </summary>
	public List<string> currentcolor;

	/// <summary>
	/// The code compares this against "green", "orange", "red" and "rainbow". Rainbow pieces accept
	/// any colour when a path is extended onto them.
	/// </summary>
	public string targetcolor;

	/// <summary>
	/// Spacing used for checker widths: a straight link is dist wide and a diagonal link is dist ×
	/// √2 wide. With 330 that gives 330 and about 466.7.
	/// </summary>
	public int dist = 330;
	
	/// <summary>
	/// Both flags choose the sprite variant in Update. isPioneer also makes a press clear the
	/// colour's whole path before anything else happens.
	/// </summary>
	public bool isPioneer, isFinished;
	
	/// <summary>
	/// Set on press. OnDragOver reads it from the dragged object and refuses to extend a path when
	/// it is false.
	/// </summary>
	public bool dragQualify;
	
	public bool isHint;
	
	/// <summary>
	/// Outline is the warning outline OnDragOver spawns over a piece of the wrong colour. Glow is
	/// the particle object that AddGlow configures.
	/// </summary>
	public GameObject Outline, Glow;
	
	/// <summary>
	/// Holds the most recent outline spawned by SpawnOutline. Each call overwrites it.
	/// </summary>
	GameObject Outline2;
	
	void Start() {
		sprite = this.GetComponent<UISprite>();
	}
	
	/// <summary>
	/// Puts the piece back to its starting values. order restarts at 10 here, not 0, and the
	/// warning outline is stopped by clearing its loop flag.
	/// </summary>
	public void Reset() {
		order = 10; current = 0; max = 1; num = 0;
		checker.Clear();
		currentcolor.Clear();
		targetcolor = string.Empty;
		isPioneer = false; isFinished = false;
		dragQualify = false;
		isHint = false;
		
		if (Outline != null) Outline.GetComponent<OutlineController>().loop = false;
		Outline2 = null;
		
		Glow.SetActive(false);
	}
	
	/// <summary>
	/// Chooses the particle material by target colour. Red also lifts the glow 25 units up. Any
	/// other colour leaves mat null. The particle start size follows the piece panel's scale; for
	/// example, a scale of 0.4 gives a size of 2.
	/// </summary>
	public void AddGlow() {
		Material mat = null;
		
		if (targetcolor == "green") {
			mat = GameObjectHelper.Instance.glowMaterial1;
			Glow.transform.localPosition = Vector3.zero;
		}
		else if (targetcolor == "orange") {
			mat = GameObjectHelper.Instance.glowMaterial2;
			Glow.transform.localPosition = Vector3.zero;
		}
		else if (targetcolor == "red") {
			mat = GameObjectHelper.Instance.glowMaterial3;
			Glow.transform.localPosition = new Vector3(0f, 25f, 0f);
		}
		else if (targetcolor == "rainbow") {
			mat = GameObjectHelper.Instance.glowMaterial4;
			Glow.transform.localPosition = Vector3.zero;
		}
		
		Glow.particleSystem.renderer.material = mat;
		Glow.particleSystem.startSize = GameObjectHelper.Instance.PiecePanel.localScale.x * 5;
		
		Glow.SetActive(true);
	}
	
	/// <summary>
	/// t grows by deltaTime/0.4 each frame, and the loop ends once t reaches 0.4. The lerped alpha
	/// therefore climbs from 0 to about 0.4 before the last line sets it to 1. At 60 fps that is
	/// about 10 frames.
	/// </summary>
	IEnumerator fadein() {
		Glow.renderer.material.color = new Color(Glow.renderer.material.color.r, Glow.renderer.material.color.g, Glow.renderer.material.color.b, 0);
		
		float alpha = 0f;
		float t = 0f;
		while (t < 0.4f) {
			float newA = Mathf.Lerp(alpha, 1, t);
			Glow.renderer.material.color = new Color(Glow.renderer.material.color.r, Glow.renderer.material.color.g, Glow.renderer.material.color.b, newA);
			yield return null;
			t += Time.deltaTime/0.4f;
		}
		
		Glow.renderer.material.color = new Color(Glow.renderer.material.color.r, Glow.renderer.material.color.g, Glow.renderer.material.color.b, 1);
	}
	
	/// <summary>
	/// Maps order to sprite names; orders outside 6 to 10 leave the sprite as it is. For orders 6
	/// to 8 only num matters: order 8 with num 3 shows "con3-single". At 9 and 10 the non-rainbow
	/// colours choose a shape by isPioneer (and at 10 also by isFinished), while rainbow still goes
	/// by num. For example, a finished green pioneer at order 10 shows "Shape-1-full-fin".
	/// </summary>
	void Update() {
		if (order == 6) {
			if (num == 4) sprite.spriteName = "con4-empty";
		}
		else if (order == 7) {
			if (num == 3) sprite.spriteName = "con3-empty";
			else if (num == 4) sprite.spriteName = "con4-single";
		}
		else if (order == 8) {
			if (num == 2) sprite.spriteName = "con2-empty";
			else if (num == 3) sprite.spriteName = "con3-single";
			else if (num == 4) sprite.spriteName = "con4-double";
		}
		else if (order == 9) {
			if (targetcolor == "green") {
				sprite.spriteName = (isPioneer) ? "Shape-1": "Shape-1-empty";
			} else if (targetcolor == "orange") {
				sprite.spriteName = (isPioneer) ? "Shape-2" :"Shape-2-empty";
			} else if (targetcolor == "red") {
				sprite.spriteName = (isPioneer) ? "Shape-3" :"Shape-3-empty";
			} else if (targetcolor == "rainbow") {
				if (num == 2) sprite.spriteName = "con2-single";
				else if (num == 3) sprite.spriteName = "con3-double";
				else if (num == 4) sprite.spriteName = "con4-triple";
				
			}
		}
		else if (order == 10) {
			if (targetcolor == "green") {
				if (isPioneer) sprite.spriteName = (isFinished) ? "Shape-1-full-fin": "Shape-1-full";
				else sprite.spriteName = (isFinished) ? "Shape-1-empty-full-fin": "Shape-1-empty-full";
			} else if (targetcolor == "orange") {
				if (isPioneer) sprite.spriteName = (isFinished) ? "Shape-2-full-fin": "Shape-2-full";
				else sprite.spriteName = (isFinished) ? "Shape-2-empty-full-fin": "Shape-2-empty-full";
			} else if (targetcolor == "red") {
				if(isPioneer) sprite.spriteName = (isFinished) ? "Shape-3-full-fin": "Shape-3-full";
				else sprite.spriteName = (isFinished) ? "Shape-3-empty-full-fin": "Shape-3-empty-full";
			} else if (targetcolor == "rainbow") {
				if (num == 2) sprite.spriteName = "con2-double";
				else if (num == 3) sprite.spriteName = "con3-triple";
				else if (num == 4) sprite.spriteName = "con4-quater";
			}
		}
	}
	/// <summary>
	/// UICamera event: pressed is true on touch-down and false on release. Input is ignored outside
	/// IN_GAME, while paused, and during POWERUP.
	/// </summary>
	void OnPress(bool pressed) {
		if (GameObjectHelper.Instance.gameState != GameState.IN_GAME) return;
		if (GameObjectHelper.Instance.isPause || GameObjectHelper.Instance.gameState == GameState.POWERUP) return;
		
		if (pressed) {
			// The release and drag handlers return early unless this is set, so they only act
			// after a press got this far.
			GameStageController.Instance.touchValid=true;
			ct=current+1;
			// A non-rainbow piece sets the active colour to its own. A rainbow piece walks its
			// colours from newest to oldest and skips any colour for which exactly two pioneer
			// pieces of that target colour have order 10. If every colour is skipped, the newest
			// one set just before the loop stays. For example, with [green, red] and red skipped,
			// green is chosen.
			if (targetcolor!="rainbow")
				GameStageController.Instance.currentcolor=targetcolor;
			else if (currentcolor.Count>0)
			{
				GameStageController.Instance.currentcolor=currentcolor[currentcolor.Count-1];
				for (int z=currentcolor.Count-1;z>=0;z--)
				{
					if (GameStageController.Instance.piecearray.Where(v=>GameStageController.Instance.pioneer.Contains(v.name)).Count(v=>v.order==10 && v.targetcolor==currentcolor[z])==2) continue;
					GameStageController.Instance.currentcolor=currentcolor[z];
					break;
				}
			}
			// Only a piece already on a path, or an unused pioneer that is not rainbow, becomes
			// CurrentPiece and may be dragged from.
			if (current==0 && !GameStageController.Instance.pioneer.Contains(gameObject.name))
			{
				dragQualify = false;
			}
			else if (current==0 && targetcolor=="rainbow")
			{
				dragQualify = false;
			}
			else
			{
				GameObjectHelper.Instance.CurrentPiece=transform;
				dragQualify = true;
			}
					
			// A colour already used by a hint ends the press here, before any trimming, path
			// start, rollback or ColorCheck.
			if (GameStageController.Instance.UsedColorHint.Contains(GameStageController.Instance.currentcolor))
			{
				return;
			}
			// A pioneer press clears the whole path of the active colour. filtered lists the piece
			// names of that colour's entries in order, and indexer holds their positions in
			// solution. For example, solution [3,7,8] with colours [green, red, green] gives
			// filtered [3,8] and indexer [0,2] for green.
			if (isPioneer) {
				List<string> filtered = new List<string>();
				List<int> indexer = new List<int>();
				for (int x = 0; x < GameStageController.Instance.solution.Count; x++) {
					if (GameStageController.Instance.colorsolution[x] == GameStageController.Instance.currentcolor) {
						filtered.Add (GameStageController.Instance.solution[x]);
						indexer.Add(x);
					}
				}
				// Finds the path's start: the first entry whose piece targets the active colour.
				// Removal begins there.
				int index = filtered.FindIndex(x => GameObject.Find (x).GetComponent<GamePieceController>().targetcolor == GameStageController.Instance.currentcolor);
				if (filtered.Count > 0) {
					for (int x = index; x <= filtered.Count - 1; x++) {
						string piece = filtered[x];
						if (x < filtered.Count - 1) {
							// For each entry that is not the last, the closed checker running from
							// it to the next entry is hidden, with zero width and a zeroed,
							// disabled collider. Its colour is cleared, it is renamed "Deleted"
							// and put on the "Deleted" layer.
							List<Transform> rch = GameObject.Find (piece).GetComponent<GamePieceController> ().checker.Where (xx => xx.GetComponent<CheckerStatus> ().to != null).ToList ();
							rch.Find(xx => 
							         xx.GetComponent<CheckerStatus>().from.name == filtered[x] && 
							         xx.GetComponent<CheckerStatus>().to.name == filtered[x+1]).GetComponent<UISprite>().width = 0;
							rch.Find(xx =>
							         xx.GetComponent<CheckerStatus>().from.name == filtered[x] && 
							         xx.GetComponent<CheckerStatus>().to.name == filtered[x+1]).GetComponent<BoxCollider>().size = new Vector3 (0, 0, 0);
							rch.Find(xx => 
							         xx.GetComponent<CheckerStatus>().from.name == filtered[x] &&  
							         xx.GetComponent<CheckerStatus>().to.name == filtered[x+1]).GetComponent<BoxCollider>().center = new Vector3 (0, 0, 0);  
							rch.Find(xx => 
							         xx.GetComponent<CheckerStatus>().from.name == filtered[x] &&  
							         xx.GetComponent<CheckerStatus>().to.name == filtered[x+1]).GetComponent<BoxCollider>().enabled = false;
							rch.Find(xx =>  
							         xx.GetComponent<CheckerStatus>().from.name == filtered[x] &&
							         xx.GetComponent<CheckerStatus>().to.name == filtered[x+1]).GetComponent<CheckerStatus>().color = string.Empty;
							rch.Find(xx =>
							         xx.GetComponent<CheckerStatus>().from.name == filtered[x] &&  
							         xx.GetComponent<CheckerStatus>().to.name == filtered[x+1]).name = "Deleted"; 
							rch.Find(xx =>
							         xx.GetComponent<CheckerStatus>().from.name == filtered[x] &&  
							         xx.GetComponent<CheckerStatus>().to.name == filtered[x+1]).gameObject.layer = LayerMask.NameToLayer ("Deleted");
							
							// The renamed checker is found again by its name, reset, given back
							// the pooled name "Checker", despawned, and removed from the piece's
							// list.
							GameObject tobedeleted = rch.Find(xx => xx.name == "Deleted").gameObject;
							tobedeleted.GetComponent<CheckerStatus>().Reset();
							tobedeleted.name = "Checker";
							SelvilinPoolManager.Despawn(tobedeleted);
							
							GameObject.Find (piece).GetComponent<GamePieceController> ().checker.Remove(tobedeleted.transform);
						} else {
							// The last entry has no outgoing closed link. Its open checker of the
							// active colour (to == null) goes through the same hide, rename and
							// despawn steps.
							GameObject.Find (piece).GetComponent<GamePieceController> ().checker.Find(xx => xx.GetComponent<CheckerStatus> ().from.name == filtered[x] && xx.GetComponent<CheckerStatus>().to == null && xx.GetComponent<CheckerStatus>().color == GameStageController.Instance.currentcolor).GetComponent<UISprite>().width = 0;
							
							GameObject.Find (piece).GetComponent<GamePieceController> ().checker.Find(xx => xx.GetComponent<CheckerStatus> ().from.name == filtered[x] && xx.GetComponent<CheckerStatus>().to == null && xx.GetComponent<CheckerStatus>().color == GameStageController.Instance.currentcolor).GetComponent<BoxCollider>().size = new Vector3 (0, 0, 0);
							
							GameObject.Find (piece).GetComponent<GamePieceController> ().checker.Find(xx => xx.GetComponent<CheckerStatus> ().from.name == filtered[x] && xx.GetComponent<CheckerStatus>().to == null && xx.GetComponent<CheckerStatus>().color == GameStageController.Instance.currentcolor).GetComponent<BoxCollider>().center = new Vector3 (0, 0, 0);  
							
							GameObject.Find (piece).GetComponent<GamePieceController> ().checker.Find(xx => xx.GetComponent<CheckerStatus> ().from.name == filtered[x] && xx.GetComponent<CheckerStatus>().to == null && xx.GetComponent<CheckerStatus>().color == GameStageController.Instance.currentcolor).GetComponent<BoxCollider>().enabled = false;
							
							GameObject.Find (piece).GetComponent<GamePieceController> ().checker.Find(xx => xx.GetComponent<CheckerStatus> ().from.name == filtered[x] && xx.GetComponent<CheckerStatus>().to == null && xx.GetComponent<CheckerStatus>().color == GameStageController.Instance.currentcolor).name = "Deleted"; 
							
							GameObject.Find (piece).GetComponent<GamePieceController> ().checker.Find(xx => xx.GetComponent<CheckerStatus> ().from.name == filtered[x] && xx.GetComponent<CheckerStatus>().to == null && xx.GetComponent<CheckerStatus>().color == GameStageController.Instance.currentcolor).gameObject.layer = LayerMask.NameToLayer ("Deleted");
							
							GameObject tobedeleted = GameObject.Find (piece).GetComponent<GamePieceController> ().checker.Find(xx => xx.name == "Deleted").gameObject;
							tobedeleted.GetComponent<CheckerStatus>().Reset();
							tobedeleted.name = "Checker";
							SelvilinPoolManager.Despawn(tobedeleted);
							
							GameObject.Find (piece).GetComponent<GamePieceController> ().checker.Remove(tobedeleted.transform);
						}
						// Each cleared entry takes one step off its piece's counters and one copy
						// of the colour.
						GameObject.Find (piece).GetComponent<GamePieceController> ().current--;
						GameObject.Find (piece).GetComponent<GamePieceController> ().order--;
						// Entries are marked rather than removed so that the positions in indexer
						// stay valid until the loop ends. All marked entries are then removed from
						// both lists together.
						GameStageController.Instance.solution[indexer[x]] = "deleted";
						GameStageController.Instance.colorsolution[indexer[x]] = "deleted";
						GameObject.Find (piece).GetComponent<GamePieceController>().currentcolor.Remove(GameStageController.Instance.currentcolor);
					}
					GameStageController.Instance.solution.RemoveAll (x => x == "deleted");
					GameStageController.Instance.colorsolution.RemoveAll (x => x == "deleted");
				}
			}
		}
		// Starts a path on an unused, non-rainbow pioneer. Because the trimming above has already
		// lowered current on every piece it cleared, a pioneer that was on the active colour's
		// path also arrives here and starts again. An open checker of that colour is reused if the
		// piece has one; otherwise a new checker is spawned.
		if (pressed && current == 0) {
			if (targetcolor == "rainbow" || !GameStageController.Instance.pioneer.Contains (gameObject.name)) return;
			if (checker.FindLast(x => x.GetComponent<CheckerStatus>().to == null && x.GetComponent<CheckerStatus>().color == GameStageController.Instance.currentcolor) == null) {
				GameObject checkerObj = SelvilinPoolManager.Spawn (GameStageController.Instance.Checker, Vector3.zero, Quaternion.identity);
				
				// Classic mode always uses SubCheckerPanel. Otherwise the panel alternates with
				// the parity of ArcadeGenerator.total, so a total of 4 uses SubCheckerPanel2 and a
				// total of 5 uses SubCheckerPanel.
				if (GameObjectHelper.Instance.gameMode == GameMode.Classic) checkerObj.transform.parent = GameObjectHelper.Instance.SubCheckerPanel;
				else {
					if (ArcadeGenerator.Instance.total % 2 == 0) checkerObj.transform.parent = GameObjectHelper.Instance.SubCheckerPanel2;
					else checkerObj.transform.parent = GameObjectHelper.Instance.SubCheckerPanel;
				}
				
				checkerObj.transform.localScale = new Vector3 (1, 1, 1);
				// The new checker starts at this piece's position, carries the active colour, and
				// records this piece as its origin. It becomes the checker that OnDrag stretches.
				checkerObj.transform.position = this.transform.position;
				checkerObj.name = "checker" + name;
				checkerObj.GetComponent<CheckerStatus>().color = GameStageController.Instance.currentcolor;
				checkerObj.GetComponent<CheckerStatus>().from = transform;
				checker.Add(checkerObj.transform);
				GameObjectHelper.Instance.CurrentChecker = checkerObj.transform;
			} else {
				GameObjectHelper.Instance.CurrentChecker = checker.FindLast (x => x.GetComponent<CheckerStatus> ().to == null && x.GetComponent<CheckerStatus>().color == GameStageController.Instance.currentcolor);
				GameObjectHelper.Instance.CurrentChecker.GetComponent<CheckerStatus>().color = GameStageController.Instance.currentcolor;
			}
			GameObjectHelper.Instance.CurrentPiece = transform;
			// The start entry is recorded: the colour goes onto the piece, an outline and a sound
			// play, both counters rise, and the name and colour are appended as a matching pair.
			currentcolor.Add (GameStageController.Instance.currentcolor);
			SpawnOutline();
			GameObjectHelper.Instance.sound.PlayOneShot (GameObjectHelper.Instance.GetSound ());
			order++;
			current++;
			GameStageController.Instance.solution.Add(gameObject.name);
			GameStageController.Instance.colorsolution.Add(GameStageController.Instance.currentcolor);
		} else if (pressed && current > 0) {
			GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.GetSound());
			rollback();	
		}
		
		if (pressed){
			// ColorCheck runs after every press that passes the early returns.
			GameStageController.Instance.ColorCheck();
		}else if (!pressed){
			if (!GameStageController.Instance.touchValid) return;
			
			if (GameObjectHelper.Instance.OutlineObstacle != null) {
				GameObjectHelper.Instance.OutlineObstacle.GetComponent<OutlineController>().loop = false;
			}
			
			// On release, the open checker is hidden and its collider is zeroed and disabled, so
			// it cannot be hit by later raycasts.
			this.dragQualify = false;
			if (GameObjectHelper.Instance.CurrentChecker != null){
				GameObjectHelper.Instance.CurrentChecker.GetComponent<UISprite>().width = 0;
				GameObjectHelper.Instance.CurrentChecker.GetComponent<BoxCollider>().size = new Vector3(0,0,0);
				GameObjectHelper.Instance.CurrentChecker.GetComponent<BoxCollider>().center = new Vector3 (0, 0, 0);
				GameObjectHelper.Instance.CurrentChecker.GetComponent<BoxCollider>().enabled = false;
				GameObjectHelper.Instance.CurrentChecker.GetComponent<CheckerController>().collide = false;
			}
			// A single entry of the active colour means the path never got past its start, so that
			// entry is undone. The solution index is taken from colorsolution before colorsolution
			// itself is changed; swapping the two RemoveAt lines would remove a different solution
			// entry.
			if (GameStageController.Instance.colorsolution.Count(x => x == GameStageController.Instance.currentcolor)==1)
			{
				GameObjectHelper.Instance.CurrentPiece.GetComponent<GamePieceController>().current--;
				GameObjectHelper.Instance.CurrentPiece.GetComponent<GamePieceController>().order--;
				GameObjectHelper.Instance.CurrentPiece.GetComponent<GamePieceController>().currentcolor.Remove(
					GameObjectHelper.Instance.CurrentPiece.GetComponent<GamePieceController>().currentcolor[
					GameObjectHelper.Instance.CurrentPiece.GetComponent<GamePieceController>().currentcolor.Count-1]);
				GameStageController.Instance.solution.RemoveAt(
					GameStageController.Instance.colorsolution.FindLastIndex(x => x == GameStageController.Instance.currentcolor));
				GameStageController.Instance.colorsolution.RemoveAt(
					GameStageController.Instance.colorsolution.FindLastIndex(x => x == GameStageController.Instance.currentcolor));
			}
			
			// With both cleared, OnDrag and OnDragOver return at once until the next press sets
			// them again.
			GameObjectHelper.Instance.CurrentPiece = null;
			GameObjectHelper.Instance.CurrentChecker = null;
		}
	}
	/// <summary>
	/// Spawns the outline that marks a step onto this piece, using the same Classic/arcade-parity
	/// rule as checkers but on the piece panels. The sprite is chosen by target colour.
	/// </summary>
	private void SpawnOutline() {
		Outline2 = SelvilinPoolManager.Spawn (GameObjectHelper.Instance.OutlineTemplate2.gameObject, Vector3.zero, Quaternion.identity);
		
		if (GameObjectHelper.Instance.gameMode == GameMode.Classic) Outline2.transform.parent = GameObjectHelper.Instance.SubPiecePanel;
		else {
			if (ArcadeGenerator.Instance.total % 2 == 0) Outline2.transform.parent = GameObjectHelper.Instance.SubPiecePanel2;
			else Outline2.transform.parent = GameObjectHelper.Instance.SubPiecePanel;
		}
		
		Outline2.transform.localScale = new Vector3 (1, 1, 1);
		Outline2.transform.position = transform.position;
		if (targetcolor == "green") Outline2.GetComponent<UISprite>().spriteName = "Shape-1-outerline";
		else if (targetcolor == "orange") Outline2.GetComponent<UISprite>().spriteName = "Shape-2-outerline";
		else if (targetcolor == "red") Outline2.GetComponent<UISprite>().spriteName = "Shape-3-outerline";
		else if (targetcolor == "rainbow") Outline2.GetComponent<UISprite>().spriteName = "con-outerline";
	}
	
	/// <summary>
	/// Cuts the active colour's path back to this piece. A pioneer cuts back to the path's first
	/// entry of its own target colour; any other piece cuts back to its last occurrence in the
	/// filtered list. Every entry after that point loses its checker and its counters. The entry at
	/// that point stays on the path, but its outgoing link is reopened.
	/// </summary>
	private void rollback() {
		List<string> filtered = new List<string>();
		List<int> indexer = new List<int>();
		for (int x = 0; x < GameStageController.Instance.solution.Count; x++) {
			if (GameStageController.Instance.colorsolution[x] == GameStageController.Instance.currentcolor) {
				filtered.Add (GameStageController.Instance.solution[x]);
				indexer.Add(x);
			}
		}
		
		int index;
		if (transform.gameObject.GetComponent<GamePieceController>().isPioneer) {
			index = filtered.FindIndex(x => GameObject.Find (x).GetComponent<GamePieceController>().targetcolor == GameStageController.Instance.currentcolor);
		}
		else index = filtered.LastIndexOf(transform.gameObject.name);
		
		for (int x = index; x <= filtered.Count - 1; x++) {
			// CachedGamePiece is indexed by the piece name minus one, so piece "5" is read from
			// index 4.
			GamePieceController piece = GameStageController.Instance.CachedGamePiece[Convert.ToInt32(filtered[x])-1];
			// Entries after the cut point are removed exactly as in the pioneer clear in OnPress:
			// connecting checkers are hidden, renamed, despawned and dropped, the piece's counters
			// and colour are decremented, and the entry is marked for removal.
			if (x > index) {
				if (x < filtered.Count - 1) {
					List<Transform> rch = piece.checker.Where (xx => xx.GetComponent<CheckerStatus> ().to != null).ToList ();
					rch.Find(xx => 
					         xx.GetComponent<CheckerStatus>().from.name == filtered[x] && 
					         xx.GetComponent<CheckerStatus>().to.name == filtered[x+1]).GetComponent<UISprite>().width = 0;
					rch.Find(xx =>
					         xx.GetComponent<CheckerStatus>().from.name == filtered[x] && 
					         xx.GetComponent<CheckerStatus>().to.name == filtered[x+1]).GetComponent<BoxCollider>().size = new Vector3 (0, 0, 0);
					rch.Find(xx => 
					         xx.GetComponent<CheckerStatus>().from.name == filtered[x] &&  
					         xx.GetComponent<CheckerStatus>().to.name == filtered[x+1]).GetComponent<BoxCollider>().center = new Vector3 (0, 0, 0);  
					rch.Find(xx => 
					         xx.GetComponent<CheckerStatus>().from.name == filtered[x] &&  
					         xx.GetComponent<CheckerStatus>().to.name == filtered[x+1]).GetComponent<BoxCollider>().enabled = false;
					rch.Find(xx =>  
					         xx.GetComponent<CheckerStatus>().from.name == filtered[x] &&
					         xx.GetComponent<CheckerStatus>().to.name == filtered[x+1]).GetComponent<CheckerStatus>().color = string.Empty;
					rch.Find(xx =>  
					         xx.GetComponent<CheckerStatus>().from.name == filtered[x] &&  
					         xx.GetComponent<CheckerStatus>().to.name == filtered[x+1]).name = "Deleted"; 
					rch.Find(xx =>
					         xx.GetComponent<CheckerStatus>().from.name == filtered[x] &&  
					         xx.GetComponent<CheckerStatus>().to.name == filtered[x+1]).gameObject.layer = LayerMask.NameToLayer ("Deleted");
					
					GameObject tobedeleted = rch.Find(xx => xx.name == "Deleted").gameObject;
					tobedeleted.GetComponent<CheckerStatus>().Reset();
					tobedeleted.name = "Checker";
					SelvilinPoolManager.Despawn(tobedeleted);
					
					piece.checker.Remove(tobedeleted.transform);
				} else {
					piece.checker.Find(xx => xx.GetComponent<CheckerStatus> ().from.name == filtered[x] && xx.GetComponent<CheckerStatus>().to == null && xx.GetComponent<CheckerStatus>().color == GameStageController.Instance.currentcolor).GetComponent<UISprite>().width = 0;
					
					piece.checker.Find(xx => xx.GetComponent<CheckerStatus> ().from.name == filtered[x] && xx.GetComponent<CheckerStatus>().to == null && xx.GetComponent<CheckerStatus>().color == GameStageController.Instance.currentcolor).GetComponent<BoxCollider>().size = new Vector3 (0, 0, 0);
					
					piece.checker.Find(xx => xx.GetComponent<CheckerStatus> ().from.name == filtered[x] && xx.GetComponent<CheckerStatus>().to == null && xx.GetComponent<CheckerStatus>().color == GameStageController.Instance.currentcolor).GetComponent<BoxCollider>().center = new Vector3 (0, 0, 0);  
					
					piece.checker.Find(xx => xx.GetComponent<CheckerStatus> ().from.name == filtered[x] && xx.GetComponent<CheckerStatus>().to == null && xx.GetComponent<CheckerStatus>().color == GameStageController.Instance.currentcolor).GetComponent<BoxCollider>().enabled = false;
					
					piece.checker.Find(xx => xx.GetComponent<CheckerStatus> ().from.name == filtered[x] && xx.GetComponent<CheckerStatus>().to == null && xx.GetComponent<CheckerStatus>().color == GameStageController.Instance.currentcolor).name = "Deleted"; 
					
					piece.checker.Find(xx => xx.GetComponent<CheckerStatus> ().from.name == filtered[x] && xx.GetComponent<CheckerStatus>().to == null && xx.GetComponent<CheckerStatus>().color == GameStageController.Instance.currentcolor).gameObject.layer = LayerMask.NameToLayer ("Deleted");
					
					GameObject tobedeleted = piece.checker.Find(xx => xx.name == "Deleted").gameObject;
					tobedeleted.GetComponent<CheckerStatus>().Reset();
					tobedeleted.name = "Checker";
					SelvilinPoolManager.Despawn(tobedeleted);
					
					piece.checker.Remove(tobedeleted.transform);
				}
				piece.current--;
				piece.order--;
				GameStageController.Instance.solution[indexer[x]] = "deleted";
				GameStageController.Instance.colorsolution[indexer[x]] = "deleted";
				piece.currentcolor.Remove(GameStageController.Instance.currentcolor);
			}
			else if (x == index)
			{
				int connectorindex = piece.currentcolor.IndexOf(GameStageController.Instance.currentcolor);
				
				if (x < filtered.Count - 1) {
					List<Transform> rch = piece.checker.Where (xx => xx.GetComponent<CheckerStatus> ().to != null).ToList ();
					rch.Find(xx => 
					         xx.GetComponent<CheckerStatus>().from.name == filtered[x] && 
					         xx.GetComponent<CheckerStatus>().to.name == filtered[x+1]).GetComponent<UISprite>().width = 0;
					rch.Find(xx =>
					         xx.GetComponent<CheckerStatus>().from.name == filtered[x] && 
					         xx.GetComponent<CheckerStatus>().to.name == filtered[x+1]).GetComponent<BoxCollider>().size = new Vector3 (0, 0, 0);
					rch.Find(xx => 
					         xx.GetComponent<CheckerStatus>().from.name == filtered[x] &&  
					         xx.GetComponent<CheckerStatus>().to.name == filtered[x+1]).GetComponent<BoxCollider>().center = new Vector3 (0, 0, 0);  
					rch.Find(xx => 
					         xx.GetComponent<CheckerStatus>().from.name == filtered[x] &&  
					         xx.GetComponent<CheckerStatus>().to.name == filtered[x+1]).GetComponent<BoxCollider>().enabled = false;
					rch.Find(xx =>  
					         xx.GetComponent<CheckerStatus>().from.name == filtered[x] &&
					         xx.GetComponent<CheckerStatus>().to.name == filtered[x+1]).GetComponent<CheckerStatus>().to = null;
				}
			}
		}
		
		// Example: filtered [3,5,9] with a press on non-pioneer 5 gives index 1. Piece 9 loses its
		// open checker and its entry, and piece 5's link to 9 is reopened, leaving [3,5] for that
		// colour.
		GameStageController.Instance.solution.RemoveAll (x => x == "deleted");
		GameStageController.Instance.colorsolution.RemoveAll (x => x == "deleted");
		
		// Dragging resumes from the cut point: its piece becomes CurrentPiece, and that piece's
		// last checker of the colour becomes CurrentChecker.
		GameObjectHelper.Instance.CurrentPiece = GameObject.Find(filtered[index]).transform;
		GameObjectHelper.Instance.CurrentChecker = GameObject.Find (filtered[index]).GetComponent<GamePieceController>().checker.FindLast(x => x.GetComponent<CheckerStatus>().color == GameStageController.Instance.currentcolor);
	}
	/// <summary>
	/// Returns the piece of the second-newest entry of the given colour, or null if the colour has
	/// fewer than two entries. For colours [red, green, red], red gives the piece at index 0. The
	/// first match scanned from the end is skipped because it is the newest.
	/// </summary>
	public GamePieceController prevPiece (string color)
	{
		GamePieceController bb = null;
		bool c = false;
		for (int x = GameStageController.Instance.solution.Count-1;x>=0;x--)
		{
			if (GameStageController.Instance.colorsolution[x]==color)
			{
				if (c)
				{
					bb=GameStageController.Instance.CachedGamePiece[Convert.ToInt32(GameStageController.Instance.solution[x])-1];
					break;
				}
				c=true;
			}
		}
		return bb;
	}
	/// <summary>
	/// UICamera drag event, called repeatedly while the finger moves. It aims and stretches the
	/// open checker at the touch and looks along it for obstacles. All the early returns below
	/// leave the checker untouched.
	/// </summary>
	void OnDrag(Vector2 delta){
		if (GameObjectHelper.Instance.gameState != GameState.IN_GAME) return;
		if(!GameStageController.Instance.touchValid) return;
		
		if (GameStageController.Instance.UsedColorHint.Contains(GameStageController.Instance.currentcolor)) return;
				
		if (GameObjectHelper.Instance.isPause || GameObjectHelper.Instance.gameState == GameState.POWERUP) return;
		
		if (GameObjectHelper.Instance.CurrentPiece != null) {
			if (GameObjectHelper.Instance.CurrentPiece.GetComponent<GamePieceController>().targetcolor == "rainbow" && GameObjectHelper.Instance.CurrentPiece.GetComponent<GamePieceController>().current == 0) {
				return;
			}
			if (!GameStageController.Instance.pioneer.Contains(gameObject.name) && GameObjectHelper.Instance.CurrentPiece.GetComponent<GamePieceController>().current == 0) return;
		}
		else {
			return;
		}
		
		// Dragging stops once exactly two pioneer pieces of the active colour have reached order
		// 10.
		if (GameStageController.Instance.piecearray.Where(v=>GameStageController.Instance.pioneer.Contains(v.name)).Count(v=>v.order==10 && v.targetcolor==GameStageController.Instance.currentcolor)==2) return;
		
		if (GameObjectHelper.Instance.CurrentChecker == null) return;
		
		// Offsets from the current piece to the touch, in world units × 100, truncated. A touch
		// 1.234 units to the right gives dif_x 123.
		int dif_x = (int)((GameObjectHelper.Instance.cam.ScreenToWorldPoint(UICamera.lastTouchPosition).x - GameObjectHelper.Instance.CurrentPiece.position.x) * 100);
		int dif_y = (int)((GameObjectHelper.Instance.cam.ScreenToWorldPoint(UICamera.lastTouchPosition).y - GameObjectHelper.Instance.CurrentPiece.position.y)  * 100);
		float angle = Mathf.Atan2(dif_y, dif_x) * Mathf.Rad2Deg;
		
		// Snaps the angle to the nearest multiple of 45°. For 30°: (30 − 22.5) / 45 ≈ 0.17,
		// rounded up to 1, gives 45°. For 20°: the result rounds up to 0, giving 0°.
		float roundedAngle = 45 * Mathf.CeilToInt((angle - 45.0f / 2) / 45);
		if (Mathf.Abs (roundedAngle - angle) < 45) {
			GameObjectHelper.Instance.CurrentChecker.transform.rotation = Quaternion.Euler (0, 0, roundedAngle);
		}
		
		// The collider is mag − 100 long and centred at mag/2. For mag 300 that is 200 long and
		// centred at 150, so it spans 50 to 250 along the checker.
		int mag = (int)Mathf.Sqrt(Mathf.Pow(dif_x,2) + Mathf.Pow(dif_y,2));
		
		GameObjectHelper.Instance.CurrentChecker.GetComponent<BoxCollider>().size = new Vector3 (mag - 100, GameObjectHelper.Instance.CurrentChecker.GetComponent<UISprite>().height, 10);
		GameObjectHelper.Instance.CurrentChecker.GetComponent<BoxCollider>().center = new Vector3 (mag/2, 0, 0);  

		GameObjectHelper.Instance.CurrentChecker.GetComponent<BoxCollider>().enabled = true;
		
		Vector3 direction = new Vector3 (Mathf.Cos(GameObjectHelper.Instance.CurrentChecker.rotation.eulerAngles.z * Mathf.Deg2Rad), 
		                                 Mathf.Sin(GameObjectHelper.Instance.CurrentChecker.rotation.eulerAngles.z * Mathf.Deg2Rad), 
		                                 GameObjectHelper.Instance.CurrentChecker.position.z);
		// Casts along the checker's facing for 3.5 × Mult, against pieces and checkers only, and
		// drops the hit on the checker itself. The remaining hits are also published in rayhit.
		RaycastHit[] data = Physics.RaycastAll(GameObjectHelper.Instance.CurrentChecker.position, direction, 3.5f * GameObjectHelper.Instance.Mult, 1<<LayerMask.NameToLayer("Piece") | 1<<LayerMask.NameToLayer("Checker"));
		data = System.Linq.Enumerable.Where(data, xxx => GameObjectHelper.Instance.CurrentChecker != xxx.collider.transform).ToArray();
		GameObjectHelper.Instance.rayhit = new GameObject[data.Length];
		for(int y = 0; y < data.Length; y++){ 
			GameObjectHelper.Instance.rayhit[y] = data[y].collider.gameObject;
		}
		
		// With nothing ahead, the link is hidden and any obstacle outline stops looping.
		if (data.Length == 0) {
			GameObjectHelper.Instance.CurrentChecker.GetComponent<UISprite>().width = 0;
			if (GameObjectHelper.Instance.OutlineObstacle != null) {
				GameObjectHelper.Instance.OutlineObstacle.GetComponent<OutlineController>().loop = false;
			}
		}
		else if (data.Count (o => o.collider.gameObject.layer == LayerMask.NameToLayer ("Checker")) > 0) {
			// The first checker among the hits is taken as the obstacle.
			var query = data.First(o => o.collider.gameObject.layer == LayerMask.NameToLayer ("Checker"));
			
			float rotation = Mathf.Abs ((query.collider.GetComponent<UISprite> ().transform.rotation.eulerAngles.z<0)?query.collider.GetComponent<UISprite> ().transform.rotation.eulerAngles.z:query.collider.GetComponent<UISprite> ().transform.rotation.eulerAngles.z); 
			float rotation2 = (GameObjectHelper.Instance.CurrentChecker.transform.rotation.eulerAngles.z<0)?GameObjectHelper.Instance.CurrentChecker.transform.rotation.eulerAngles.z:GameObjectHelper.Instance.CurrentChecker.transform.rotation.eulerAngles.z;
			
			// Another checker on the same line (parallel, or opposite within 1 degree) is treated
			// as overlap rather than a crossing. The link is hidden, and a warning shows only past
			// distance 2, and only if that checker does not belong to the previous piece of this
			// colour (a colour with one entry has none).
			if (Mathf.Abs (Mathf.Abs (rotation2 - rotation) - 180) < 1 || Mathf.Abs (rotation2 - rotation) < 1) {
				GameObjectHelper.Instance.CurrentChecker.GetComponent<UISprite>().width = 0;
				if (Vector3.Distance (GameObjectHelper.Instance.CurrentChecker.position, GameObjectHelper.Instance.cam.ScreenToWorldPoint(UICamera.lastTouchPosition)) > 2 && (prevPiece(GameObjectHelper.Instance.CurrentChecker.GetComponent<CheckerStatus>().color) == null || !prevPiece(GameObjectHelper.Instance.CurrentChecker.GetComponent<CheckerStatus>().color).checker.Contains(query.collider.transform))) {
					if (GameObjectHelper.Instance.OutlineObstacle == null) {
						GameObjectHelper.Instance.OutlineObstacle = SelvilinPoolManager.Spawn (GameObjectHelper.Instance.OutlineTemplate3.gameObject, Vector3.zero, Quaternion.identity);
						
						if (GameObjectHelper.Instance.gameMode == GameMode.Classic) GameObjectHelper.Instance.OutlineObstacle.transform.parent = GameObjectHelper.Instance.SubPiecePanel;
		                else {
			                if (ArcadeGenerator.Instance.total % 2 == 0) GameObjectHelper.Instance.OutlineObstacle.transform.parent = GameObjectHelper.Instance.SubPiecePanel2;
			                else GameObjectHelper.Instance.OutlineObstacle.transform.parent = GameObjectHelper.Instance.SubPiecePanel;
		                }
						
						GameObjectHelper.Instance.OutlineObstacle.transform.localPosition = RotatePointAroundPivot(new Vector3 (query.collider.transform.localPosition.x + ((Mathf.Round(query.collider.transform.localRotation.eulerAngles.z) / 45) % 2 == 0?165:233), query.collider.transform.localPosition.y, query.collider.transform.localPosition.z), query.collider.transform.localPosition, query.collider.transform.localRotation.eulerAngles);
						GameObjectHelper.Instance.OutlineObstacle.GetComponent<OutlineController>().activate(true);
						GameObjectHelper.Instance.OutlineObstacle.GetComponent<OutlineController>().loop = true;
					}
				}
				else if (GameObjectHelper.Instance.OutlineObstacle != null) {
					GameObjectHelper.Instance.OutlineObstacle.GetComponent<OutlineController>().loop = false;
				}
			} else {
				// A crossing checker is treated as an obstacle once the touch is more than 2.12
				// units away. An obstacle outline is spawned only if none exists yet, and the
				// first spawn also unlocks achievement 2 and saves game data when the achievement
				// state is dirty.
				if (Vector3.Distance (GameObjectHelper.Instance.CurrentChecker.transform.position, GameObjectHelper.Instance.cam.ScreenToWorldPoint(UICamera.lastTouchPosition)) > 2.12f) {
					if (GameObjectHelper.Instance.OutlineObstacle == null) {
						GameObjectHelper.Instance.OutlineObstacle = SelvilinPoolManager.Spawn (GameObjectHelper.Instance.OutlineTemplate3.gameObject, Vector3.zero, Quaternion.identity);
						
						if (GameObjectHelper.Instance.gameMode == GameMode.Classic) GameObjectHelper.Instance.OutlineObstacle.transform.parent = GameObjectHelper.Instance.SubPiecePanel;
		                else {
			                if (ArcadeGenerator.Instance.total % 2 == 0) GameObjectHelper.Instance.OutlineObstacle.transform.parent = GameObjectHelper.Instance.SubPiecePanel2;
			                else GameObjectHelper.Instance.OutlineObstacle.transform.parent = GameObjectHelper.Instance.SubPiecePanel;
		                }
						// The outline sits along the hit checker, 165 units out for a straight
						// link or 233 for a diagonal one. The point is rotated about the checker
						// by its rotation; for a checker at 90°, the point ends up 165 units above
						// it.
						GameObjectHelper.Instance.OutlineObstacle.transform.localPosition = RotatePointAroundPivot(new Vector3 (query.collider.transform.localPosition.x + ((Mathf.Round(query.collider.transform.localRotation.eulerAngles.z) / 45) % 2 == 0?165:233), query.collider.transform.localPosition.y, query.collider.transform.localPosition.z), query.collider.transform.localPosition, query.collider.transform.localRotation.eulerAngles);
						GameObjectHelper.Instance.OutlineObstacle.GetComponent<OutlineController>().activate(true);
						GameObjectHelper.Instance.OutlineObstacle.GetComponent<OutlineController>().loop = true;
						
						Achievement.Unlock(2);
						if (Achievement.isDirty) GameData.Instance.Save();
					}
				}
				else if (GameObjectHelper.Instance.OutlineObstacle != null) {
					GameObjectHelper.Instance.OutlineObstacle.GetComponent<OutlineController>().loop = false;
				}
				
				// The link is capped at half the spacing, so it stops short of the crossing: 165
				// straight or about 233 diagonal when dist is 330. The crossed checker is tinted
				// red.
				GameObjectHelper.Instance.CurrentChecker.GetComponent<UISprite>().width = (int)Mathf.Min (mag/GameObjectHelper.Instance.Mult, dist/2f * ((Mathf.Round(GameObjectHelper.Instance.CurrentChecker.transform.rotation.eulerAngles.z) / 45) % 2 == 0?1:Mathf.Sqrt(2)));
				query.collider.transform.GetComponent<UISprite>().color = Color.red;
			}
		}
		else {
			if (GameObjectHelper.Instance.OutlineObstacle != null) {
				GameObjectHelper.Instance.OutlineObstacle.GetComponent<OutlineController>().loop = false;
			}
			GameObjectHelper.Instance.CurrentChecker.GetComponent<UISprite>().width = (int)Mathf.Min (mag/GameObjectHelper.Instance.Mult, dist * ((Mathf.Round(GameObjectHelper.Instance.CurrentChecker.transform.rotation.eulerAngles.z) / 45) % 2 == 0?1:Mathf.Sqrt(2)) - 115);
		}
	}
	
	/// <summary>
	/// Rotates point about pivot by the Euler angles. For example, point (1,0,0) around the origin
	/// at (0,0,90) becomes (0,1,0).
	/// </summary>
	public Vector3 RotatePointAroundPivot(Vector3 point, Vector3 pivot, Vector3 angles) {
		Vector3 dir = point - pivot;
		dir = Quaternion.Euler(angles) * dir;
		point = dir + pivot;
		return point;
	}
	/// <summary>
	/// UICamera event, called on this piece when a drag passes over it; draggedObject is the object
	/// the press began on. It either extends the path onto this piece, steps the path back to this
	/// piece, or shows a warning outline when the colour does not fit.
	/// </summary>
	void OnDragOver(GameObject draggedObject){
		if (GameObjectHelper.Instance.gameState != GameState.IN_GAME) return;
		if(!GameStageController.Instance.touchValid) return;

		if (draggedObject.name == "ColorSolution" || draggedObject.name == "Trackback") return;
		if (GameStageController.Instance.UsedColorHint.Contains(GameStageController.Instance.currentcolor)) return;
		if (GameObjectHelper.Instance.isPause || GameObjectHelper.Instance.gameState == GameState.POWERUP) return;
		if (GameObjectHelper.Instance.CurrentPiece == null) return;
		if (GameObjectHelper.Instance.CurrentChecker == null) return;
		
		// The reach from the current piece: with dist 330 that is about 466.7, which covers both
		// straight and diagonal neighbours. The distance is rounded down before the comparison.
		float maxDist = dist * Mathf.Sqrt (2);
		
		if (GameObjectHelper.Instance.CurrentPiece != transform && Mathf.FloorToInt(Vector3.Distance (transform.localPosition, GameObjectHelper.Instance.CurrentPiece.localPosition)) <= maxDist) {
			
			// draggedObject must carry a GamePieceController, and its press must have set
			// dragQualify.
			if (!draggedObject.GetComponent<GamePieceController>().dragQualify) return;
					
			// Here the checker is aimed exactly at this piece, without the 45° snapping that
			// OnDrag uses.
			int dif_x = (int)((this.transform.position.x - GameObjectHelper.Instance.CurrentPiece.position.x) * 100);
			int dif_y = (int)((this.transform.position.y - GameObjectHelper.Instance.CurrentPiece.position.y) * 100);
			
			float angle = Mathf.Atan2(dif_y, dif_x) * Mathf.Rad2Deg;
			GameObjectHelper.Instance.CurrentChecker.transform.rotation = Quaternion.Euler(0, 0, angle);
			
			Vector3 direction = new Vector3 (Mathf.Cos(GameObjectHelper.Instance.CurrentChecker.rotation.eulerAngles.z * Mathf.Deg2Rad), 
			                                 Mathf.Sin(GameObjectHelper.Instance.CurrentChecker.rotation.eulerAngles.z * Mathf.Deg2Rad), 
			                                 GameObjectHelper.Instance.CurrentChecker.position.z);
			// Any other checker within 2.4 × Mult along the line from the current piece counts as
			// a block and prevents the extension below.
			RaycastHit[] data = Physics.RaycastAll(GameObjectHelper.Instance.CurrentPiece.position, direction, 2.4f * GameObjectHelper.Instance.Mult, 1<<LayerMask.NameToLayer("Checker"));
			data = System.Linq.Enumerable.Where(data, x => x.collider.transform != GameObjectHelper.Instance.CurrentChecker).ToArray();
			
			GameObjectHelper.Instance.rayhit = new GameObject[data.Length];
			
			// Extension needs this piece's current and order to be below max, the line to be
			// clear, and a colour match (rainbow accepts any colour). It also stops once exactly
			// two pioneers of the colour are at order 10.
			if (current < max && order < max && data.Length < 1) {
				if (targetcolor == "rainbow" || GameStageController.Instance.currentcolor == targetcolor) {
					if (GameStageController.Instance.piecearray.Where(x=>GameStageController.Instance.pioneer.Contains(x.name)).Count(x=>x.order==10 && x.targetcolor == GameStageController.Instance.currentcolor)==2) return;
					
					// Fixes the link at full spacing: 330 straight or 466 diagonal when dist is
					// 330. The collider is 200 shorter and centred at half the width, so 330 gives
					// a collider spanning 100 to 230.
					GameObjectHelper.Instance.CurrentChecker.GetComponent<UISprite>().width = (int)(dist * ((int)(Mathf.Round(GameObjectHelper.Instance.CurrentChecker.transform.rotation.eulerAngles.z) / 45) % 2 == 0?1:Mathf.Sqrt(2)));
					
					GameObjectHelper.Instance.CurrentChecker.GetComponent<BoxCollider>().size = new Vector3 (GameObjectHelper.Instance.CurrentChecker.GetComponent<UISprite>().width - 200, GameObjectHelper.Instance.CurrentChecker.GetComponent<UISprite>().height, 10);
					GameObjectHelper.Instance.CurrentChecker.GetComponent<BoxCollider>().center = new Vector3 (GameObjectHelper.Instance.CurrentChecker.GetComponent<UISprite>().width/2, 0, 0);  
					GameObjectHelper.Instance.CurrentChecker.GetComponent<BoxCollider>().enabled = true;
					
					// Closing the checker onto this piece turns it into a finished link.
					GameObjectHelper.Instance.CurrentChecker.GetComponent<CheckerStatus>().to = transform;
					
					// A new open checker is then taken from this piece, reused if one exists,
					// otherwise spawned, for the next leg. Its width stays 0 until the next OnDrag
					// sizes it.
					if (checker.FindLast(x => x.GetComponent<CheckerStatus>().to == null && x.GetComponent<CheckerStatus>().color == GameStageController.Instance.currentcolor) == null) {
						GameObject checkerObj = SelvilinPoolManager.Spawn (GameStageController.Instance.Checker, Vector3.zero, Quaternion.identity);
						
						if (GameObjectHelper.Instance.gameMode == GameMode.Classic) checkerObj.transform.parent = GameObjectHelper.Instance.SubCheckerPanel;
                        else {
                            if (ArcadeGenerator.Instance.total % 2 == 0) checkerObj.transform.parent = GameObjectHelper.Instance.SubCheckerPanel2;
                            else checkerObj.transform.parent = GameObjectHelper.Instance.SubCheckerPanel;
                        }
						
						checkerObj.transform.localScale = new Vector3 (1, 1, 1);
						checkerObj.transform.position = this.transform.position;
						checkerObj.name = "checker" + transform.name;
						checkerObj.GetComponent<CheckerStatus>().color = GameStageController.Instance.currentcolor;
						checkerObj.GetComponent<CheckerStatus>().from = transform;
						GameObjectHelper.Instance.CurrentChecker = checkerObj.transform;
						checker.Add(checkerObj.transform);
					} else {
						GameObjectHelper.Instance.CurrentChecker = checker.FindLast(x => x.GetComponent<CheckerStatus>().to == null && x.GetComponent<CheckerStatus>().color == GameStageController.Instance.currentcolor);
						GameObjectHelper.Instance.CurrentChecker.GetComponent<CheckerStatus>().color = GameStageController.Instance.currentcolor;
					}
					GameObjectHelper.Instance.CurrentChecker.GetComponent<UISprite>().width = 0;
					// This piece becomes the path's end. The move is counted, the name and colour
					// are appended as a pair, and the win check runs. The return skips the
					// UpdateMovesText call at the end, because it has already been called here.
					GameObjectHelper.Instance.CurrentPiece=transform;
					GameStageController.Instance.currentStageMoves++;
					order++;
					SpawnOutline();
					GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.GetSound());
					currentcolor.Add (GameStageController.Instance.currentcolor);
					current++;
					GameStageController.Instance.solution.Add(this.gameObject.name);
					GameStageController.Instance.colorsolution.Add(GameStageController.Instance.currentcolor);
					GameStageController.Instance.WinLoseCondition();
					GameObjectHelper.Instance.UpdateMovesText();
					return;
				}
			}
			// When the path was not extended and the colour fits (a rainbow piece must already
			// carry it), the code checks whether the drag went back one step. curp is the newest
			// entry of the colour, index is its position, and nextp is the entry before it.
			if ((targetcolor == "rainbow") ? currentcolor.Contains(GameStageController.Instance.currentcolor) : GameStageController.Instance.currentcolor == targetcolor) {
				int index = 0;
				List<string> filtered = new List<string>();
				bool first = false;
				string curp = string.Empty, nextp = string.Empty;
				for (int x = GameStageController.Instance.solution.Count-1; x>=0;x--) {
					if (GameStageController.Instance.colorsolution[x] == GameStageController.Instance.currentcolor) {
						if (!first){
							curp = GameStageController.Instance.solution[x];
							index = x;
							first = true;
						}else {
							nextp = GameStageController.Instance.solution[x];
							break;
						}
					}
				}
				
				// Dragging back onto the previous piece undoes the newest step. For example, green
				// entries [3,5,9] with a drag back over 5 give curp 9, nextp 5 and index 2. Piece
				// 9 loses a step, and its open checker is hidden but stays in its list, where
				// later reuse lookups find it.
				if (nextp == gameObject.name) {
					GameObjectHelper.Instance.CurrentPiece.GetComponent<GamePieceController>().order--;
					GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.GetSound());
					
					GameObjectHelper.Instance.CurrentPiece.GetComponent<GamePieceController>().currentcolor.Remove(GameStageController.Instance.currentcolor);
					GameObjectHelper.Instance.CurrentPiece.GetComponent<GamePieceController>().current--;
					
					GameObjectHelper.Instance.CurrentChecker.GetComponent<UISprite>().width = 0;
					GameObjectHelper.Instance.CurrentChecker.GetComponent<BoxCollider>().size = new Vector3 (0, 0, 0);
					GameObjectHelper.Instance.CurrentChecker.GetComponent<BoxCollider>().center = new Vector3 (0, 0, 0);  
					GameObjectHelper.Instance.CurrentChecker.GetComponent<BoxCollider>().enabled = false;
					
					List<Transform> rch = checker.Where (xx => xx.GetComponent<CheckerStatus> ().to != null).ToList ();
					// This piece's closed link to curp is hidden and reopened with to = null, and
					// it becomes the checker the drag continues with.
					GameObjectHelper.Instance.CurrentChecker = rch.FindLast (xx => xx.GetComponent<CheckerStatus>().to.name == curp && xx.GetComponent<CheckerStatus>().color == GameStageController.Instance.currentcolor);
					GameObjectHelper.Instance.CurrentChecker.GetComponent<UISprite>().width = 0;
					GameObjectHelper.Instance.CurrentChecker.GetComponent<BoxCollider>().size = new Vector3 (0, 0, 0);
					GameObjectHelper.Instance.CurrentChecker.GetComponent<BoxCollider>().center = new Vector3 (0, 0, 0);  
					GameObjectHelper.Instance.CurrentChecker.GetComponent<BoxCollider>().enabled = false;
					GameObjectHelper.Instance.CurrentChecker.GetComponent<CheckerStatus>().to = null;
					
					// Both lists lose the same index, so the pairs stay aligned.
					GameStageController.Instance.colorsolution.RemoveAt(index);
					GameStageController.Instance.solution.RemoveAt(index);
					GameObjectHelper.Instance.CurrentPiece = transform;
				}
				
				GameStageController.Instance.ColorCheck();
				
			}
			else {
				// When the colour does not fit, a warning outline loops on this piece unless an
				// obstacle outline is already showing. The outline is spawned once and then
				// reused.
				if (GameObjectHelper.Instance.OutlineObstacle != null) {
					return;
				}
				if (Outline == null) {
					Outline = SelvilinPoolManager.Spawn (GameObjectHelper.Instance.OutlineTemplate.gameObject, Vector3.zero, Quaternion.identity);
					
					if (GameObjectHelper.Instance.gameMode == GameMode.Classic) Outline.transform.parent = GameObjectHelper.Instance.SubPiecePanel;
                    else {
                        if (ArcadeGenerator.Instance.total % 2 == 0) Outline.transform.parent = GameObjectHelper.Instance.SubPiecePanel2;
                        else Outline.transform.parent = GameObjectHelper.Instance.SubPiecePanel;
                    }
					
					Outline.transform.localScale = new Vector3 (1, 1, 1);
					Outline.transform.position = transform.position;
					Outline.GetComponent<OutlineController>().activate(true);
				}
				
				if (targetcolor == "green") Outline.GetComponent<UISprite>().spriteName = "Shape-1-outerline";
				else if (targetcolor == "orange") Outline.GetComponent<UISprite>().spriteName = "Shape-2-outerline";
				else if (targetcolor == "red") Outline.GetComponent<UISprite>().spriteName = "Shape-3-outerline";
				else if (targetcolor == "rainbow") Outline.GetComponent<UISprite>().spriteName = "con-outerline";
				
				// Setting the owner and the loop flag keeps the outline pulsing until OnDragOut or
				// Reset clears the flag.
				Outline.GetComponent<OutlineController>().owner = this;
				Outline.GetComponent<OutlineController>().loop = true;
			}
		}
		GameObjectHelper.Instance.UpdateMovesText();
	}
	/// <summary>
	/// The warning loop stops when the drag leaves this piece. The outline object itself stays in
	/// Outline for reuse.
	/// </summary>
	void OnDragOut() {
		if (Outline != null) Outline.GetComponent<OutlineController>().loop = false;
	}
}
