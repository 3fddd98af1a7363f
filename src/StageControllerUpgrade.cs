/*
 * Builds an editor view for a grid tapping puzzle. Start lays out one numbered button per stage
 * definition in each of two stage lists. A click clears the board, rebuilds a full grid of
 * numbered tiles joined by connector lines, and replays that stage's saved tap order and colours
 * onto the tiles. The working tap order lives in the index-aligned solution and colorsolution
 * lists: RedefineValue pushes them onto tiles, Update renders them into a label every frame, and
 * SaveStage writes them back into the chosen stage definition. Tiles are later found by
 * GameObject.Find on their numeric names, so Create must run before RedefineValue, and old tiles
 * must be out of the way first.
 */
using System;
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using LitJson;


public class StageControllerUpgrade : MonoBehaviour
{
    /// <summary>
    /// Awake sets this only for the first instance; a later one logs an error and leaves it
    /// unchanged. With one instance in the scene, Instance.field and a plain field name the same
    /// storage.
    /// </summary>
    static StageControllerUpgrade instance;

    /// <summary>
    /// Tile numbers Create builds, taken from stageChallenge and cut to those inside the grid. For
    /// example, "1#2#3#4#5" on a 2 by 2 board leaves 1 to 4.
    /// </summary>
    string[] stage;

    public List<string> colorList;
    /// <summary>
    /// Reset to -1 on every stage load and board change.
    /// </summary>
    public int colorindex;
    /// <summary>
    /// Tap order as tile names, for example {"1","2","5"}. colorsolution holds the colour for each
    /// entry at the same index, and RedefineValue and Update index it by solution's positions.
    /// </summary>
    public List<string> solution;
    public List<string> colorsolution;

    /// <summary>
    /// Spacing in local units between neighbouring tile centres. It is also the length of straight
    /// connector lines, and diagonal lines use dist times root two.
    /// </summary>
    public int dist = 330;

    /// <summary>
    /// "#"-separated tile numbers. Before Create it says which tiles to build; after a load it
    /// holds the saved tap order that RedefineValue reads.
    /// </summary>
    public string stageChallenge = "1#2#3#4#5#6#7#8#9";

    /// <summary>
    /// "#"-separated colours, one per tap, in the same order as the tap order in stageChallenge.
    /// </summary>
    public string stageColor = "########";

    /// <summary>
    /// x is the column count and y the row count. Tiles are numbered row by row from the top-left,
    /// so on a 3 by 3 board tile 4 starts the second row.
    /// </summary>
    public Vector2 stageSize = new Vector2(3, 3);

    /// <summary>
    /// Shift that centres the grid on the panel origin; Create sets it from stageSize and dist.
    /// </summary>
    Vector2 offset;

    public StageListController stageList;
    public StageListController stageList2;

    public Transform Container;
    public Transform Container2;
    public Transform buttontemplate;
    public Transform buttontemplate2;
    /// <summary>
    /// Zero-based index of the loaded stage inside its list, parsed from the clicked button's
    /// label.
    /// </summary>
    public int idx;
    /// <summary>
    /// Which list the loaded stage came from: false for stageList, true for stageList2. SaveStage
    /// writes into that list.
    /// </summary>
    bool set2;

    public UILabel stagelabel;
    public UILabel solutionlabel;

    /// <summary>
    /// First stage index that gets a button. Buttons keep the position of their absolute index, so
    /// with startstage 10 the first button sits at (0, -200) and the first row stays empty.
    /// </summary>
    public int startstage;
    public static StageControllerUpgrade Instance
    {
        get
        {
            return instance;
        }
    }

    public void OnApplicationQuit()
    {
    }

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


    public void Start()
    {
        // Buttons go on a 10-wide grid 100 units apart. Index 13 lands in column 3, row 1, at
        // local position (300, -200). The label shows the one-based number, which LoadStage parses
        // back into idx.
        for (int i = startstage; i < stageList.stageDefinition.Count; i++)
        {
            //Instantiate button
            Transform newButton = Instantiate(buttontemplate, Vector3.zero, Quaternion.identity) as Transform;

            //Sets button's parents
            newButton.parent = Container;

            //Sets button's localScale
            newButton.localScale = new Vector3(3, 3, 3);
            newButton.GetComponent<UISprite>().SetDimensions(30, 30);

            //Sets position
            newButton.localPosition = new Vector3((i % 10) * 100, (i / 10) * -100 - 100, 0);
            //Sets button's name
            newButton.GetComponentInChildren<UILabel>().text = (i + 1).ToString();

            newButton.GetComponent<buttonstate>().idx = i;

            //Create Event on OnClick(UIEventListener)
            EventDelegate newEvent = new EventDelegate(this, "LoadStage");
            // NGUI calls LoadStage by name on click, with UIButton.current set to the clicked
            // button; that is how LoadStage knows which stage was picked.
            newButton.GetComponent<UIButton>().onClick.Add(newEvent);
        }
        // Same layout for the second list, but these buttons call LoadStage1, which reads
        // stageList2.
        for (int i = startstage; i < stageList2.stageDefinition.Count; i++)
        {
            //Instantiate button
            Transform newButton = Instantiate(buttontemplate2, Vector3.zero, Quaternion.identity) as Transform;

            //Sets button's parents
            newButton.parent = Container2;

            //Sets button's localScale
            newButton.localScale = new Vector3(3, 3, 3);
            newButton.GetComponent<UISprite>().SetDimensions(30, 30);

            //Sets position
            newButton.localPosition = new Vector3((i % 10) * 100, (i / 10) * -100 - 100, 0);
            //Sets button's name
            newButton.GetComponentInChildren<UILabel>().text = (i + 1).ToString();

            newButton.GetComponent<buttonstate1>().idx = i;

            //Create Event on OnClick(UIEventListener)
            EventDelegate newEvent = new EventDelegate(this, "LoadStage1");
            newButton.GetComponent<UIButton>().onClick.Add(newEvent);
        }
    }

    public void LoadStage()
    {
        // Old tiles, lines and checkers are deactivated before Destroy because Destroy only takes
        // effect at the end of the frame. GameObject.Find skips inactive objects, so RedefineValue
        // later in this call finds the new tiles and not old ones with the same names.
        for (int i = GameObjectHelper.Instance.PiecePanel.childCount - 1; i >= 0; --i)
        {
            GameObject removal = GameObjectHelper.Instance.PiecePanel.GetChild(i).gameObject;
            removal.SetActive(false);
            Destroy(removal);
        }
        for (int i = GameObjectHelper.Instance.DummyLinePanel.childCount - 1; i >= 0; --i)
        {
            GameObject removal = GameObjectHelper.Instance.DummyLinePanel.GetChild(i).gameObject;
            removal.SetActive(false);
            Destroy(removal);
        }
        for (int i = GameObjectHelper.Instance.CheckerPanel.childCount - 1; i >= 0; --i)
        {
            GameObject removal = GameObjectHelper.Instance.CheckerPanel.GetChild(i).gameObject;
            removal.SetActive(false);
            Destroy(removal);
        }
        // Fresh lists mean a stage with an empty challenge string starts with no taps, since
        // RedefineValue leaves the lists as they are in that case.
        solution = new List<string>();
        colorsolution = new List<string>();
        Instance.colorindex = -1;
        // The stage number comes from the clicked button's label: label "5" gives idx 4. int.Parse
        // throws if the label is not a whole number.
        idx = int.Parse(UIButton.current.GetComponentInChildren<UILabel>().text) - 1;
        set2 = false;

        stagelabel.text = "Stage " + UIButton.current.GetComponentInChildren<UILabel>().text;

		Instance.stageSize = stageList.stageDefinition[idx].stageSize;

		// Create first builds every cell of the grid from this 1 to 49 list, filtered down to x
		// times y numbers, so a 5 by 5 board gets tiles 1 to 25 and cells numbered above 49 get
		// none. Only after that does stageChallenge switch to the saved tap order.
		Instance.stageChallenge = "1#2#3#4#5#6#7#8#9#10#11#12#13#14#15#16#17#18#19#20#21#22#23#24#25#26#27#28#29#30#31#32#33#34#35#36#37#38#39#40#41#42#43#44#45#46#47#48#49";
        Create();

		// Must come after Create, because RedefineValue looks the tiles up by name.
		Instance.stageChallenge = stageList.stageDefinition[idx].challenge;
		Instance.stageColor = stageList.stageDefinition[idx].color;
		RedefineValue();
    }

    /// <summary>
    /// Same steps as LoadStage but reading stageList2; set2 marks that SaveStage writes back into
    /// stageList2.
    /// </summary>
    public void LoadStage1()
    {
        for (int i = GameObjectHelper.Instance.PiecePanel.childCount - 1; i >= 0; --i)
        {
            GameObject removal = GameObjectHelper.Instance.PiecePanel.GetChild(i).gameObject;
            removal.SetActive(false);
            Destroy(removal);
        }
        for (int i = GameObjectHelper.Instance.DummyLinePanel.childCount - 1; i >= 0; --i)
        {
            GameObject removal = GameObjectHelper.Instance.DummyLinePanel.GetChild(i).gameObject;
            removal.SetActive(false);
            Destroy(removal);
        }
        for (int i = GameObjectHelper.Instance.CheckerPanel.childCount - 1; i >= 0; --i)
        {
            GameObject removal = GameObjectHelper.Instance.CheckerPanel.GetChild(i).gameObject;
            removal.SetActive(false);
            Destroy(removal);
        }
        solution = new List<string>();
        colorsolution = new List<string>();
        Instance.colorindex = -1;
        idx = int.Parse(UIButton.current.GetComponentInChildren<UILabel>().text) - 1;
        set2 = true;

        stagelabel.text = "Stage " + UIButton.current.GetComponentInChildren<UILabel>().text;

        Instance.stageSize = stageList2.stageDefinition[idx].stageSize;

        Instance.stageChallenge = "1#2#3#4#5#6#7#8#9#10#11#12#13#14#15#16#17#18#19#20#21#22#23#24#25#26#27#28#29#30#31#32#33#34#35#36#37#38#39#40#41#42#43#44#45#46#47#48#49";
        Create();

        Instance.stageChallenge = stageList2.stageDefinition[idx].challenge;
        Instance.stageColor = stageList2.stageDefinition[idx].color;
        RedefineValue();
    }

    /// <summary>
    /// Writes the current tap order and colours back into the loaded stage set as "#"-joined
    /// strings, for example solution {1,2,5} gives "1#2#5". It then saves a screenshot named after
    /// the stage number, for example idx 0 gives "1.png".
    /// </summary>
    public void SaveStage()
    {
        StageListController list = set2 ? stageList2 : stageList;
        list.stageDefinition[idx].challenge = string.Join("#", solution.ToArray()); ;
        list.stageDefinition[idx].color = string.Join("#", colorsolution.ToArray());

        // Stores the current board size, which ChangeBoard may have altered since the stage was
        // loaded.
        list.stageDefinition[idx].stageSize = stageSize;

        GameObject dummy_obj = Instantiate(stageList.gameObject, Vector3.zero, Quaternion.identity) as GameObject;
        Destroy(dummy_obj);
        // Points stageList at the StageListController on the StageList prefab loaded from
        // Resources.
        Instance.stageList = ((GameObject)Resources.Load("Prefabs/StageList")).GetComponent<StageListController>();

        Application.CaptureScreenshot((idx + 1).ToString() + ".png");
    }

    /// <summary>
    /// Rebuilds an empty board from the X and Y input fields. float.Parse throws if either field is
    /// not a number, before the board is touched. The tap order, colours and current selection are
    /// cleared first so nothing points at destroyed tiles.
    /// </summary>
    public void ChangeBoard()
    {
        // X supplies the column count and Y the row count. Both lookups need an active object of
        // that name carrying a UIInput.
        Instance.stageSize = new Vector2(float.Parse(GameObject.Find("X").GetComponent<UIInput>().value),
            float.Parse(GameObject.Find("Y").GetComponent<UIInput>().value));
        for (int i = GameObjectHelper.Instance.PiecePanel.childCount - 1; i >= 0; --i)
        {
            GameObject removal = GameObjectHelper.Instance.PiecePanel.GetChild(i).gameObject;
            removal.SetActive(false);
            Destroy(removal);
        }
        for (int i = GameObjectHelper.Instance.DummyLinePanel.childCount - 1; i >= 0; --i)
        {
            GameObject removal = GameObjectHelper.Instance.DummyLinePanel.GetChild(i).gameObject;
            removal.SetActive(false);
            Destroy(removal);
        }
        for (int i = GameObjectHelper.Instance.CheckerPanel.childCount - 1; i >= 0; --i)
        {
            GameObject removal = GameObjectHelper.Instance.CheckerPanel.GetChild(i).gameObject;
            removal.SetActive(false);
            Destroy(removal);
        }
        solution = new List<string>();
        colorsolution = new List<string>();
		Instance.colorindex = -1;
        // The chained assignment clears both CurrentChecker and CurrentPiece.
        GameObjectHelper.Instance.CurrentChecker =
        GameObjectHelper.Instance.CurrentPiece = null;
        // Builds every cell of the new size up to 49. No RedefineValue follows, so the new board
        // has no taps.
        Instance.stageChallenge = "1#2#3#4#5#6#7#8#9#10#11#12#13#14#15#16#17#18#19#20#21#22#23#24#25#26#27#28#29#30#31#32#33#34#35#36#37#38#39#40#41#42#43#44#45#46#47#48#49";
        Create();
    }

    /// <summary>
    /// Replays the saved tap order onto the board. Each entry of solution is a tile name. A tile
    /// listed n times gets order lowered by n, current raised by n, and n colours added.
    /// colorsolution must be at least as long as solution; colours past the tap order are dropped.
    /// When stageChallenge is empty, the lists keep whatever they already held.
    /// </summary>
    public void RedefineValue()
    {
		if (Instance.stageChallenge != string.Empty)
		{
			solution = Instance.stageChallenge.Split(new string[] { "#" }, StringSplitOptions.None).ToList<string>();
			// Take cuts the colours to the tap count. For example, challenge "1#2#5" with colour
			// "r#r#b#g" gives the three colours r, r, b.
			colorsolution = Instance.stageColor.Split(new string[] { "#" }, StringSplitOptions.None).Take(solution.Count).ToList<string>();
		}
		// Each entry must name an active tile built by Create. A tile listed several times has
		// each step applied once per listing.
		for (int i = 0; i < solution.Count; i++)
        {
			GameObject.Find(solution[i]).GetComponent<PieceController>().order--;
			GameObject.Find(solution[i]).GetComponent<PieceController>().current++;
			GameObject.Find(solution[i]).GetComponent<PieceController>().currentcolor.Add(colorsolution[i]);
		}
        // Distinct keeps first-appearance order, so colours are handled in the order they were
        // first tapped.
        string[] colors = Instance.colorsolution.Distinct().ToArray();
        // Clears isPioneer on every tapped tile first; tiles outside the tap order keep their
        // current value.
        for (int i = 0; i < Instance.colorsolution.Count; i++)
        {
            GameObject.Find(Instance.solution[i]).GetComponent<PieceController>().isPioneer = false;
		}
        // For each colour, the first and last tile tapped in it become pioneers. With solution
        // {1,2,5,6} and colours {r,r,r,b}, tiles 1 and 5 are marked for r, and tile 6 alone for b
        // because its first and last entry are the same.
        for (int i = 0; i < colors.Length; i++)
		{
            string first = Instance.solution[Instance.colorsolution.IndexOf(colors[i])];
            string last = Instance.solution[Instance.colorsolution.LastIndexOf(colors[i])];

			GameObject.Find(first).GetComponent<PieceController>().isPioneer = true;
			GameObject.Find(last).GetComponent<PieceController>().isPioneer = true;
		}
	}

	public void Create()
    {
        int num = 1;
        // Centres the grid: for 3 columns and dist 330, offset.x = (3 - 1) * 330 / -2 = -330, so
        // the columns sit at -330, 0 and 330.
        offset.x = (stageSize.x - 1) * dist / -2;
        offset.y = (stageSize.y - 1) * dist / -2;
        stage = stageChallenge.Split(new string[] { "#" }, StringSplitOptions.None);
        // Drops numbers beyond the grid, such as 10 to 49 on a 3 by 3 board. Each entry must parse
        // as an integer.
        stage = stage.Where(x => int.Parse(x) <= stageSize.x * stageSize.y).ToArray();

        GameObject dummy_line;
        GameObject inst_obj;

        // Rows run from the top (highest y) downward while num counts up, so tile 1 is top-left
        // and num + stageSize.x is the tile directly below.
        for (int row = (int)stageSize.y - 1; row >= 0; row--)
        {
            for (int column = 0; column < stageSize.x; column++)
            {
                // A cell whose number is not in stage stays empty but still uses up its number, so
                // each number stays tied to a grid position.
                if (stage.Contains(num.ToString()))
                {
                    inst_obj = Instantiate(Resources.Load("Prefabs/StagePieceTemplate"), Vector3.zero, Quaternion.identity) as GameObject;
                    // This numeric name is what RedefineValue passes to GameObject.Find.
                    inst_obj.name = num.ToString();
                    inst_obj.transform.parent = GameObjectHelper.Instance.PiecePanel;
                    inst_obj.transform.localScale = new Vector3(1, 1, 1);
					inst_obj.transform.localPosition = new Vector3(column * dist + offset.x,
						row * dist + offset.y, 0);
					inst_obj.transform.GetComponent<PieceController>().max = 10;
                    inst_obj.transform.GetComponent<PieceController>().checker = new List<Transform>();
                    inst_obj.GetComponentInChildren<UILabel>().text = num.ToString();

                    // Lines are drawn only from the lower-numbered tile toward the right or the
                    // next row, so each neighbouring pair gets one line. Left-column tiles (num %
                    // x == 1, such as 1, 4 and 7 with 3 columns) skip down-left because no cell
                    // lies there.
                    if (num % stageSize.x == 1)       //if in the left side
                    {
                        if (stage.Contains((num + 1).ToString()))       //check is the right side has available tap
                        {
                            dummy_line = Instantiate(Resources.Load("Prefabs/DummyLine"), Vector3.zero, Quaternion.identity) as GameObject;
                            dummy_line.name = num.ToString() + "-" + (num + 1).ToString();
                            dummy_line.transform.parent = GameObjectHelper.Instance.DummyLinePanel;
                            dummy_line.transform.localScale = new Vector3(1, 1, 1);
							// Each line sits at its starting tile and is rotated to point at its
							// neighbour: 0 degrees for right, -90 for down, -45 for down-right and
							// -135 for down-left.
							dummy_line.transform.localPosition = new Vector3(column * dist + offset.x,
								row * dist + offset.y, 0);								
							dummy_line.transform.GetChild(0).GetComponent<UISprite>().width = dist;
                            dummy_line.transform.GetChild(0).GetComponent<UISprite>().height = 4;
                        }
                        // num + stageSize.x is a float, but whole-number floats print without a
                        // decimal part, so the string matches entries such as "4" and the line is
                        // named like "1-4".
                        if (stage.Contains((num + stageSize.x).ToString()))    //check is the down side has available tap
                        {
                            dummy_line = Instantiate(Resources.Load("Prefabs/DummyLine"), Vector3.zero, Quaternion.Euler(new Vector3(0, 0, -90))) as GameObject;
                            dummy_line.name = num.ToString() + "-" + (num + stageSize.x).ToString();
                            dummy_line.transform.parent = GameObjectHelper.Instance.DummyLinePanel;
                            dummy_line.transform.localScale = new Vector3(1, 1, 1);
                            dummy_line.transform.localPosition = new Vector3(column * dist + offset.x, 
												row * dist + offset.y, 0);
							dummy_line.transform.GetChild(0).GetComponent<UISprite>().width = dist;
							dummy_line.transform.GetChild(0).GetComponent<UISprite>().height = 4;
                        }
                        if (stage.Contains((num + stageSize.x + 1).ToString()))    //check is the down right side has available tap
                        {
                            dummy_line = Instantiate(Resources.Load("Prefabs/DummyLine"), Vector3.zero, Quaternion.Euler(new Vector3(0, 0, -45))) as GameObject;
                            dummy_line.name = num.ToString() + "-" + (num + stageSize.x + 1).ToString();
                            dummy_line.transform.parent = GameObjectHelper.Instance.DummyLinePanel;
                            dummy_line.transform.localScale = new Vector3(1, 1, 1);
							dummy_line.transform.localPosition = new Vector3(column * dist + offset.x,
								row * dist + offset.y, 0);
							// Diagonal length: 330 times 1.414 is about 466.7, which the int cast
							// truncates to 466.
							dummy_line.transform.GetChild(0).GetComponent<UISprite>().width = (int)(dist*Mathf.Sqrt(2));
							dummy_line.transform.GetChild(0).GetComponent<UISprite>().height = 4;
                        }
                    }
                    else if (num % stageSize.x == 0)  //if in the right side
                    {
						// Right-column tiles (num % x == 0) check only down and down-left, because
						// num + 1 would be the first tile of the next row.
						print("b");
						if (stage.Contains((num + stageSize.x).ToString()))    //check is the down side has available tap
                        {
                            dummy_line = Instantiate(Resources.Load("Prefabs/DummyLine"), Vector3.zero, Quaternion.Euler(new Vector3(0, 0, -90))) as GameObject;
                            dummy_line.name = num.ToString() + "-" + (num + stageSize.x).ToString();
                            dummy_line.transform.parent = GameObjectHelper.Instance.DummyLinePanel;
							dummy_line.transform.localScale = new Vector3(1, 1, 1);
                            dummy_line.transform.localPosition = new Vector3(column * dist + offset.x,
								row * dist + offset.y, 0);
							dummy_line.transform.GetChild(0).GetComponent<UISprite>().width = dist;
							dummy_line.transform.GetChild(0).GetComponent<UISprite>().height = 4;
                        }
                        // With one column every tile lands in this branch, since num % 1 is always
                        // 0. There num + 1 - 1 is the tile itself, so the x != 1 guard stops a
                        // line from a tile to itself.
                        if (stage.Contains((num + stageSize.x - 1).ToString()) && stageSize.x != 1)    //check is the down left side has available tap
                        {
                            dummy_line = Instantiate(Resources.Load("Prefabs/DummyLine"), Vector3.zero, Quaternion.Euler(new Vector3(0, 0, -135))) as GameObject;
                            dummy_line.name = num.ToString() + "-" + (num + stageSize.x - 1).ToString();
							dummy_line.transform.parent = GameObjectHelper.Instance.DummyLinePanel;
							dummy_line.transform.localScale = new Vector3(1, 1, 1);
                            dummy_line.transform.localPosition = new Vector3(column * dist + offset.x,
								row * dist + offset.y, 0);
							dummy_line.transform.GetChild(0).GetComponent<UISprite>().width = (int)(dist * Mathf.Sqrt(2));
							dummy_line.transform.GetChild(0).GetComponent<UISprite>().height = 4;
                        }
                    }
                    else                              //if in the middle
                    {
						// Middle tiles check all four forward neighbours: right, down, down-left
						// and down-right. A 2-column grid has no middle tiles.
						print("c");
						if (stage.Contains((num + 1).ToString()))       //check is the right side has available tap
                        {
                            dummy_line = Instantiate(Resources.Load("Prefabs/DummyLine"), Vector3.zero, Quaternion.identity) as GameObject;
                            dummy_line.name = num.ToString() + "-" + (num + 1).ToString();
                            dummy_line.transform.parent = GameObjectHelper.Instance.DummyLinePanel;
							dummy_line.transform.localScale = new Vector3(1, 1, 1);
                            dummy_line.transform.localPosition = new Vector3(column * dist + offset.x,
								row * dist + offset.y, 0);
							dummy_line.transform.GetChild(0).GetComponent<UISprite>().width = dist;
							dummy_line.transform.GetChild(0).GetComponent<UISprite>().height = 4;
                        }
                        if (stage.Contains((num + stageSize.x).ToString()))    //check is the down side has available tap
                        {
                            dummy_line = Instantiate(Resources.Load("Prefabs/DummyLine"), Vector3.zero, Quaternion.Euler(new Vector3(0, 0, -90))) as GameObject;
                            dummy_line.name = num.ToString() + "-" + (num + stageSize.x).ToString();
                            dummy_line.transform.parent = GameObjectHelper.Instance.DummyLinePanel;
							dummy_line.transform.localScale = new Vector3(1, 1, 1);
                            dummy_line.transform.localPosition = new Vector3(column * dist + offset.x,
								row * dist + offset.y, 0);
							dummy_line.transform.GetChild(0).GetComponent<UISprite>().width = dist;
							dummy_line.transform.GetChild(0).GetComponent<UISprite>().height = 4;
                        }
                        if (stage.Contains((num + stageSize.x - 1).ToString()))    //check is the down left side has available tap
                        {
                            dummy_line = Instantiate(Resources.Load("Prefabs/DummyLine"), Vector3.zero, Quaternion.Euler(new Vector3(0, 0, -135))) as GameObject;
                            dummy_line.name = num.ToString() + "-" + (num + stageSize.x - 1).ToString();
							dummy_line.transform.parent = GameObjectHelper.Instance.DummyLinePanel;
							dummy_line.transform.localScale = new Vector3(1, 1, 1);
                            dummy_line.transform.localPosition = new Vector3(column * dist + offset.x,
								row * dist + offset.y, 0);
							dummy_line.transform.GetChild(0).GetComponent<UISprite>().width = (int)(dist * Mathf.Sqrt(2));
							dummy_line.transform.GetChild(0).GetComponent<UISprite>().height = 4;
                        }
                        if (stage.Contains((num + stageSize.x + 1).ToString()))    //check is the down right side has available tap
                        {
                            dummy_line = Instantiate(Resources.Load("Prefabs/DummyLine"), Vector3.zero, Quaternion.Euler(new Vector3(0, 0, -45))) as GameObject;
                            dummy_line.name = num.ToString() + "-" + (num + stageSize.x + 1).ToString();
                            dummy_line.transform.parent = GameObjectHelper.Instance.DummyLinePanel;
							dummy_line.transform.localScale = new Vector3(1, 1, 1);
                            dummy_line.transform.localPosition = new Vector3(column * dist + offset.x,
								row * dist + offset.y, 0);
							dummy_line.transform.GetChild(0).GetComponent<UISprite>().width = (int)(dist * Mathf.Sqrt(2));
							dummy_line.transform.GetChild(0).GetComponent<UISprite>().height = 4;
                        }
                    }
                }
                num++;
            }
        }
    }

    void Update()
    {
        // Rebuilt every frame. For each colour in first-appearance order, the label lists that
        // colour's tiles in tap order, each prefixed with the NGUI colour tag, then a blank line.
        // Solution {1,2,5} with colours {r,r,b} gives "[FF0000]1 [FF0000]2 " and then "[FF0000]5
        // ".
        solutionlabel.text = string.Empty;
        string[] colors = Instance.colorsolution.Distinct().ToArray();
        for (int i = 0; i < colors.Length; i++)
        {
            for (int j = 0; j < Instance.solution.Count; j++)
            {
                // Indexes colorsolution by solution's positions, so colorsolution must be at least
                // as long as solution.
                if (Instance.colorsolution[j] == colors[i])
                    solutionlabel.text += "[FF0000]" + Instance.solution[j] + " ";
            }
            solutionlabel.text += "\n\n";
        }
    }
}
