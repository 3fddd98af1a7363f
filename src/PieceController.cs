/*
 * Lets the player draw a path between board pieces. Pressing a piece starts the path or cuts it
 * back, dragging stretches a segment sprite (a checker) from the current piece toward the touch,
 * and dragging over a neighbour in reach adds a step to it. GameObjectHelper holds the current
 * piece and its live checker. StageControllerUpgrade holds the path as paired lists of piece names
 * (solution) and colors (colorsolution), plus the active color index. On release, a step that
 * never left its start is dropped, and the end pieces of each color run are marked again for
 * Update to draw.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public class PieceController : MonoBehaviour {

	/// <summary>
	/// order picks the sprite in Update; it drops by one each time this piece joins the path and
	/// rises by one when that step is undone. current counts this piece's steps, so checker[current
	/// - 1] is the segment leaving its latest visit.
	/// </summary>
	public int order, current;
	/// <summary>
	/// from is set to this piece when it joins the path, and to is set on the previous piece to the
	/// next one; both are cleared when a later step is rolled back.
	/// </summary>
	public Transform from, to;
	public List<Transform> checker;
	[HideInInspector]
	public UISprite sprite;
    /// <summary>
    /// Set to current + 1 on press. If current still equals it on release, the press added a step
    /// that no drag carried further.
    /// </summary>
    int ct;
    /// <summary>
    /// Length of a straight step in checker-width units. A diagonal step is dist times the square
    /// root of two, about 466 for 330.
    /// </summary>
    public int dist = 330;
    public int max = 1;
    /// <summary>
    /// Stack of the colors this piece joined the path with; only the last entry is drawn and
    /// recorded.
    /// </summary>
    public List<string> currentcolor;
    /// <summary>
    /// Set on the first and last piece of each color run on release. When order is 9 it picks the
    /// filled shape instead of the empty one.
    /// </summary>
    public bool isPioneer;
	void Start () {
		sprite = GetComponent<UISprite>();
	}
	
	/// <summary>
	/// Orders 6 to 10 set a sprite and clear the child label; other values leave both as they are.
	/// At order 9 the last entry of currentcolor is read, so that list needs an entry, and a color
	/// other than the three listed keeps the old sprite.
	/// </summary>
	void Update () {
		if(order == 6){
			sprite.spriteName ="con4-empty";
			gameObject.GetComponentInChildren<UILabel>().text = string.Empty;
		}else if(order == 7){
            sprite.spriteName = "con3-empty";
			gameObject.GetComponentInChildren<UILabel>().text = string.Empty;
		}else if(order == 8){
            sprite.spriteName = "con2-empty";
			gameObject.GetComponentInChildren<UILabel>().text = string.Empty;
		}else if(order == 9){
            if (currentcolor[currentcolor.Count-1] == "green")
            {
                sprite.spriteName = isPioneer ? "Shape-1" : "Shape-1-empty";
            }
            else if (currentcolor[currentcolor.Count - 1] == "orange")
            {
                sprite.spriteName = isPioneer ? "Shape-2" : "Shape-2-empty";
            }
            else if (currentcolor[currentcolor.Count - 1] == "red")
            {
                sprite.spriteName = isPioneer ? "Shape-3" : "Shape-3-empty";
            }
			gameObject.GetComponentInChildren<UILabel>().text = string.Empty;
		}else if(order == 10){
            sprite.spriteName =  "icon-lock";
			gameObject.GetComponentInChildren<UILabel>().text = string.Empty;
		}
	}


	void OnPress(bool pressed){
		

		if(pressed){
            ct = current + 1;
            // A piece with no color yet takes the next entry of colorList. A piece that has one
            // makes it the active color again, so new steps continue that color's run.
            if (currentcolor.Count == 0)
            {
                StageControllerUpgrade.Instance.colorindex++;
                currentcolor.Add(StageControllerUpgrade.Instance.colorList[StageControllerUpgrade.Instance.colorindex]);
            }
            else
            {
                StageControllerUpgrade.Instance.colorindex = StageControllerUpgrade.Instance.colorList.IndexOf(currentcolor[currentcolor.Count - 1]);
            }
		}
			if(pressed && current == 0){
				// LastOrDefault gives null on an empty list, so the first press builds this
				// piece's first checker and later presses reuse checker[0].
				if (checker.LastOrDefault() == null) {
					//Initiate first checker
					GameObject checkerobj = Instantiate (Resources.Load ("Prefabs/Checker"), Vector3.zero, Quaternion.identity) as GameObject;
					checkerobj.transform.parent = GameObjectHelper.Instance.CheckerPanel;
					checkerobj.transform.localScale = new Vector3 (1, 1, 1);

					checkerobj.transform.position = transform.position;
					checker.Add (checkerobj.transform);
					GameObjectHelper.Instance.CurrentChecker = checkerobj.transform;
				} else {
					GameObjectHelper.Instance.CurrentChecker = checker [0];
				}
				GameObjectHelper.Instance.CurrentPiece = this.transform;
				
				order--;
				from = this.transform;
				current++;
                StageControllerUpgrade.Instance.solution.Add(this.gameObject.name);
                StageControllerUpgrade.Instance.colorsolution.Add(currentcolor[currentcolor.Count - 1]);
			}else if(pressed && current > 0){
                // Example: with solution A, B, C, D and a press on B, last is 1. C and D each lose
                // a step, a color and their segment, while B keeps its step but has its outgoing
                // segment hidden. Pieces are looked up by name, so names must be unique in the
                // scene.
                int last = StageControllerUpgrade.Instance.solution.LastIndexOf(this.gameObject.name);

                for (int i = last; i <= StageControllerUpgrade.Instance.solution.Count - 1; i++)
                {
                    if (i > last)
                    {
                        GameObject.Find(StageControllerUpgrade.Instance.solution[i]).GetComponent<PieceController>().checker[GameObject.Find(StageControllerUpgrade.Instance.solution[i]).GetComponent<PieceController>().current - 1].GetComponent<UISprite>().width = 0;
                        GameObject.Find(StageControllerUpgrade.Instance.solution[i]).GetComponent<PieceController>().checker[GameObject.Find(StageControllerUpgrade.Instance.solution[i]).GetComponent<PieceController>().current - 1].GetComponent<BoxCollider>().size = new Vector3(0, 0, 0);
                        GameObject.Find(StageControllerUpgrade.Instance.solution[i]).GetComponent<PieceController>().checker[GameObject.Find(StageControllerUpgrade.Instance.solution[i]).GetComponent<PieceController>().current - 1].GetComponent<BoxCollider>().center = new Vector3(0, 0, 0);
                        GameObject.Find(StageControllerUpgrade.Instance.solution[i]).GetComponent<PieceController>().current--;
                        GameObject.Find(StageControllerUpgrade.Instance.solution[i]).GetComponent<PieceController>().order++;
                        GameObject.Find(StageControllerUpgrade.Instance.solution[i]).GetComponent<PieceController>().from = null;
                        GameObject.Find(StageControllerUpgrade.Instance.solution[i]).GetComponent<PieceController>().to = null;
                        GameObject.Find(StageControllerUpgrade.Instance.solution[i]).GetComponent<PieceController>().currentcolor.RemoveAt(GameObject.Find(StageControllerUpgrade.Instance.solution[i]).GetComponent<PieceController>().currentcolor.Count - 1);
                    }
                    else if (i == last)
                    {
                        GameObject.Find(StageControllerUpgrade.Instance.solution[i]).GetComponent<PieceController>().checker[GameObject.Find(StageControllerUpgrade.Instance.solution[i]).GetComponent<PieceController>().current - 1].GetComponent<UISprite>().width = 0;
                        GameObject.Find(StageControllerUpgrade.Instance.solution[i]).GetComponent<PieceController>().to = null;
                    }
                }
                StageControllerUpgrade.Instance.solution.RemoveRange(last + 1, StageControllerUpgrade.Instance.solution.Count - last - 1);
                StageControllerUpgrade.Instance.colorsolution.RemoveRange(last + 1, StageControllerUpgrade.Instance.colorsolution.Count - last - 1);
                GameObjectHelper.Instance.CurrentPiece = GameObject.Find(StageControllerUpgrade.Instance.solution[last]).transform;
                GameObjectHelper.Instance.CurrentChecker = GameObjectHelper.Instance.CurrentPiece.GetComponent<PieceController>().checker[GameObjectHelper.Instance.CurrentPiece.GetComponent<PieceController>().current - 1];

			}else if(!pressed){
			// Release hides the segment still following the finger. Segments from completed steps
			// stay, because CurrentChecker had already moved on to a new one.
			GameObjectHelper.Instance.CurrentChecker.GetComponent<UISprite>().width = 0;
			GameObjectHelper.Instance.CurrentChecker.GetComponent<BoxCollider>().size = new Vector3(0,0,0);
			GameObjectHelper.Instance.CurrentChecker.GetComponent<BoxCollider>().center = new Vector3(0,0,0);
			GameObjectHelper.Instance.CurrentChecker.GetComponent<CheckerController>().collide = false;
                    // The last step is undone when its color appears only once in colorsolution,
                    // or when the press on this piece added a step that no drag carried further.
                    // Undoing steps colorindex back, and an emptied path also takes the piece's
                    // color away.
                    if (StageControllerUpgrade.Instance.colorsolution.Where(x => x == GameObjectHelper.Instance.CurrentPiece.GetComponent<PieceController>().currentcolor[GameObjectHelper.Instance.CurrentPiece.GetComponent<PieceController>().currentcolor.Count - 1]).Count() == 1 || (transform == GameObjectHelper.Instance.CurrentPiece && current == ct))
                    {
                        GameObjectHelper.Instance.CurrentPiece.GetComponent<PieceController>().current--;
                        GameObjectHelper.Instance.CurrentPiece.GetComponent<PieceController>().order++;

                        StageControllerUpgrade.Instance.solution.RemoveAt(StageControllerUpgrade.Instance.solution.Count - 1);
                        StageControllerUpgrade.Instance.colorsolution.RemoveAt(StageControllerUpgrade.Instance.colorsolution.Count - 1);
                        StageControllerUpgrade.Instance.colorindex--;
                        if (StageControllerUpgrade.Instance.solution.Count == 0)
                        {
                            GameObjectHelper.Instance.CurrentPiece.GetComponent<PieceController>().currentcolor.RemoveAt(GameObjectHelper.Instance.CurrentPiece.GetComponent<PieceController>().currentcolor.Count - 1);
                        }
                    }
                    // Example: names A to E with colors green, green, green, orange, orange. B, C
                    // and D are cleared, then A and C are marked for green and D and E for orange,
                    // so only B stays unmarked.
                    string[] arr = StageControllerUpgrade.Instance.colorsolution.Distinct().ToArray();
                    // Clears the flag on the inner entries of the path; the first and last are
                    // marked again below.
                    for (int i = 1; i < StageControllerUpgrade.Instance.colorsolution.Count - 1; i++)
                    {
                        GameObject.Find(StageControllerUpgrade.Instance.solution[i]).GetComponent<PieceController>().isPioneer = false;
                    }
                    for (int i = 0; i < arr.Length; i++)
                    {
                        string f = StageControllerUpgrade.Instance.solution[StageControllerUpgrade.Instance.colorsolution.IndexOf(arr[i])];
                        string l = StageControllerUpgrade.Instance.solution[StageControllerUpgrade.Instance.colorsolution.LastIndexOf(arr[i])];
                        GameObject.Find(f).GetComponent<PieceController>().isPioneer = true;
                        GameObject.Find(l).GetComponent<PieceController>().isPioneer = true;
                    }
			}
	}

	void OnDrag(Vector2 delta){
	
	
		
		int xdist = (int) ((Camera.main.ScreenToWorldPoint(UICamera.lastTouchPosition).x - GameObjectHelper.Instance.CurrentPiece.position.x) * 100);

		int ydist = (int) ((Camera.main.ScreenToWorldPoint(UICamera.lastTouchPosition).y - GameObjectHelper.Instance.CurrentPiece.position.y) * 100);

		float angle = Mathf.Atan2(ydist, xdist) * Mathf.Rad2Deg;
		// Rounds to the nearest multiple of 45 degrees. An angle of 30 gives ceil(7.5 / 45) = 1,
		// so 45, and an angle of 20 gives ceil(-2.5 / 45) = 0, so 0.
		float snap = 45 * Mathf.CeilToInt((angle - 22.5f) / 45);
		
		if (Mathf.Abs(snap - angle) < 45)
		{
			GameObjectHelper.Instance.CurrentChecker.transform.rotation = Quaternion.Euler(0, 0, snap);
		}
		int d = (int)(Mathf.Sqrt(Mathf.Pow(xdist, 2) + Mathf.Pow(ydist, 2)));

		GameObjectHelper.Instance.CurrentChecker.GetComponent<BoxCollider>().size = new Vector3(d - 100, GameObjectHelper.Instance.CurrentChecker.GetComponent<UISprite>().height, 10);
		GameObjectHelper.Instance.CurrentChecker.GetComponent<BoxCollider>().center = new Vector3(d / 2, 0, 0);

		// Rounded rotation divided by 45 is even at 0, 90, 180 and 270 degrees, which gives a
		// straight step, and odd at the diagonals. With dist 330 the width caps at 330 or about
		// 466, or half that while colliding, and never goes past the touch distance d.
		if (GameObjectHelper.Instance.CurrentChecker.GetComponent<CheckerController>().collide)
		{
            GameObjectHelper.Instance.CurrentChecker.GetComponent<UISprite>().width = (int)Mathf.Min(d, dist / 2f * (Mathf.Round(GameObjectHelper.Instance.CurrentChecker.transform.rotation.eulerAngles.z) / 45 % 2 == 0 ? 1 : Mathf.Sqrt(2)));
		}
		else
		{
            GameObjectHelper.Instance.CurrentChecker.GetComponent<UISprite>().width = (int)Mathf.Min(d, dist * (Mathf.Round(GameObjectHelper.Instance.CurrentChecker.transform.rotation.eulerAngles.z) / 45 % 2 == 0 ? 1 : Mathf.Sqrt(2)));
		}
		

	}

	/// <summary>
	/// Runs as the drag passes over this piece. Reach is one diagonal step, measured between local
	/// positions and floored, so straight and diagonal neighbours both count.
	/// </summary>
	void OnDragOver(GameObject draggedObject){

        float maxDistance = dist * Mathf.Sqrt(2);
		if(GameObjectHelper.Instance.CurrentPiece != this.transform && Mathf.FloorToInt(Vector3.Distance(this.transform.localPosition, GameObjectHelper.Instance.CurrentPiece.localPosition)) <= maxDistance){
			// A step is added only while current is below max and the segment is not colliding.
			// The segment then points straight at this piece, without snapping.
			if (current < max && !GameObjectHelper.Instance.CurrentChecker.GetComponent<CheckerController>().collide) {
				GameObjectHelper.Instance.CurrentPiece.GetComponent<PieceController> ().to = this.transform;

				int xdist = (int) ((this.transform.position.x - GameObjectHelper.Instance.CurrentPiece.position.x) * 100);

				int ydist = (int) ((this.transform.position.y - GameObjectHelper.Instance.CurrentPiece.position.y) * 100);

				float angle = Mathf.Atan2 (ydist, xdist) * Mathf.Rad2Deg;
				
				GameObjectHelper.Instance.CurrentChecker.transform.rotation = Quaternion.Euler (0, 0, angle);

                // Uses the same straight-or-diagonal test as OnDrag, with the int cast taken
                // before the parity check. The collider is made 200 shorter than the width.
                GameObjectHelper.Instance.CurrentChecker.GetComponent<UISprite>().width = (int)(dist * (((int)(Mathf.Round(GameObjectHelper.Instance.CurrentChecker.transform.rotation.eulerAngles.z) / 45) % 2 == 0 ? 1 : Mathf.Sqrt(2))));
				GameObjectHelper.Instance.CurrentChecker.GetComponent<BoxCollider> ().size = new Vector3 (GameObjectHelper.Instance.CurrentChecker.GetComponent<UISprite> ().width-200, GameObjectHelper.Instance.CurrentChecker.GetComponent<UISprite> ().height, 10);
				GameObjectHelper.Instance.CurrentChecker.GetComponent<BoxCollider> ().center = new Vector3 (GameObjectHelper.Instance.CurrentChecker.GetComponent<UISprite>().width / 2, 0, 0);

				// The next segment starts at this piece: a new one when all of its checkers are in
				// use, otherwise the one at index current.
				if(checker.Count == current){
					GameObject checkerobj = Instantiate (Resources.Load ("Prefabs/Checker"), Vector3.zero, Quaternion.identity) as GameObject;
					checkerobj.transform.parent = GameObjectHelper.Instance.CheckerPanel;
					checkerobj.transform.localScale = new Vector3 (1, 1, 1);

					checkerobj.transform.position = transform.position;
					GameObjectHelper.Instance.CurrentChecker = checkerobj.transform;
					checker.Add (checkerobj.transform);
				}else{
					GameObjectHelper.Instance.CurrentChecker = checker [current];
				}
                GameObjectHelper.Instance.CurrentPiece = this.transform;
                // The color comes from colorindex as the press that began this drag left it.
                GameObjectHelper.Instance.CurrentPiece.GetComponent<PieceController>().currentcolor.Add(StageControllerUpgrade.Instance.colorList[StageControllerUpgrade.Instance.colorindex]);
                
				order--;
				from = this.transform;
				current++;
                StageControllerUpgrade.Instance.solution.Add(this.gameObject.name);
                StageControllerUpgrade.Instance.colorsolution.Add(currentcolor[currentcolor.Count - 1]);
			}else{
                        // Dragging back over the piece before the current one undoes the last
                        // step, once solution holds at least two entries.
                        if (StageControllerUpgrade.Instance.solution.Count > 1 && StageControllerUpgrade.Instance.solution[StageControllerUpgrade.Instance.solution.Count - 2] == gameObject.name)
                        {
                            // The current piece gives back its step and color and this piece
                            // becomes current again. After the abandoned segment is hidden, this
                            // piece's outgoing checker becomes the live one.
                            GameObjectHelper.Instance.CurrentPiece.GetComponent<PieceController>().order++;
                            GameObjectHelper.Instance.CurrentPiece.GetComponent<PieceController>().current--;
                            GameObjectHelper.Instance.CurrentPiece.GetComponent<PieceController>().currentcolor.RemoveAt(GameObjectHelper.Instance.CurrentPiece.GetComponent<PieceController>().currentcolor.Count - 1);
                            GameObjectHelper.Instance.CurrentPiece = this.transform;
                            StageControllerUpgrade.Instance.solution.RemoveAt(StageControllerUpgrade.Instance.solution.Count - 1);
                            StageControllerUpgrade.Instance.colorsolution.RemoveAt(StageControllerUpgrade.Instance.colorsolution.Count - 1);
                            GameObjectHelper.Instance.CurrentChecker.GetComponent<UISprite>().width = 0;
                            GameObjectHelper.Instance.CurrentChecker.GetComponent<BoxCollider>().size = new Vector3(0, 0, 0);
                            GameObjectHelper.Instance.CurrentChecker.GetComponent<BoxCollider>().center = new Vector3(0, 0, 0);
                            GameObjectHelper.Instance.CurrentChecker.GetComponent<CheckerController>().collide = false;
                            GameObjectHelper.Instance.CurrentChecker = GameObjectHelper.Instance.CurrentPiece.GetComponent<PieceController>().checker[GameObjectHelper.Instance.CurrentPiece.GetComponent<PieceController>().current - 1];
                        }
            }
		}
	}


	void OnTriggerEnter(Collider other){

	
	}
}
