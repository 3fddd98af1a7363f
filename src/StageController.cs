/*
 * Turns a '#'-separated list of piece numbers into a grid of piece objects and connecting lines,
 * and edits the stages held by a stage list. Start adds one numbered button per stored stage.
 * Clicking one runs LoadStage, which clears the three panels, builds a full board with Create,
 * then replays the saved path through RedefineValue. ChangeBoard rebuilds an empty board of a
 * typed size, and SaveStage writes the current solution, colours and size back into the stage
 * picked last. The idx field and the solution and colorsolution lists carry state between these
 * calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// This class is a kind of 'assets builder'.
/// It creates the victory pattern using the pieces, and builds it around the challenge.
/// </summary>
public class StageController : MonoBehaviour {
    /// <summary>
    /// Set by the first Awake; later instances only log an error and leave it pointing at the
    /// first.
    /// </summary>
    private static StageController instance;

    /// <summary>
    /// Tokens of the challenge that Create is building, already filtered to numbers that fit on the
    /// board.
    /// </summary>
    private string[] stage;

    /// <summary>
    /// Position of the bottom-left cell relative to the panel, chosen so the grid is centred on the
    /// panel origin.
    /// </summary>
    private Vector2 offset;

    public List<string> colorList;
    public int colorindex;
    /// <summary>
    /// Names of the pieces visited, in order. Duplicates are allowed, and each entry lines up with
    /// the entry of the same index in colorsolution.
    /// </summary>
    public List<string> solution;
    public List<string> colorsolution;
    public StageListController stageList;
    public Transform Container;
    public Transform buttontemplate;
    /// <summary>
    /// Index into stageList.stageDefinition of the stage loaded last. SaveStage writes to this
    /// slot, so before any LoadStage it writes to slot 0.
    /// </summary>
    public int idx;
    public UILabel stagelabel;

	/// <summary>
	/// Distance between neighbouring pieces.
	/// </summary>
	public int dist = 330;

	/// <summary>
	/// Challenge format is the piece numbers separated by '#'.
	/// </summary>
	public string stageChallenge = "1#2#3#4#5#6#7#8#9";
	/// <summary>
	/// Eight separators give nine empty colour entries, one for each of the nine default challenge
	/// numbers.
	/// </summary>
	public string stageColor = "########";

	/// <summary>
	/// Size of the stage, will provide as input from user triggered stage builder.
	/// </summary>
	public Vector2 stageSize = new Vector2(3, 3);
	/// <summary>
	/// The single instance of this controller.
	/// </summary>
	/// <value>The instance.</value>
	public static StageController Instance {
		get {
			return instance;
		}
	}

	/// <summary>
	/// Called when the application quits.
	/// </summary>
	public void OnApplicationQuit(){
	}

	/// <summary>
	/// Awake this instance.
	/// </summary>
	private void Awake() {
		if (instance != null) {
			Debug.LogError("Multiple instances");
		} else {
			instance = this;
		}
	}

	/// <summary>
	/// Called before 'Update()' on startup.
	/// </summary>
	private void Start() {
        // One button per stored stage, ten per row: button i sits at column i % 10 and row i / 10,
        // 100 units apart, so the 13th stage (i = 12) goes to (200, -100).
        for (int i = 0; i < stageList.stageDefinition.Count; i++) {
            Transform newButton = Instantiate(buttontemplate, Vector3.zero, Quaternion.identity) as Transform;
            newButton.parent = Container;
            newButton.localScale = new Vector3(3, 3, 3);
            newButton.GetComponent<UISprite>().SetDimensions(30,30);
            newButton.localPosition = new Vector3((i % 10) * 100, (i / 10) * -100, 0);
            // The label doubles as the stage number that LoadStage parses back.
            newButton.GetComponentInChildren<UILabel>().text = "" + (i+1);
            // The delegate calls LoadStage by name with no argument; LoadStage finds which button
            // fired through UIButton.current.
            EventDelegate delegater = new EventDelegate(this, "LoadStage");
            newButton.GetComponent<UIButton>().onClick.Add(delegater);
        }


	}

    public void LoadStage() {
        // Children are removed from the last index down. SetActive(false) matters because Destroy
        // only takes effect later in the frame, so the old pieces still exist under the same
        // names. Hiding them keeps GameObject.Find in RedefineValue, which only sees active
        // objects, from returning them instead of the new ones.
        for (int i = GameObjectHelper.Instance.PiecePanel.childCount - 1; i >= 0; i--) {
            GameObject obj = GameObjectHelper.Instance.PiecePanel.GetChild(i).gameObject;
            obj.SetActive(false);
            Destroy(obj);
        }
        for (int i = GameObjectHelper.Instance.DummyLinePanel.childCount - 1; i >= 0; i--) {
            GameObject obj = GameObjectHelper.Instance.DummyLinePanel.GetChild(i).gameObject;
            obj.SetActive(false);
            Destroy(obj);
        }
        for (int i = GameObjectHelper.Instance.CheckerPanel.childCount - 1; i >= 0; i--) {
            GameObject obj = GameObjectHelper.Instance.CheckerPanel.GetChild(i).gameObject;
            obj.SetActive(false);
            Destroy(obj);
        }

        solution = new List<string>();
        colorsolution = new List<string>();
        // Button label "3" gives idx 2; the label is the number Start wrote, one more than the
        // list index.
        idx = int.Parse(UIButton.current.GetComponentInChildren<UILabel>().text) - 1;
        stagelabel.text = "Stage " + UIButton.current.GetComponentInChildren<UILabel>().text;        
        Instance.stageSize = stageList.stageDefinition[idx].stageSize;
        // Builds every cell first, whatever the saved path. Create drops numbers above stageSize.x
        // * stageSize.y, so a 3x3 board keeps 1 to 9. The numbers stop at 25, so cells beyond 25
        // on a larger board get no piece.
        Instance.stageChallenge = "1#2#3#4#5#6#7#8#9#10#11#12#13#14#15#16#17#18#19#20#21#22#23#24#25";
        this.Create();
        // The saved path is set only after Create, so RedefineValue replays it on the full board
        // rather than building just the visited cells.
        Instance.stageChallenge = stageList.stageDefinition[idx].challenge;
        Instance.stageColor = stageList.stageDefinition[idx].color;
        this.RedefineValue();
    }

    public void SaveStage() {
        // Stores the edits in the same '#'-joined form that RedefineValue splits when the stage is
        // loaded again.
        stageList.stageDefinition[idx].challenge = string.Join("#", solution.ToArray());
        stageList.stageDefinition[idx].color = string.Join("#", colorsolution.ToArray());
        stageList.stageDefinition[idx].stageSize = stageSize;

        GameObject stageObject = Instantiate(stageList.gameObject, Vector3.zero, Quaternion.identity) as GameObject;
        Destroy(stageObject);
        Application.CaptureScreenshot("          ");
    }
    public void ChangeBoard() {
        // The size is read from the input fields named "X" and "Y". Text that is not a number
        // makes float.Parse throw before anything is destroyed.
        Instance.stageSize = new Vector2(float.Parse(GameObject.Find("X").GetComponent<UIInput>().value), float.Parse(GameObject.Find("Y").GetComponent<UIInput>().value));
        for (int i = GameObjectHelper.Instance.PiecePanel.childCount - 1; i >= 0; i--)
        {
            GameObject obj = GameObjectHelper.Instance.PiecePanel.GetChild(i).gameObject;
            obj.SetActive(false);
            Destroy(obj);
        }
        for (int i = GameObjectHelper.Instance.DummyLinePanel.childCount - 1; i >= 0; i--)
        {
            GameObject obj = GameObjectHelper.Instance.DummyLinePanel.GetChild(i).gameObject;
            obj.SetActive(false);
            Destroy(obj);
        }
        for (int i = GameObjectHelper.Instance.CheckerPanel.childCount - 1; i >= 0; i--)
        {
            GameObject obj = GameObjectHelper.Instance.CheckerPanel.GetChild(i).gameObject;
            obj.SetActive(false);
            Destroy(obj);
        }

        // Unlike LoadStage, nothing is replayed afterwards, so the new board starts with an empty
        // path and no selected piece or checker.
        solution = new List<string>();
        colorsolution = new List<string>();
        GameObjectHelper.Instance.CurrentChecker = GameObjectHelper.Instance.CurrentPiece = null;      
        Instance.stageChallenge = "1#2#3#4#5#6#7#8#9#10#11#12#13#14#15#16#17#18#19#20#21#22#23#24#25";
        this.Create();
    }

    public void RedefineValue() {        
        // An empty challenge leaves solution and colorsolution as they were; LoadStage and
        // ChangeBoard reset both to empty lists before this runs.
        if (Instance.stageChallenge != string.Empty) {
            solution = Instance.stageChallenge.Split(new string[]{"#"},StringSplitOptions.None).ToList<string>();
            colorsolution = Instance.stageColor.Split(new string[] { "#" }, StringSplitOptions.None).ToList<string>();
        }
        
        // Each path entry is a piece name. Every visit lowers that piece's order by one, raises
        // current by one and adds its colour, so a piece listed twice is counted twice.
        // colorsolution needs at least as many entries as solution or the indexing fails.
        for (int i = 0; i < solution.Count; i++) {           
            GameObject.Find(solution[i]).GetComponent<PieceController>().order--;
            GameObject.Find(solution[i]).GetComponent<PieceController>().current++;
            GameObject.Find(solution[i]).GetComponent<PieceController>().currentcolor.Add(colorsolution[i]);
        }
    }

    /// <summary>
    /// Builds the board: places the numbered pieces of the challenge on the grid
    /// and the dummy lines between neighbouring pieces.
    /// </summary>
    public void Create() {

		GameObject newObject;
		GameObject line;

		int i = 1;
		int j;
		// Centres the grid: for a 3-wide board with dist 330, offset.x = (3 - 1) * 330 / -2 =
		// -330, giving columns at -330, 0 and 330.
		offset.x = (this.stageSize.x - 1) * dist / -2;
		offset.y = (this.stageSize.y - 1) * dist / -2;

		stage = stageChallenge.Split(new string[]{"#"},StringSplitOptions.None);

        // int.Parse throws if any token is not a whole number.
        stage = stage.Where(x => int.Parse(x) <= this.stageSize.x * this.stageSize.y).ToArray();

		// Cells are numbered row by row from the top-left: j runs from the top row (highest y)
		// down and k from left to right. On a 3x3 board, 1 is top-left, 3 top-right and 7
		// bottom-left.
		for(j = (int)this.stageSize.y-1; j >=0 ; j--){
			for(int k = 0 ; k < this.stageSize.x ; k++){
				if(stage.Contains(i.ToString())){

					newObject = Instantiate(Resources.Load("Prefabs/StagePieceTemplate"),Vector3.zero,Quaternion.identity) as GameObject;
                    newObject.name = i.ToString();
					// Pieces are named by their number, which is how RedefineValue finds them.
					newObject.transform.parent = GameObjectHelper.Instance.PiecePanel;
					newObject.transform.localScale = new Vector3(1,1,1);
					newObject.transform.localPosition = new Vector3(k*this.dist + this.offset.x ,j*this.dist + this.offset.y, 0f);
					newObject.transform.GetComponent<PieceController>().max = 10;
					// The lines below pick neighbours by column. With i counted from 1, i % width
					// is 1 in the first column and 0 in the last. On a one-column board i % 1 is
					// always 0, so every piece takes the last-column branch.
					newObject.transform.GetComponent<PieceController>().checker = new List<Transform>();


					//dummyline
					if(i%this.stageSize.x == 1){ //first column
						//forward x+1
						if(stage.Contains((i+1).ToString())){
							// Each line starts at piece i and runs to a higher-numbered neighbour,
							// so every pair gets at most one line, named "lower-higher".
							line = Instantiate(Resources.Load("Prefabs/DummyLine"),Vector3.zero,Quaternion.identity) as GameObject;
                            line.name = i.ToString() + "-" + (i + 1).ToString();
                            line.transform.parent = GameObjectHelper.Instance.DummyLinePanel;
							line.transform.localScale = new Vector3(1,1,1);
							line.transform.localPosition = new Vector3(k*this.dist + this.offset.x,j*this.dist + this.offset.y, 0f);
							line.GetComponent<UISprite>().width = 2; // always
							line.transform.GetChild(0).GetComponent<UISprite>().width = this.dist;
							line.transform.GetChild(0).GetComponent<UISprite>().height = 4;
						}
						//forwardup x+this.stageSize.x
						if(stage.Contains((i+this.stageSize.x).ToString())){
							// i + width is the cell in the same column one row down, for example 4
							// for i = 1 on a 3-wide board.
							line = Instantiate(Resources.Load("Prefabs/DummyLine"),Vector3.zero,Quaternion.Euler(new Vector3(0f,0f,-90f))) as GameObject;
                            line.name = i.ToString() + "-" + (i + this.stageSize.x).ToString();
							line.transform.parent = GameObjectHelper.Instance.DummyLinePanel;
							line.transform.localScale = new Vector3(1,1,1);
							line.transform.localPosition = new Vector3(k*this.dist + this.offset.x,j*this.dist + this.offset.y, 0f);
							line.GetComponent<UISprite>().width = 2; // always
							line.transform.GetChild(0).GetComponent<UISprite>().width = this.dist;
							line.transform.GetChild(0).GetComponent<UISprite>().height = 4;
						}
						//forwardDiagonalRight x+this.stageSize.x+1
						if(stage.Contains((i+this.stageSize.x+1).ToString())){
							// Diagonal neighbours are dist * sqrt(2) apart, so the child sprite is
							// stretched to (int)(330 * 1.414...) = 466 units.
							line = Instantiate(Resources.Load("Prefabs/DummyLine"),Vector3.zero,Quaternion.Euler(new Vector3(0f,0f,-45f))) as GameObject;
                            line.name = i.ToString() + "-" + (i + this.stageSize.x + 1).ToString();
							line.transform.parent = GameObjectHelper.Instance.DummyLinePanel;
							line.transform.localScale = new Vector3(1,1,1);
							line.transform.localPosition = new Vector3(k*this.dist + this.offset.x,j*this.dist + this.offset.y, 0f);
							line.GetComponent<UISprite>().width = 2; // always
							line.transform.GetChild(0).GetComponent<UISprite>().width = (int)(this.dist * Mathf.Sqrt(2f));
							line.transform.GetChild(0).GetComponent<UISprite>().height = 4;
						}
					}else if(i%this.stageSize.x == 0){ //last colum
						//dummyLine Check
						//forwardup x+this.stageSize.x
						if(stage.Contains((i+this.stageSize.x).ToString())){
							// The last column gets no rightward or down-right line, since those
							// numbers would wrap onto the first cells of the next row.
							line = Instantiate(Resources.Load("Prefabs/DummyLine"),Vector3.zero,Quaternion.Euler(new Vector3(0f,0f,-90f))) as GameObject;
                            line.name = i.ToString() + "-" + (i + this.stageSize.x).ToString();
							line.transform.parent = GameObjectHelper.Instance.DummyLinePanel;
							line.transform.localScale = new Vector3(1,1,1);
							line.transform.localPosition = new Vector3(k*this.dist + this.offset.x,j*this.dist + this.offset.y, 0f);
							line.GetComponent<UISprite>().width = 2; // always
							line.transform.GetChild(0).GetComponent<UISprite>().width = this.dist;
							line.transform.GetChild(0).GetComponent<UISprite>().height = 4;
						}
						//forwardDiagonalLeft x+this.stageSize.x-1
						if(stage.Contains((i+this.stageSize.x-1).ToString()) && this.stageSize.x!= 1){
							// The width check keeps a one-column board from drawing this line,
							// because there i + width - 1 is the piece itself.
							line = Instantiate(Resources.Load("Prefabs/DummyLine"),Vector3.zero,Quaternion.Euler(new Vector3(0f,0f,-135f))) as GameObject;
                            line.name = i.ToString() + "-" + (i + this.stageSize.x - 1).ToString();
							line.transform.parent = GameObjectHelper.Instance.DummyLinePanel;
							line.transform.localScale = new Vector3(1,1,1);
							line.transform.localPosition = new Vector3(k*this.dist + this.offset.x,j*this.dist + this.offset.y, 0f);
							line.GetComponent<UISprite>().width = 2; // always
							line.transform.GetChild(0).GetComponent<UISprite>().width = (int)(this.dist * Mathf.Sqrt(2f));
							line.transform.GetChild(0).GetComponent<UISprite>().height = 4;
						}
					}else{ //mid
						//forward x+1
						if(stage.Contains((i+1).ToString())){
							// Middle columns can link right, down, down-left and down-right, while
							// the first column skips down-left.
							line = Instantiate(Resources.Load("Prefabs/DummyLine"),Vector3.zero,Quaternion.identity) as GameObject;
                            line.name = i.ToString() + "-" + (i + 1).ToString();
                            line.transform.parent = GameObjectHelper.Instance.DummyLinePanel;
							line.transform.localScale = new Vector3(1,1,1);
							line.transform.localPosition = new Vector3(k*this.dist + this.offset.x,j*this.dist + this.offset.y, 0f);
							line.GetComponent<UISprite>().width = 2; // always
							line.transform.GetChild(0).GetComponent<UISprite>().width = this.dist;
							line.transform.GetChild(0).GetComponent<UISprite>().height = 4;
						}					
						//forwardup x+this.stageSize.x
						if(stage.Contains((i+this.stageSize.x).ToString())){
							line = Instantiate(Resources.Load("Prefabs/DummyLine"),Vector3.zero,Quaternion.Euler(new Vector3(0f,0f,-90f))) as GameObject;
                            line.name = i.ToString() + "-" + (i + this.stageSize.x).ToString();
							line.transform.parent = GameObjectHelper.Instance.DummyLinePanel;
							line.transform.localScale = new Vector3(1,1,1);
							line.transform.localPosition = new Vector3(k*this.dist + this.offset.x,j*this.dist + this.offset.y, 0f);
							line.GetComponent<UISprite>().width = 2; // always
							line.transform.GetChild(0).GetComponent<UISprite>().width = this.dist;
							line.transform.GetChild(0).GetComponent<UISprite>().height = 4;
						}
						//forwardDiagonalLeft x+this.stageSize.x-1
						if(stage.Contains((i+this.stageSize.x-1).ToString())){
							line = Instantiate(Resources.Load("Prefabs/DummyLine"),Vector3.zero,Quaternion.Euler(new Vector3(0f,0f,-135f))) as GameObject;
                            line.name = i.ToString() + "-" + (i + this.stageSize.x - 1).ToString();
                            line.transform.parent = GameObjectHelper.Instance.DummyLinePanel;
							line.transform.localScale = new Vector3(1,1,1);
							line.transform.localPosition = new Vector3(k*this.dist + this.offset.x,j*this.dist + this.offset.y, 0f);
							line.GetComponent<UISprite>().width = 2; // always
							line.transform.GetChild(0).GetComponent<UISprite>().width = (int)(this.dist * Mathf.Sqrt(2f));
							line.transform.GetChild(0).GetComponent<UISprite>().height = 4;
						}
						//forwardDiagonalRight x+this.stageSize.x+1
						if(stage.Contains((i+this.stageSize.x+1).ToString())){
							line = Instantiate(Resources.Load("Prefabs/DummyLine"),Vector3.zero,Quaternion.Euler(new Vector3(0f,0f,-45f))) as GameObject;
                            line.name = i.ToString() + "-" + (i + this.stageSize.x + 1).ToString();
							line.transform.parent = GameObjectHelper.Instance.DummyLinePanel;
							line.transform.localScale = new Vector3(1,1,1);
							line.transform.localPosition = new Vector3(k*this.dist + this.offset.x,j*this.dist + this.offset.y, 0f);
							line.GetComponent<UISprite>().width = 2; // always
							line.transform.GetChild(0).GetComponent<UISprite>().width = (int)(this.dist * Mathf.Sqrt(2f));
							line.transform.GetChild(0).GetComponent<UISprite>().height = 4;
						}
					}

				}		
            // i advances for every cell, including cells with no piece, keeping each number tied
            // to its grid position.
            i++;
			}
		}
	}

	// Update is called once per frame
	void Update () {
        
	}
}
