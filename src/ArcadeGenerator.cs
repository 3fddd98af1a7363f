/*
 * Builds puzzle stages for the arcade and zen modes and hands them to the running game. A grid of
 * numbered cells is laid out, and three paths, one per colour in ColorList, are grown across it by
 * a randomized walk with backtracking. Each finished set of paths is flattened into '#'-joined
 * challenge and colour strings and stored as a StageDefinition. The arcade coroutine drains a
 * queue of difficulty codes filled by prepareArcade or prepareZenHard, generates one stage per
 * code into the StageListController bucket for its range, and calls rdy once enough stages exist.
 * RequestGameStage then steps the player's level, takes a matching stored stage (or a predefined
 * one) and queues its code to be built again, while frenzy and session counters live in the same
 * singleton.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Singleton component. Awake collects every StageListController on this GameObject into stage, and
/// arcade and RequestGameStage index that array with buckets up to 7, so the components' order is
/// the bucket order.
/// </summary>
public class ArcadeGenerator : MonoBehaviour
{
  /// <summary>
  /// Seconds given to each stage; rdy writes it to GameStageController.stageTime.
  /// </summary>
  public const int ARCADE_GAME_TIME = 60;
  public const int SOLUTION_LIMIT = 6;
  public const int TIME_EXTENDER_LIMIT = 1;
  public const float FRENZY_TIME = 15f;
    
  /// <summary>
  /// Chooses whether randomStage and randomStage2 call DifficultyMapper. BasedOnDifficulty and
  /// BasedOnBoardSize both do; Manual keeps the prepare array and stageSize as they were set.
  /// </summary>
  public enum GenerateMode
  {
    BasedOnDifficulty,
    BasedOnBoardSize,
    Manual
  }

  /// <summary>
  /// How GetNextMove picks a cell's next exit on non-final steps: RandomPick draws uniformly, and
  /// PrioritizeLower takes the index returned by the cell's TraverseMaxOrder. The final step of a
  /// path always draws at random.
  /// </summary>
  public enum TraversingMode
  {
    RandomPick,
    PrioritizeLower
  }

  /// <summary>
  /// Values line up with the type argument of adjustDiff, where -1 sets levels 10 to 19 and 0, 1
  /// and 2 set 11-15, 16-19 and 20-24.
  /// </summary>
  public enum DifficultyType
  {
    Arcade = -1,
    Easy,
    Normal,
    Hard
  }

  public enum ComboType
  {
    Perfect,
    Great,
    Cool
  }

  private static ArcadeGenerator instance;
  public PreparationTemplate[] prepare;
  public bool createMode;

  /// <summary>
  /// Colour per path slot: entries 0, 1 and 2 name the colour of prepare[0], [1] and [2]. JoinColor
  /// uses them, and GetNextMove stamps them onto every exit it consumes.
  /// </summary>
  [HideInInspector]
  public string[] ColorList = new string[] { "green", "orange", "red" };

  /// <summary>
  /// arcade sets both of these to RandomPick and BasedOnDifficulty when it starts, so stages built
  /// by that coroutine do not use the values set in the inspector.
  /// </summary>
  public TraversingMode traversingMode;
  public GenerateMode generateMode;
  /// <summary>
  /// Difficulty code of the stage being built: 10 to 24 for normal stages, or that plus 100 for
  /// special ones. DifficultyMapper reads it to size the board and the paths.
  /// </summary>
  public int difficulty;
  /// <summary>
  /// Board width (x, columns) by height (y, rows). Cell badges run 1..x*y row by row, so on the
  /// default 4 by 5 board, cell 6 is row 2, column 2. DifficultyMapper overwrites it for each
  /// attempt in BasedOnDifficulty mode.
  /// </summary>
  public Vector2 stageSize = new Vector2(4, 5);
  /// <summary>
  /// Index of the path being extended. The walk loop sets it before calling GetFirstMove or
  /// GetNextMove, which read it to pick the path list and its colour.
  /// </summary>
  [HideInInspector] public int currentPrepare;
  /// <summary>
  /// Cell templates indexed by badge and rebuilt on every attempt. Entry 0 is a placeholder, so
  /// ArcadeList[badge] is the cell itself.
  /// </summary>
  [HideInInspector] public List<ArcadeTemplate> ArcadeList;
  /// <summary>
  /// Badges not yet drawn as path starts in this attempt. GetFirstMove removes each badge it draws,
  /// whether or not that badge becomes a start.
  /// </summary>
  [HideInInspector] public List<int> availablePieces;
  /// <summary>
  /// While this is true, randomStage2 never yields inside its walk. arcade clears it just before
  /// calling rdy.
  /// </summary>
  public bool isFirstTime = true;
  /// <summary>
  /// Runtime stage buckets, filled by arcade and drained by RequestGameStage.
  /// </summary>
  public StageListController[] stage;

  public GameObject predefinePrefab;
  /// <summary>
  /// Fallback buckets read from predefinePrefab in Start and indexed like stage. They are used when
  /// no generated stage with the wanted code is ready.
  /// </summary>
  public StageListController[] predefineStage;

  /// <summary>
  /// backup holds difficulty codes waiting to be generated. tempbackup holds codes whose stage
  /// RequestGameStage has just taken; arcade moves them back into backup, one per loop pass, so a
  /// replacement gets built.
  /// </summary>
  Queue<int> backup, tempbackup;
  /// <summary>
  /// Board sizes from smallest to largest, as width by height: 3x3, 3x4, 4x4, 4x5, 5x5, 5x6.
  /// DifficultyMapper picks between neighbouring entries, and RequestGameStage compares against
  /// entries 1 and 2 to spot a challenge board.
  /// </summary>
  private Vector2[] BoardGrid = new Vector2[] { new Vector2 { x = 3, y = 3 }, new Vector2 { x = 3, y = 4 }, new Vector2 { x = 4, y = 4 }, new Vector2 { x = 4, y = 5 }, new Vector2 { x = 5, y = 5 }, new Vector2 { x = 5, y = 6 } };

  /// <summary>
  /// Shared by the prepare loops and their random walk. randomStage sets it true at the start of an
  /// attempt and false when no start cell can be found, and the prepare loop clears it when an edge
  /// or repeat check fails.
  /// </summary>
  private bool isCompleted;
  /// <summary>
  /// bigAttempt counts whole attempts; it is raised in randomStage and randomStage2 and capped at
  /// 100 by the prepare loops. headache counts moves refused because they hit a path start or end,
  /// and backtrack counts cells dropped from a stuck path.
  /// </summary>
  private int bigAttempt;
  private int headache;
  private int backtrack;
  /// <summary>
  /// Number of stages served at one level before RequestGameStage raises the level; adjustDiff sets
  /// it for each mode.
  /// </summary>
  public int REPEAT_REQUIRED = 2;

  public static ArcadeGenerator Instance
  {
    get { return instance; }
  }

  /// <summary>
  /// Queues 40 codes, 8 per size. For each of 20 to 24, the normal and special codes alternate four
  /// times (20,120,20,120,...). Needs backup, which Start creates.
  /// </summary>
  public void prepareZenHard()
  {
    int[] sizeCount = new int[] { 4, 4, 4, 4, 4 };

    for (int size = 0; size < sizeCount.Length; size++)
    {
      for (int ctr = 0; ctr < sizeCount[size]; ctr++)
      {
        if (size == 0)
        {
          backup.Enqueue(20);
          backup.Enqueue(120);
        }
        else if (size == 1)
        {
          backup.Enqueue(21);
          backup.Enqueue(121);
        }
        else if (size == 2)
        {
          backup.Enqueue(22);
          backup.Enqueue(122);
        }
        else if (size == 3)
        {
          backup.Enqueue(23);
          backup.Enqueue(123);
        }
        else if (size == 4)
        {
          backup.Enqueue(24);
          backup.Enqueue(124);
        }
      }
    }

    isZenHardPrepared = true;
  }

  /// <summary>
  /// Queues 66 codes in ascending order, so arcade generates the easier stages first: 10 and 11
  /// four times each, 12 to 15 three times each, and 16 to 19 four times each. Then come the
  /// special codes: 110 and 111 three times each, and 112 to 119 three times each.
  /// </summary>
  public void prepareArcade()
  {
    int[] sizeCount = new int[] { 4, 4 };
    int[] set = new int[] { 3, 3, 3, 3 };

    int[] sizeCount2 = new int[] { 4, 4, 4, 4 };
    int[] set2 = new int[] { 3, 3 };

    int[] sizeCount3 = new int[] { 4, 4, 4, 4 };
    int[] set3 = new int[] { 3, 3, 3, 3 };

    int[] set4 = new int[] { 3, 3, 3, 3 };

    for (int size = 0; size < sizeCount.Length; size++)
    {
      for (int ctr = 0; ctr < sizeCount[size]; ctr++)
      {
        if (size == 0)
        {
          backup.Enqueue(10);
        }
        else
        {
          backup.Enqueue(11);
        }
      }
    }

    for (int i = 0; i < set.Length; i++)
    {
      for (int ctr = 0; ctr < set[i]; ctr++)
      {
        if (i == 0)
        {
          backup.Enqueue(12);
        }
        else if (i == 1)
        {
          backup.Enqueue(13);
        }
        else if (i == 2)
        {
          backup.Enqueue(14);
        }
        else
        {
          backup.Enqueue(15);
        }
      }
    }

    for (int size = 0; size < sizeCount2.Length; size++)
    {
      for (int ctr = 0; ctr < sizeCount2[size]; ctr++)
      {
        if (size == 0)
        {
          backup.Enqueue(16);
        }
        else if (size == 1)
        {
          backup.Enqueue(17);
        }
        else if (size == 2)
        {
          backup.Enqueue(18);
        }
        else
        {
          backup.Enqueue(19);
        }
      }
    }

    // Special codes follow all normal ones in the queue, so they are generated last.
    for (int i = 0; i < set2.Length; i++)
    {
      for (int ctr = 0; ctr < set2[i]; ctr++)
      {
        if (i == 0)
        {
          backup.Enqueue(110);
        }
        else
        {
          backup.Enqueue(111);
        }
      }
    }

    for (int i = 0; i < set3.Length; i++)
    {
      for (int ctr = 0; ctr < set3[i]; ctr++)
      {
        if (i == 0)
        {
          backup.Enqueue(112);
        }
        else if (i == 1)
        {
          backup.Enqueue(113);
        }
        else if (i == 2)
        {
          backup.Enqueue(114);
        }
        else
        {
          backup.Enqueue(115);
        }
      }
    }

    for (int i = 0; i < set4.Length; i++)
    {
      for (int ctr = 0; ctr < set4[i]; ctr++)
      {
        if (i == 0)
        {
          backup.Enqueue(116);
        }
        else if (i == 1)
        {
          backup.Enqueue(117);
        }
        else if (i == 2)
        {
          backup.Enqueue(118);
        }
        else
        {
          backup.Enqueue(119);
        }
      }
    }

    isArcadePrepared = true;
  }


  private bool isGeneratorStarted = false;

  /// <summary>
  /// Starts the arcade coroutine once. The flag it checks is set inside arcade before its first
  /// yield, so later calls do nothing.
  /// </summary>
  public void stageGenerator()
  {
    if (!isGeneratorStarted)
      StartCoroutine("arcade");
  }

  /// <summary>
  /// Endless producer. On each pass it returns one consumed code from tempbackup, then does one of
  /// three things: starts the game through rdy, waits half a second when the queue is empty, or
  /// generates one stage for the next code. Nothing shown clears isGeneratorStarted, so it runs for
  /// the component's lifetime.
  /// </summary>
  private IEnumerator arcade()
  {
    if (!isGeneratorStarted)
    {
      isGeneratorStarted = true;
    }
    else
    {
      yield break;
    }

    // Generation from queued codes always uses random picks and difficulty-driven sizing, whatever
    // was set before.
    traversingMode = TraversingMode.RandomPick;
    generateMode = GenerateMode.BasedOnDifficulty;

    int target = 0;

    while (true)
    {
      // One consumed code per pass goes back into backup, behind any codes still waiting.
      if (tempbackup.Count > 0)
      {
        backup.Enqueue(tempbackup.Dequeue());
      }

      // rdy is called when isNewGame is set and backup holds fewer than 40 codes (fewer than 20
      // when zenDiff is 2). isNewGame is cleared at once, so it fires once each time the flag is
      // set. With prepareArcade's 66 codes, and ignoring codes coming back through tempbackup,
      // this happens after 27 stages have been built.
      if (backup.Count < 40 && GameObjectHelper.Instance.zenDiff != 2 && isNewGame)
      {
        isFirstTime = false;
        isNewGame = false;
        rdy();
      }
      else if (backup.Count < 20 && GameObjectHelper.Instance.zenDiff == 2 && isNewGame)
      {
        isFirstTime = false;
        isNewGame = false;
        rdy();
      }
      else if (backup.Count <= 0)
      {
        // Nothing to generate: poll again in half a second.
        yield return new WaitForSeconds(.5f);
      }
      else
      {
        difficulty = backup.Dequeue();

        // Map the code to a bucket: below 12 to 0, 12-15 to 1, 16-19 to 2, 20-24 to 3; special
        // codes 101-111 to 4, 112-115 to 5, 116-119 to 6, 120-124 to 7. RequestGameStage computes
        // the same buckets, so a stored stage is found where it is later requested.
        if (difficulty < 12)
        {
          target = 0;
        }
        else if (difficulty < 16)
        {
          target = 1;
        }
        else if (difficulty < 20)
        {
          target = 2;
        }
        else if (difficulty < 25)
        {
          target = 3;
        }
        else if (difficulty > 100 && difficulty < 112)
        {
          target = 4;
        }
        else if (difficulty > 100 && difficulty < 116)
        {
          target = 5;
        }
        else if (difficulty > 100 && difficulty < 120)
        {
          target = 6;
        }
        else if (difficulty > 100 && difficulty < 125)
        {
          target = 7;
        }

        // Waits for a full generation run. Its results are left in prepare and stageSize, which
        // the next line reads.
        yield return StartCoroutine("prepareStage2");
        // Snapshot the paths as strings. challenge lists the badges of the non-empty paths in
        // order, and color repeats each path's colour once per badge, so the two strings align
        // entry by entry.
        StageDefinition tempDef = new StageDefinition { challenge = Instance.JoinAllChallenge(), color = Instance.JoinAllColor(), stageSize = Instance.stageSize, difficulty = difficulty };
        stage[target].stageDefinition.Add(tempDef);
      }
    }
  }

  /// <summary>
  /// Coroutine form of prepareStage. It repeats randomStage2 until an attempt passes every check or
  /// 100 attempts have been made. If none passes, the last attempt's paths stay in prepare, and
  /// those are what arcade stores.
  /// </summary>
  IEnumerator prepareStage2()
  {
    isCompleted = false;
    bigAttempt = 0;
    headache = 0;
    backtrack = 0;

    while (!isCompleted && bigAttempt < 100)
    {
      // Clear the previous attempt. In the two automatic modes DifficultyMapper replaces prepare
      // with fresh lists anyway; in Manual mode these lists are reused.
      prepare[0].challenge.Clear();
      prepare[1].challenge.Clear();
      prepare[2].challenge.Clear();

      yield return StartCoroutine("randomStage2");

      List<int> thisSolution = new List<int>();
      thisSolution.AddRange(prepare[0].challenge);
      thisSolution.AddRange(prepare[1].challenge);
      thisSolution.AddRange(prepare[2].challenge);

      if (isCompleted)
      {
        // Reject any attempt where a badge repeats two places later, as in 5,6,5. The check spans
        // path boundaries too, because thisSolution holds the three paths back to back.
        for (int ctr = 2; ctr < thisSolution.Count; ctr++)
        {
          if (thisSolution[ctr] == thisSolution[(ctr - 2)])
          {
            isCompleted = false;
            break;
          }
        }
      }


      if (isCompleted)
      {
        isCompleted = false;
        // Each of the next four checks requires the paths to touch one edge of the board. This one
        // looks for a badge in the top row, 1..x, which is 1 to 4 on a 4 by 5 board.
        for (int ctr = 1; ctr <= stageSize.x; ctr++)
        {
          if (thisSolution.Contains(ctr))
          {
            isCompleted = true;
            break;
          }
        }
      }

      if (isCompleted)
      {
        isCompleted = false;
        // Bottom row: badges above x*(y-1) up to x*y, which is 17 to 20 on a 4 by 5 board.
        for (int ctr = (int)(stageSize.x * stageSize.y); ctr > (int)(stageSize.x * (stageSize.y - 1)); ctr--)
        {
          if (thisSolution.Contains(ctr))
          {
            isCompleted = true;
            break;
          }
        }
      }

      if (isCompleted)
      {
        isCompleted = false;
        // Left column: 1, 1+x, 1+2x and so on, which is 1, 5, 9, 13, 17 on a 4 by 5 board.
        for (int ctr = 1; ctr <= (int)(stageSize.x * stageSize.y); ctr += (int)stageSize.x)
        {
          if (thisSolution.Contains(ctr))
          {
            isCompleted = true;
            break;
          }
        }
      }

      if (isCompleted)
      {
        isCompleted = false;
        // Right column: x, 2x and so on up to x*y, which is 4, 8, 12, 16, 20 on a 4 by 5 board.
        for (int ctr = (int)stageSize.x; ctr <= (int)(stageSize.x * stageSize.y); ctr += (int)stageSize.x)
        {
          if (thisSolution.Contains(ctr))
          {
            isCompleted = true;
            break;
          }
        }
      }
    }

    yield return null;
  }

  /// <summary>
  /// One generation attempt, spread over frames. It sizes the board and path lengths, rebuilds
  /// every cell with its on-board moves, then grows the three paths in turn, one cell per turn,
  /// dropping cells when a path gets stuck. At most 1000 loop steps are taken, and isCompleted is
  /// cleared only when a path cannot find a start cell.
  /// </summary>
  IEnumerator randomStage2()
  {
    //------------------------------Initialize ArcadeList and availablePieces

    if (generateMode == GenerateMode.BasedOnDifficulty || generateMode == GenerateMode.BasedOnBoardSize)
    {
      // Sets stageSize and replaces prepare with new numPiece values and fresh lists, so it must
      // run before cells are built from stageSize.
      DifficultyMapper();
    }

    // Every badge is a candidate start for this attempt.
    availablePieces = new List<int>();


    // The placeholder at index 0 lets ArcadeList[badge] address the cell directly.
    ArcadeList = new List<ArcadeTemplate>();
    ArcadeTemplate temp = new ArcadeTemplate();
    ArcadeList.Add(temp);

    for (int row = 1; row <= stageSize.y; row++)
    {
      for (int col = 1; col <= stageSize.x; col++)
      {
        temp = new ArcadeTemplate();
        temp.badge = ((row - 1) * (int)stageSize.x) + col;
        availablePieces.Add(((row - 1) * (int)stageSize.x) + col);
        // order 10 marks a cell that no path has entered, and each entry by a path lowers it by
        // one. GetFirstMove and the final step of GetNextMove accept only a cell still at 10.
        temp.order = 10;

        //EACH LINE IS A MOVEMENT
        //--------------------------------Left Column
        if (col == 1)
        {
          // Moves are listed only toward neighbours on the board: a left-column cell gets no
          // leftward moves, and a top-row cell no upward ones. Templates built without a direction
          // appear only where row > 1, where a cell above exists.
          temp.availableMovement.Add(new ArcadeDirectionTemplate { direction = ArcadeDirection.Right });
          if (row == 1)
          {
            temp.availableMovement.Add(new ArcadeDirectionTemplate { direction = ArcadeDirection.Bottom });
            temp.availableMovement.Add(new ArcadeDirectionTemplate { direction = ArcadeDirection.BottomRight });
          }
          else if (row == stageSize.y)
          {
            temp.availableMovement.Add(new ArcadeDirectionTemplate());
            temp.availableMovement.Add(new ArcadeDirectionTemplate { direction = ArcadeDirection.TopRight });
          }
          else
          {
            temp.availableMovement.Add(new ArcadeDirectionTemplate { direction = ArcadeDirection.Bottom });
            temp.availableMovement.Add(new ArcadeDirectionTemplate { direction = ArcadeDirection.BottomRight });
            temp.availableMovement.Add(new ArcadeDirectionTemplate());
            temp.availableMovement.Add(new ArcadeDirectionTemplate { direction = ArcadeDirection.TopRight });
          }
        }
        //------------------------------------Right Column
        else if (col == stageSize.x)
        {
          temp.availableMovement.Add(new ArcadeDirectionTemplate { direction = ArcadeDirection.Left });
          if (row == 1)
          {
            temp.availableMovement.Add(new ArcadeDirectionTemplate { direction = ArcadeDirection.Bottom });
            temp.availableMovement.Add(new ArcadeDirectionTemplate { direction = ArcadeDirection.BottomLeft });
          }
          else if (row == stageSize.y)
          {
            temp.availableMovement.Add(new ArcadeDirectionTemplate());
            temp.availableMovement.Add(new ArcadeDirectionTemplate { direction = ArcadeDirection.TopLeft });
          }
          else
          {
            temp.availableMovement.Add(new ArcadeDirectionTemplate { direction = ArcadeDirection.Bottom });
            temp.availableMovement.Add(new ArcadeDirectionTemplate { direction = ArcadeDirection.BottomLeft });
            temp.availableMovement.Add(new ArcadeDirectionTemplate());
            temp.availableMovement.Add(new ArcadeDirectionTemplate { direction = ArcadeDirection.TopLeft });
          }
        }
        //---------------------------------Center
        else
        {
          temp.availableMovement.Add(new ArcadeDirectionTemplate { direction = ArcadeDirection.Left });
          temp.availableMovement.Add(new ArcadeDirectionTemplate { direction = ArcadeDirection.Right });
          if (row == 1)
          {
            temp.availableMovement.Add(new ArcadeDirectionTemplate { direction = ArcadeDirection.Bottom });
            temp.availableMovement.Add(new ArcadeDirectionTemplate { direction = ArcadeDirection.BottomRight });
            temp.availableMovement.Add(new ArcadeDirectionTemplate { direction = ArcadeDirection.BottomLeft });
          }
          else if (row == stageSize.y)
          {
            temp.availableMovement.Add(new ArcadeDirectionTemplate());
            temp.availableMovement.Add(new ArcadeDirectionTemplate { direction = ArcadeDirection.TopRight });
            temp.availableMovement.Add(new ArcadeDirectionTemplate { direction = ArcadeDirection.TopLeft });
          }
          else
          {
            temp.availableMovement.Add(new ArcadeDirectionTemplate { direction = ArcadeDirection.Bottom });
            temp.availableMovement.Add(new ArcadeDirectionTemplate { direction = ArcadeDirection.BottomRight });
            temp.availableMovement.Add(new ArcadeDirectionTemplate { direction = ArcadeDirection.BottomLeft });
            temp.availableMovement.Add(new ArcadeDirectionTemplate());
            temp.availableMovement.Add(new ArcadeDirectionTemplate { direction = ArcadeDirection.TopRight });
            temp.availableMovement.Add(new ArcadeDirectionTemplate { direction = ArcadeDirection.TopLeft });
          }
        }

        ArcadeList.Add(temp);
      }
    }
    ArcadeTemplate current = new ArcadeTemplate();
    int ctr = 0;
    int maxAttempt = 0;
    // Assume success; only a failed start clears this. bigAttempt counts this attempt toward the
    // cap in prepareStage2.
    isCompleted = true;
    bigAttempt++;

    // Run until every path reaches its numPiece or 1000 steps pass. A slot with numPiece 0 counts
    // as full from the start and falls into the PASS branch.
    while ((prepare[0].challenge.Count < prepare[0].numPiece || prepare[1].challenge.Count < prepare[1].numPiece || prepare[2].challenge.Count < prepare[2].numPiece) && maxAttempt < 1000)
    {
      // Once the game is running, yield a frame every third step, spreading the walk over frames.
      // Before rdy, the walk runs without yielding here.
      if (maxAttempt % 3 == 0 && !isFirstTime) yield return null;

      maxAttempt++;
      // ctr advances only after a path gains a cell or is already full, so paths take turns 0, 1,
      // 2, 0 and so on. A path that just dropped a cell keeps the turn until it grows again.
      currentPrepare = ctr % 3;

      //PASS
      if (prepare[currentPrepare].challenge.Count == prepare[currentPrepare].numPiece)
      {
        ctr++;
      }
      //FIRST
      else if (prepare[currentPrepare].challenge.Count == 0)
      {
        // Empty path: pick a random untouched start cell. If none is found, the whole attempt is
        // abandoned; since the path is empty, the Reset below reaches the placeholder at index 0.
        current = GetFirstMove();
        if (current.order == 0)
        {
          ArcadeList[prepare[currentPrepare].challenge.Count].Reset();
          isCompleted = false;
          break;
        }

        ctr++;
      }
      //LAST
      else if (prepare[currentPrepare].challenge.Count == prepare[currentPrepare].numPiece - 1)
      {
        // One cell short of numPiece: the final step accepts only an untouched neighbour and marks
        // it as an end, so every path ends on a cell no other path has entered.
        current = GetNextMove(ArcadeList[prepare[currentPrepare].challenge[prepare[currentPrepare].challenge.Count - 1]].badge, true);
        if (current.order == 0)
        {
          // Dead end: drop the path's last cell and retry from the one before it on this path's
          // next turn. If the dropped cell was the start, the path is empty again and picks a new
          // start.
          ArcadeList[prepare[currentPrepare].challenge[prepare[currentPrepare].challenge.Count - 1]].Reset();
          prepare[currentPrepare].challenge.RemoveAt(prepare[currentPrepare].challenge.Count - 1);
          backtrack += 1;
        }
        else
        {
          ctr++;
        }
      }
      //NORMAL
      else
      {
        // Middle step: any neighbour that is not a path start or end is accepted, so middle cells
        // may be crossed more than once, by the same path or another.
        current = GetNextMove(ArcadeList[prepare[currentPrepare].challenge[prepare[currentPrepare].challenge.Count - 1]].badge);
        if (current.order == 0)
        {
          ArcadeList[prepare[currentPrepare].challenge[prepare[currentPrepare].challenge.Count - 1]].Reset();
          prepare[currentPrepare].challenge.RemoveAt(prepare[currentPrepare].challenge.Count - 1);
          backtrack += 1;
        }
        else
        {
          ctr++;
        }
      }
    }
    if (isCompleted) yield return null;
  }

  /// <summary>
  /// Registers the singleton and gives every bucket an empty list. A second instance only logs an
  /// error, and instance keeps pointing at the first.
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

      stage = GetComponents<StageListController>();

      for (int i = 0; i < stage.Length; i++)
      {
        stage[i].stageDefinition = new List<StageDefinition>();
      }
    }
  }

  void Start()
  {
    // The queues exist only from here on, so prepareArcade, prepareZenHard and the arcade
    // coroutine must not run before Start.
    backup = new Queue<int>();
    tempbackup = new Queue<int>();
    // The prefab's components are indexed with the same bucket numbers as stage, so they must come
    // in the same order.
    predefineStage = predefinePrefab.GetComponents<StageListController>();
  }

  /// <summary>
  /// Counts frenzy time down only while gameState is IN_GAME, using GameObjectHelper's deltaTime.
  /// When time runs out, it starts ChangeBG with OSTArcadeGame, ends frenzy, lowers the level
  /// through ReduceDifficulty and hides the frenzy display.
  /// </summary>
  void Update()
  {
    if (isFrenzy && GameObjectHelper.Instance.gameState == GameState.IN_GAME)
    {
      currentFrenzyTime -= GameObjectHelper.Instance.deltaTime;
      if (currentFrenzyTime <= 0)
      {
        GameObjectHelper.Instance.StartCoroutine("ChangeBG", GameObjectHelper.Instance.OSTArcadeGame);
        isFrenzy = false;
        ReduceDifficulty();
        GameObjectHelper.Instance.showFrenzy(false);
      }
    }
  }

  /// <summary>
  /// Turns difficulty into a board size and three path lengths for one attempt. Special codes above
  /// 100 use the band of the code minus 100, but always take the smaller board of that band.
  /// </summary>
  void DifficultyMapper()
  {
    bool isLevelx = false;
    if (difficulty > 100)
    {
      isLevelx = true;
    }
    // Percent chance that only two paths are used: 160 - 10*difficulty, clamped to 0..100. That is
    // 60 at 10, 50 at 11, 10 at 15, and 0 from 16 up, including every special code.
    int grandmaster = Mathf.Clamp(160 - (difficulty * 10), 0, 100);
    int totalPieces = 0;
    int chance = 0;

    // Keeps stageSize as it is and only draws the total length: from difficulty up to the band's
    // cap, with the cap excluded, then clamped into [difficulty, cap]. At 13 that is Range(13,
    // 16), giving 13 to 15.
    if (generateMode == GenerateMode.BasedOnBoardSize)
    {
      // Reseeds UnityEngine.Random with a value drawn from it.
      Random.seed = Random.Range(0, 10000);
      if (difficulty < 12)
        totalPieces = Mathf.Clamp(Random.Range(difficulty, 12), difficulty, 12);
      else if (difficulty < 16)
        totalPieces = Mathf.Clamp(Random.Range(difficulty, 16), difficulty, 16);
      else if (difficulty < 20)
        totalPieces = Mathf.Clamp(Random.Range(difficulty, 20), difficulty, 20);
      else if (difficulty < 25)
        totalPieces = Mathf.Clamp(Random.Range(difficulty, 25), difficulty, 25);
      else
        totalPieces = Mathf.Clamp(Random.Range(difficulty, 31), difficulty, 31);
    }
    else
    {
      Random.seed = Random.Range(0, 10000);

      if (difficulty < 12 || (difficulty > 100 && difficulty < 112))
      {
        int normalizedDifficulty = difficulty > 100 ? difficulty - 100 : difficulty;
        // Random.Range with ints excludes the upper bound. Difficulty 10 gives Range(10, 12), so
        // 10 or 11 pieces; 11 gives Range(11, 12), always 11. Code 110 normalizes to 10 and
        // behaves the same.
        totalPieces = Random.Range(normalizedDifficulty, Mathf.Clamp(normalizedDifficulty + 2, normalizedDifficulty + 1, 12));
        // Percent chance of the smaller 3x3 board rather than 3x4: 10 at difficulty 10 and 20 at
        // 11. Special codes always take 3x3, whatever the roll.
        chance = (normalizedDifficulty - 9) * 10;
        if (Random.Range(0, 100) < chance || isLevelx)
        {
          stageSize = BoardGrid[0];
        }
        else
        {
          stageSize = BoardGrid[1];
        }
      }
      else if (difficulty < 16 || (difficulty > 100 && difficulty < 116))
      {
        int normalizedDifficulty = difficulty > 100 ? difficulty - 100 : difficulty;
        // Band 12-15: at 14, Range(14, 16) gives 14 or 15 pieces. The chance of 3x4 over 4x4 runs
        // from 0 at 12 to 30 at 15.
        totalPieces = Random.Range(normalizedDifficulty, Mathf.Clamp(normalizedDifficulty + 2, normalizedDifficulty + 1, 16));
        chance = (normalizedDifficulty - 12) * 10;
        if (Random.Range(0, 100) < chance || isLevelx)
        {
          stageSize = BoardGrid[1];
        }
        else
        {
          stageSize = BoardGrid[2];
        }
      }
      else if (difficulty < 20 || (difficulty > 100 && difficulty < 120))
      {
        int normalizedDifficulty = difficulty > 100 ? difficulty - 100 : difficulty;
        // Band 16-19 allows a wider spread: at 17, Range(17, 20) gives 17 to 19 pieces, with a 10
        // percent chance of 4x4 over 4x5.
        totalPieces = Random.Range(normalizedDifficulty, Mathf.Clamp(normalizedDifficulty + 3, normalizedDifficulty + 1, 20));
        chance = (normalizedDifficulty - 16) * 10;
        int temp = Random.Range(0, 100);
        if (temp < chance || isLevelx)
        {
          stageSize = BoardGrid[2];
        }
        else
        {
          stageSize = BoardGrid[3];
        }
      }
      else if (difficulty < 25 || (difficulty > 100 && difficulty < 125))
      {
        int normalizedDifficulty = difficulty > 100 ? difficulty - 100 : difficulty;
        // Band 20-24: at 22, Range(22, 25) gives 22 to 24 pieces, with a 20 percent chance of 4x5
        // over 5x5.
        totalPieces = Random.Range(normalizedDifficulty, Mathf.Clamp(normalizedDifficulty + 3, normalizedDifficulty + 1, 25));
        chance = (normalizedDifficulty - 20) * 10;
        if (Random.Range(0, 100) < chance || isLevelx)
        {
          stageSize = BoardGrid[3];
        }
        else
        {
          stageSize = BoardGrid[4];
        }
      }
      else
      {
        // Codes not caught above, such as 25 and higher, allow up to 30 pieces. The chance of 5x5
        // over 5x6 is (difficulty - 25)*10, and the special-code rule is not applied here.
        totalPieces = Random.Range(difficulty, Mathf.Clamp(difficulty + 3, difficulty + 1, 31));
        chance = (difficulty - 25) * 10;
        if (Random.Range(0, 100) < chance)
        {
          stageSize = BoardGrid[4];
        }
        else
        {
          stageSize = BoardGrid[5];
        }
      }
    }



    // Split totalPieces into three lengths, then deal them to the three path slots in random
    // order.
    List<int> temporaryLevel = new List<int>();

    temporaryLevel.Add(0);
    temporaryLevel.Add(0);
    temporaryLevel.Add(0);

    Random.seed = Random.Range(0, 10000);
    // Two-path split: slot 0 gets nothing, slot 1 gets from 4 up to two thirds of the total, and
    // slot 2 the rest. The division is done in integers before CeilToInt, so with 10 pieces
    // Range(4, 6) gives 4 or 5 and the other path gets 6 or 5.
    if (Random.Range(0, 100) < grandmaster)
    {
      temporaryLevel[0] = 0;
      temporaryLevel[1] = Random.Range(4, Mathf.CeilToInt(totalPieces * 2 / 3));
      temporaryLevel[2] = totalPieces - temporaryLevel[1];
    }
    else
    {
      // Three-path split: slot 0 gets from 4 up to half the total, slot 1 from 3 up to half of
      // what is left, and slot 2 the remainder. With 18 pieces, slot 0 is 4 to 8; if it is 6, slot
      // 1 is Range(3, 6), so 3 to 5, and slot 2 gets 9 down to 7.
      temporaryLevel[0] = Random.Range(4, Mathf.CeilToInt(totalPieces * 1 / 2));
      temporaryLevel[1] = Random.Range(3, Mathf.CeilToInt((totalPieces - temporaryLevel[0]) * 1 / 2));
      temporaryLevel[2] = totalPieces - temporaryLevel[0] - temporaryLevel[1];
    }

    // Draw the three lengths in random order, so which colour is empty or longest varies.
    // riandomChosenLevel[i] becomes prepare[i].numPiece.
    int[] riandomChosenLevel = new int[3];
    int tt = Random.Range(0, temporaryLevel.Count);
    riandomChosenLevel[0] = temporaryLevel[tt];
    temporaryLevel.RemoveAt(tt);
    tt = Random.Range(0, temporaryLevel.Count);
    riandomChosenLevel[1] = temporaryLevel[tt];
    temporaryLevel.RemoveAt(tt);
    tt = Random.Range(0, temporaryLevel.Count);
    riandomChosenLevel[2] = temporaryLevel[tt];
    temporaryLevel.RemoveAt(tt);

    // Replaces the whole array with fresh, empty challenge lists, so values set in the inspector
    // for prepare do not survive an automatic attempt.
    prepare =
    new PreparationTemplate[]{
        new PreparationTemplate { challenge = new List<int>(), numPiece = riandomChosenLevel[0] },
        new PreparationTemplate { challenge = new List<int>(), numPiece = riandomChosenLevel[1] },
        new PreparationTemplate { challenge = new List<int>(), numPiece = riandomChosenLevel[2] }
      };
  }

  /// <summary>
  /// Synchronous counterpart of prepareStage2. It uses the same attempt cap and the same four edge
  /// checks, built on randomStage, but skips the check for a badge repeating two places later and
  /// never yields, so the whole search runs inside one call.
  /// </summary>
  public void prepareStage()
  {
    isCompleted = false;
    bigAttempt = 0;
    headache = 0;
    backtrack = 0;

    while (!isCompleted && bigAttempt < 100)
    {
      prepare[0].challenge.Clear();
      prepare[1].challenge.Clear();
      prepare[2].challenge.Clear();

      // One attempt; afterwards isCompleted is false only if a path could not find a start cell.
      randomStage();

      List<int> thisSolution = new List<int>();
      thisSolution.AddRange(prepare[0].challenge);
      thisSolution.AddRange(prepare[1].challenge);
      thisSolution.AddRange(prepare[2].challenge);


      if (isCompleted)
      {
        isCompleted = false;
        for (int ctr = 1; ctr <= stageSize.x; ctr++)
        {
          if (thisSolution.Contains(ctr))
          {
            isCompleted = true;
            break;
          }
        }
      }

      if (isCompleted)
      {
        isCompleted = false;
        for (int ctr = (int)(stageSize.x * stageSize.y); ctr > (int)(stageSize.x * (stageSize.y - 1)); ctr--)
        {
          if (thisSolution.Contains(ctr))
          {
            isCompleted = true;
            break;
          }
        }
      }

      if (isCompleted)
      {
        isCompleted = false;
        for (int ctr = 1; ctr <= (int)(stageSize.x * stageSize.y); ctr += (int)stageSize.x)
        {
          if (thisSolution.Contains(ctr))
          {
            isCompleted = true;
            break;
          }
        }
      }

      if (isCompleted)
      {
        isCompleted = false;
        for (int ctr = (int)stageSize.x; ctr <= (int)(stageSize.x * stageSize.y); ctr += (int)stageSize.x)
        {
          if (thisSolution.Contains(ctr))
          {
            isCompleted = true;
            break;
          }
        }
      }


    }
  }

  /// <summary>
  /// Same attempt as randomStage2, but with no yielding and a 2000-step cap instead of 1000.
  /// </summary>
  private void randomStage()
  {
    //------------------------------Initialize ArcadeList and availablePieces

    if (generateMode == GenerateMode.BasedOnDifficulty || generateMode == GenerateMode.BasedOnBoardSize)
    {
      DifficultyMapper();
    }

    availablePieces = new List<int>();


    ArcadeList = new List<ArcadeTemplate>();
    ArcadeTemplate temp = new ArcadeTemplate();
    ArcadeList.Add(temp);

    for (int row = 1; row <= stageSize.y; row++)
    {
      for (int col = 1; col <= stageSize.x; col++)
      {
        temp = new ArcadeTemplate();
        temp.badge = ((row - 1) * (int)stageSize.x) + col;
        availablePieces.Add(((row - 1) * (int)stageSize.x) + col);
        temp.order = 10;

        //EACH LINE IS A MOVEMENT
        //--------------------------------Left Column
        if (col == 1)
        {
          temp.availableMovement.Add(new ArcadeDirectionTemplate { direction = ArcadeDirection.Right });
          if (row == 1)
          {
            temp.availableMovement.Add(new ArcadeDirectionTemplate { direction = ArcadeDirection.Bottom });
            temp.availableMovement.Add(new ArcadeDirectionTemplate { direction = ArcadeDirection.BottomRight });
          }
          else if (row == stageSize.y)
          {
            temp.availableMovement.Add(new ArcadeDirectionTemplate());
            temp.availableMovement.Add(new ArcadeDirectionTemplate { direction = ArcadeDirection.TopRight });
          }
          else
          {
            temp.availableMovement.Add(new ArcadeDirectionTemplate { direction = ArcadeDirection.Bottom });
            temp.availableMovement.Add(new ArcadeDirectionTemplate { direction = ArcadeDirection.BottomRight });
            temp.availableMovement.Add(new ArcadeDirectionTemplate());
            temp.availableMovement.Add(new ArcadeDirectionTemplate { direction = ArcadeDirection.TopRight });
          }
        }
        //------------------------------------Right Column
        else if (col == stageSize.x)
        {
          temp.availableMovement.Add(new ArcadeDirectionTemplate { direction = ArcadeDirection.Left });
          if (row == 1)
          {
            temp.availableMovement.Add(new ArcadeDirectionTemplate { direction = ArcadeDirection.Bottom });
            temp.availableMovement.Add(new ArcadeDirectionTemplate { direction = ArcadeDirection.BottomLeft });
          }
          else if (row == stageSize.y)
          {
            temp.availableMovement.Add(new ArcadeDirectionTemplate());
            temp.availableMovement.Add(new ArcadeDirectionTemplate { direction = ArcadeDirection.TopLeft });
          }
          else
          {
            temp.availableMovement.Add(new ArcadeDirectionTemplate { direction = ArcadeDirection.Bottom });
            temp.availableMovement.Add(new ArcadeDirectionTemplate { direction = ArcadeDirection.BottomLeft });
            temp.availableMovement.Add(new ArcadeDirectionTemplate());
            temp.availableMovement.Add(new ArcadeDirectionTemplate { direction = ArcadeDirection.TopLeft });
          }
        }
        //---------------------------------Center
        else
        {
          temp.availableMovement.Add(new ArcadeDirectionTemplate { direction = ArcadeDirection.Left });
          temp.availableMovement.Add(new ArcadeDirectionTemplate { direction = ArcadeDirection.Right });
          if (row == 1)
          {
            temp.availableMovement.Add(new ArcadeDirectionTemplate { direction = ArcadeDirection.Bottom });
            temp.availableMovement.Add(new ArcadeDirectionTemplate { direction = ArcadeDirection.BottomRight });
            temp.availableMovement.Add(new ArcadeDirectionTemplate { direction = ArcadeDirection.BottomLeft });
          }
          else if (row == stageSize.y)
          {
            temp.availableMovement.Add(new ArcadeDirectionTemplate());
            temp.availableMovement.Add(new ArcadeDirectionTemplate { direction = ArcadeDirection.TopRight });
            temp.availableMovement.Add(new ArcadeDirectionTemplate { direction = ArcadeDirection.TopLeft });
          }
          else
          {
            temp.availableMovement.Add(new ArcadeDirectionTemplate { direction = ArcadeDirection.Bottom });
            temp.availableMovement.Add(new ArcadeDirectionTemplate { direction = ArcadeDirection.BottomRight });
            temp.availableMovement.Add(new ArcadeDirectionTemplate { direction = ArcadeDirection.BottomLeft });
            temp.availableMovement.Add(new ArcadeDirectionTemplate());
            temp.availableMovement.Add(new ArcadeDirectionTemplate { direction = ArcadeDirection.TopRight });
            temp.availableMovement.Add(new ArcadeDirectionTemplate { direction = ArcadeDirection.TopLeft });
          }
        }

        ArcadeList.Add(temp);
      }
    }
    ArcadeTemplate current = new ArcadeTemplate();
    int ctr = 0;
    int maxAttempt = 0;
    isCompleted = true;
    bigAttempt++;

    while ((prepare[0].challenge.Count < prepare[0].numPiece || prepare[1].challenge.Count < prepare[1].numPiece || prepare[2].challenge.Count < prepare[2].numPiece) && maxAttempt < 2000)
    {
      maxAttempt++;
      currentPrepare = ctr % 3;

      //PASS
      if (prepare[currentPrepare].challenge.Count == prepare[currentPrepare].numPiece)
      {
        ctr++;
      }
      //FIRST
      else if (prepare[currentPrepare].challenge.Count == 0)
      {
        current = GetFirstMove();
        if (current.order == 0)
        {
          ArcadeList[prepare[currentPrepare].challenge.Count].Reset();
          isCompleted = false;
          break;
        }

        ctr++;
      }
      //LAST
      else if (prepare[currentPrepare].challenge.Count == prepare[currentPrepare].numPiece - 1)
      {
        current = GetNextMove(ArcadeList[prepare[currentPrepare].challenge[prepare[currentPrepare].challenge.Count - 1]].badge, true);
        if (current.order == 0)
        {
          ArcadeList[prepare[currentPrepare].challenge[prepare[currentPrepare].challenge.Count - 1]].Reset();
          prepare[currentPrepare].challenge.RemoveAt(prepare[currentPrepare].challenge.Count - 1);
          backtrack++;
        }
        else
        {
          ctr++;
        }
      }
      //NORMAL
      else
      {
        current = GetNextMove(ArcadeList[prepare[currentPrepare].challenge[prepare[currentPrepare].challenge.Count - 1]].badge);
        if (current.order == 0)
        {
          ArcadeList[prepare[currentPrepare].challenge[prepare[currentPrepare].challenge.Count - 1]].Reset();
          prepare[currentPrepare].challenge.RemoveAt(prepare[currentPrepare].challenge.Count - 1);
          backtrack++;
        }
        else
        {
          ctr++;
        }
      }
    }
  }

  /// <summary>
  /// Joins badges with '#': [3, 7, 8] gives '3#7#8'. A list with fewer than two entries gives an
  /// empty string.
  /// </summary>
  public string JoinChallenge(List<int> data)
  {
    string result = string.Empty;
    if (data.Count >= 2)
    {
      for (int ctr = 0; ctr < data.Count - 1; ctr++)
      {
        result += data[ctr].ToString() + "#";
      }
      result += data[data.Count - 1];
    }

    return result;
  }

  /// <summary>
  /// Repeats ColorList[idx] count times, joined with '#': count 3 and idx 0 give
  /// 'green#green#green'. A count of 0 or 1 still yields one name, because the last name is always
  /// appended.
  /// </summary>
  public string JoinColor(int count, int idx)
  {
    string result = string.Empty;
    for (int ctr = 0; ctr < count - 1; ctr++)
    {
      result += ColorList[idx] + "#";
    }
    result += ColorList[idx];

    return result;
  }

  /// <summary>
  /// Concatenates the non-empty paths in slot order with '#' between them: [1,2,6], [] and [9,10]
  /// give '1#2#6#9#10'. At least one path must be non-empty, because the trailing '#' is removed
  /// with Remove(Length - 1).
  /// </summary>
  public string JoinAllChallenge()
  {
    string result = string.Empty;
    for (int ctr = 0; ctr < prepare.Length; ctr++)
    {
      if (prepare[ctr].challenge.Count > 0)
      {
        result += JoinChallenge(prepare[ctr].challenge) + "#";
      }
    }
    result = result.Remove(result.Length - 1);

    return result;
  }

  /// <summary>
  /// Same layout as JoinAllChallenge but with colour names, using each path's slot index. The
  /// example above gives 'green#green#green#red#red'.
  /// </summary>
  public string JoinAllColor()
  {
    string result = string.Empty;
    for (int ctr = 0; ctr < prepare.Length; ctr++)
    {
      if (prepare[ctr].challenge.Count > 0)
      {
        result += JoinColor(prepare[ctr].challenge.Count, ctr) + "#";
      }
    }
    result = result.Remove(result.Length - 1);

    return result;
  }


  /// <summary>
  /// Draws random badges from availablePieces until one is still untouched (order 10). That cell is
  /// marked as a path start (isPioneer), its order is lowered, and its badge is appended to the
  /// current path. On failure it returns a fresh template, and callers detect this by testing order
  /// for 0.
  /// </summary>
  public ArcadeTemplate GetFirstMove()
  {
    int temp;
    ArcadeTemplate result = new ArcadeTemplate();

    bool found = false;

    // Stops once fewer than two badges remain, so the last remaining badge is never tried as a
    // start.
    while (availablePieces.Count >= 2 && !found)
    {
      temp = Random.Range(0, availablePieces.Count);
      if (ArcadeList[availablePieces[temp]].order == 10)
      {
        result = ArcadeList[availablePieces[temp]];
        result.order--;
        result.isPioneer = true;
        prepare[currentPrepare].challenge.Add(availablePieces[temp]);
        found = true;
      }
      // Removed whether or not the draw succeeded, so no badge is drawn twice and the loop always
      // ends.
      availablePieces.RemoveAt(temp);
    }

    return result;
  }

  /// <summary>
  /// Extends the current path from cell last by consuming that cell's listed exits one at a time.
  /// Each tried exit is stamped with the path's colour and owner, then moved from availableMovement
  /// to prisonedMovement, even when its target is refused; later calls on the same cell draw only
  /// from exits still listed. Returns the accepted neighbour, or a fresh template when every exit
  /// is spent.
  /// </summary>
  public ArcadeTemplate GetNextMove(int last, bool isLast = false)
  {
    ArcadeTemplate lastArcade = ArcadeList[last];
    if (!isLast)
    {
      ArcadeTemplate result = new ArcadeTemplate();
      bool newMove = false;

      while (lastArcade.availableMovement.Count > 0 && !newMove)
      {
        int opt;

        if (traversingMode == TraversingMode.RandomPick)
        {
          opt = Random.Range(0, lastArcade.availableMovement.Count);
        }
        else
        {
          opt = lastArcade.TraverseMaxOrder();
        }

        ArcadeDirectionTemplate direction = lastArcade.availableMovement[opt];
        direction.color = ColorList[currentPrepare];
        direction.owner = lastArcade;
        lastArcade.availableMovement.RemoveAt(opt);
        lastArcade.prisonedMovement.Add(direction);
        // The target comes from badge arithmetic: on a 4-wide board, BottomRight from cell 6 gives
        // 6 + 5 = 11.
        result = ArcadeList[lastArcade.badge + DirectionToInt(direction)];

        // Middle steps refuse only path starts and ends; each refusal is counted in headache.
        if (!result.isPioneer)
        {
          result.order--;
          prepare[currentPrepare].challenge.Add(result.badge);
          result.PrisonDirection(direction);
          newMove = true;
        }
        else
        {
          headache++;
        }
      }

      if (newMove)
        return result;
      else
        return new ArcadeTemplate();
    }
    else
    {
      ArcadeTemplate result = new ArcadeTemplate();
      bool newMove = false;

      while (lastArcade.availableMovement.Count > 0 && !newMove)
      {
        // The final step ignores traversingMode and always draws at random.
        int opt = Random.Range(0, lastArcade.availableMovement.Count);
        ArcadeDirectionTemplate direction = lastArcade.availableMovement[opt];
        direction.color = ColorList[currentPrepare];
        direction.owner = lastArcade;
        lastArcade.availableMovement.RemoveAt(opt);
        lastArcade.prisonedMovement.Add(direction);
        result = ArcadeList[lastArcade.badge + DirectionToInt(direction)];

        // Accept only a neighbour that no path has entered yet (order still 10). Anything else is
        // skipped, and the loop tries the next exit.
        if (result.order != 10)
        {
        }
        else
        {
          result.order--;
          result.isPioneer = true;
          prepare[currentPrepare].challenge.Add(result.badge);
          result.PrisonDirection(direction);
          newMove = true;
        }
      }

      if (newMove)
        return result;
      else
        return new ArcadeTemplate();
    }

  }

  /// <summary>
  /// Badge offset of one step on the current board: ±1 horizontally, ±x vertically, and their sums
  /// for diagonals, with 0 for anything else. It reads stageSize, so it must be used with the board
  /// ArcadeList was built for.
  /// </summary>
  public int DirectionToInt(ArcadeDirectionTemplate dir)
  {
    if (dir.direction == ArcadeDirection.Top)
    {
      return -(int)stageSize.x;
    }
    else if (dir.direction == ArcadeDirection.Bottom)
    {
      return (int)stageSize.x;
    }
    else if (dir.direction == ArcadeDirection.Left)
    {
      return -1;
    }
    else if (dir.direction == ArcadeDirection.Right)
    {
      return 1;
    }
    else if (dir.direction == ArcadeDirection.TopLeft)
    {
      return -(int)stageSize.x - 1;
    }
    else if (dir.direction == ArcadeDirection.TopRight)
    {
      return -(int)stageSize.x + 1;
    }
    else if (dir.direction == ArcadeDirection.BottomLeft)
    {
      return (int)stageSize.x - 1;
    }
    else if (dir.direction == ArcadeDirection.BottomRight)
    {
      return (int)stageSize.x + 1;
    }
    else
      return 0;
  }

  /// <summary>
  /// The two prepared flags are set when prepareZenHard or prepareArcade finishes queuing.
  /// isNewGame is read and cleared by arcade and lets it call rdy once the queue has shrunk enough.
  /// </summary>
  public static bool isZenHardPrepared = false;
  public static bool isArcadePrepared = false;
  public static bool isNewGame = false;
  /// <summary>
  /// Resets every per-session counter, streak and frenzy state before a game, hiding the frenzy
  /// display first if it is still on. The time-limit label is shown only when timeExtenderMaster is
  /// 1; the usage counter is zeroed either way.
  /// </summary>
  public void prepareGameStage()
  {
    GameStageController.Instance.currentStageTimes = 0;
    solutionUsage = 0;
    GameObjectHelper.Instance.limitSolutionText.alpha = 0f;
    skipUsage = 0;
    if (GameData.Instance.data.timeExtenderMaster == 1)
    {
      timeExtenderUsage = 0;
      GameObjectHelper.Instance.limitTimeText.alpha = 1f;
    }
    else
    {
      timeExtenderUsage = 0;
      GameObjectHelper.Instance.limitTimeText.alpha = 0f;
    }
    solutionNum = 0;
    total = 0;
    repeatNum = 0;
    pieceCount = 0;
    if (Instance.isFrenzy)
    {
      GameObjectHelper.Instance.showFrenzy(false);
    }
    isFrenzy = false;
    frenzyNum = 0;
    frenzySessionCount = 0;
    challengeCount = 0;
    GameStageController.Instance.maxPerfectStreak = 0;
    GameStageController.Instance.perfectStreak = 0;
    GameStageController.Instance.perfectCount = 0;
    GameStageController.Instance.greatCount = 0;
    GameStageController.Instance.coolCount = 0;
    GameStageController.Instance.isAlarmFinished = false;
  }

  /// <summary>
  /// Steps currentDifficulty back after frenzy according to frenzyPieceCount: no drop below 40, one
  /// below 65, two below 85, otherwise three. The result is always clamped to 10..24, so at 18 with
  /// 70 pieces it becomes 16.
  /// </summary>
  public void ReduceDifficulty()
  {
    if (frenzyPieceCount < 40)
    {
      currentDifficulty = Mathf.Clamp(currentDifficulty, 10, 24);
    }
    else if (frenzyPieceCount < 65)
    {
      currentDifficulty = Mathf.Clamp(currentDifficulty - 1, 10, 24);
    }
    else if (frenzyPieceCount < 85)
    {
      currentDifficulty = Mathf.Clamp(currentDifficulty - 2, 10, 24);
    }
    else
    {
      currentDifficulty = Mathf.Clamp(currentDifficulty - 3, 10, 24);
    }
  }

  /// <summary>
  /// Sets the starting level, ceiling and repeat count for a mode: -1 gives 10 to 19 with 2 stages
  /// per level, 0 gives 11 to 15 with 7, 1 gives 16 to 19 with 9, and 2 gives 20 to 24 with 7.
  /// Types 0 to 2 also show type + 1 difficulty pins and pass that count to
  /// EvenDistributionFromCenter to place them; other values change nothing.
  /// </summary>
  public void adjustDiff(int type)
  {
    if (type == -1)
    {
      REPEAT_REQUIRED = 2;
      currentDifficulty = 10;
      maxDifficulty = 19;
    }
    else if (type == 0)
    {
      REPEAT_REQUIRED = 7;
      currentDifficulty = 11;
      maxDifficulty = 15;
      GameObjectHelper.Instance.difficultyPin[0].alpha = 1;
      GameObjectHelper.Instance.difficultyPin[1].alpha = 0;
      GameObjectHelper.Instance.difficultyPin[2].alpha = 0;
      for (int i = 0; i < GameObjectHelper.Instance.difficultyPin.Length; i++)
      {
        GameObjectHelper.Instance.difficultyPin[i].transform.localPosition = new Vector3(SelvilinUtility.EvenDistributionFromCenter(35f, i, 1), 0, 0);
      }
    }
    else if (type == 1)
    {
      REPEAT_REQUIRED = 9;
      currentDifficulty = 16;
      maxDifficulty = 19;
      GameObjectHelper.Instance.difficultyPin[0].alpha = 1;
      GameObjectHelper.Instance.difficultyPin[1].alpha = 1;
      GameObjectHelper.Instance.difficultyPin[2].alpha = 0;
      for (int i = 0; i < GameObjectHelper.Instance.difficultyPin.Length; i++)
      {
        GameObjectHelper.Instance.difficultyPin[i].transform.localPosition = new Vector3(SelvilinUtility.EvenDistributionFromCenter(35f, i, 2), 0, 0);
      }
    }
    else if (type == 2)
    {
      REPEAT_REQUIRED = 7;
      currentDifficulty = 20;
      maxDifficulty = 24;
      GameObjectHelper.Instance.difficultyPin[0].alpha = 1;
      GameObjectHelper.Instance.difficultyPin[1].alpha = 1;
      GameObjectHelper.Instance.difficultyPin[2].alpha = 1;
      for (int i = 0; i < GameObjectHelper.Instance.difficultyPin.Length; i++)
      {
        GameObjectHelper.Instance.difficultyPin[i].transform.localPosition = new Vector3(SelvilinUtility.EvenDistributionFromCenter(35f, i, 3), 0, 0);
      }
    }
  }

  public int[] FRENZY_PIECE_REQUIRED = new int[] { 60, 100 };

  /// <summary>
  /// Advances the level and loads the next stage into GameStageController. repeatNum counts stages
  /// served at the current level: with REPEAT_REQUIRED 2 starting at 10, calls one and two serve
  /// 10, and call three raises the level to 11 and restarts the count at 1. The level never passes
  /// maxDifficulty. With special set, the bucket moves up by 4 and the code by 100.
  /// </summary>
  public void RequestGameStage(bool special = false)
  {
    mult = 1;
    if (repeatNum >= REPEAT_REQUIRED)
    {
      if (currentDifficulty < maxDifficulty)
      {
        currentDifficulty++;
      }

      repeatNum = 0;
    }

    repeatNum++;

    total++;

    int target = 0;

    if (currentDifficulty < 12 || (currentDifficulty > 100 && currentDifficulty < 112))
    {
      target = 0;
    }
    else if (currentDifficulty < 16 || (currentDifficulty > 100 && currentDifficulty < 116))
    {
      target = 1;
    }
    else if (currentDifficulty < 20 || (currentDifficulty > 100 && currentDifficulty < 120))
    {
      target = 2;
    }
    else if (currentDifficulty < 25 || (currentDifficulty > 100 && currentDifficulty < 125))
    {
      target = 3;
    }

    int tempDiff = 0;

    if (special)
    {
      target += 4;
      tempDiff = currentDifficulty + 100;
    }
    else
    {
      tempDiff = currentDifficulty;
    }

    StageDefinition gmd = null;

    // Take a generated stage with exactly this code and remove it so it is served once. The code
    // is queued in tempbackup so arcade builds a replacement.
    int idx = Instance.stage[target].stageDefinition.FindIndex(x => x.difficulty == tempDiff);
    if (idx != -1)
    {
      gmd = Instance.stage[target].stageDefinition[idx];
      Instance.stage[target].stageDefinition.RemoveAt(idx);
      tempbackup.Enqueue(tempDiff);
    }
    else
    {
      // None ready: pick a random predefined stage with this code. If there is none,
      // Random.Range(0, 0) returns 0 and the bucket's first predefined stage is used.
      var coolList = Instance.predefineStage[target].stageDefinition.FindAll(x => x.difficulty == tempDiff);
      int i = Random.Range(0, coolList.Count);
      gmd = coolList.Count > 0 ? coolList[i] : Instance.predefineStage[target].stageDefinition[i];
    }

    GameStageController.Instance.stageChallenge = gmd.challenge;
    GameStageController.Instance.stageColor = gmd.color;
    GameStageController.Instance.stageSize = gmd.stageSize;

    // Challenge bonus: mult becomes 2, with a sound and a one-second flare, when level 14-15 got
    // the 3x4 board or level 17-19 got the 4x4 board. For normal codes, DifficultyMapper picks
    // these smaller boards only 20 to 30 and 10 to 30 percent of the time. Every other case sets
    // mult to 1 and hides the challenge display.
    if (currentDifficulty < 14)
    {
      mult = 1;
      GameObjectHelper.Instance.showChallengeAlpha(false);
    }
    else if (currentDifficulty < 16)
    {
      if (GameStageController.Instance.stageSize == BoardGrid[1])
      {
        mult = 2;
        if (!GameObjectHelper.Instance.sound.mute) GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.challengeSound);
        GameObject flare = Instantiate(GameObjectHelper.Instance.ChallengeFlare, Vector3.zero, Quaternion.identity) as GameObject;
        flare.transform.parent = GameObjectHelper.Instance.PerfectGreatCoolContainer;
        flare.transform.localPosition = new Vector3(0, 650, 0);
        Destroy(flare, 1f);
        GameObjectHelper.Instance.showChallengeAlpha(true);
      }
      else
      {
        mult = 1;
        GameObjectHelper.Instance.showChallengeAlpha(false);
      }
    }
    else if (currentDifficulty < 20 && currentDifficulty != 16)
    {
      if (GameStageController.Instance.stageSize == BoardGrid[2])
      {
        mult = 2;
        if (!GameObjectHelper.Instance.sound.mute) GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.challengeSound);
        GameObject flare = Instantiate(GameObjectHelper.Instance.ChallengeFlare, Vector3.zero, Quaternion.identity) as GameObject;
        flare.transform.parent = GameObjectHelper.Instance.PerfectGreatCoolContainer;
        flare.transform.localPosition = new Vector3(0, 650, 0);
        Destroy(flare, 1f);
        GameObjectHelper.Instance.showChallengeAlpha(true);
      }
      else
      {
        mult = 1;
        GameObjectHelper.Instance.showChallengeAlpha(false);
      }
    }
    else
    {
      mult = 1;
      GameObjectHelper.Instance.showChallengeAlpha(false);
    }

    // Early catch-up: on the first stage of a level at 13 or below, once pieceCount exceeds 200,
    // there is a chance of 170 - 10*level (70 percent at 10, 40 at 13) of adding an extra repeat.
    // The level then rises one stage sooner.
    if (currentDifficulty <= 13 && repeatNum == 1 && pieceCount > 200)
    {
      Random.seed = Random.Range(0, 10000);
      int chance = 170 - (currentDifficulty * 10);
      if (Random.Range(0, 100) < chance)
      {
        repeatNum++;
      }
    }
  }

  /// <summary>
  /// Read by ReduceDifficulty when frenzy time runs out.
  /// </summary>
  public int frenzyPieceCount;
  /// <summary>
  /// Seconds of frenzy left, counted down in Update.
  /// </summary>
  public float currentFrenzyTime;
  public StageListController frenzyStageList;

  /// <summary>
  /// Loads a random frenzy stage and swaps two of its three colours, chosen by dropping one colour
  /// at random. The swap goes through a placeholder: with 'red' dropped, green becomes 'nothing',
  /// orange becomes green, then 'nothing' becomes orange. Replacing directly would merge the two
  /// colours, and the colour string must not already contain 'nothing'. mult is reset to 1, and
  /// total counts the frenzy stage.
  /// </summary>
  public void RequestFrenzy()
  {
    mult = 1;
    GameObjectHelper.Instance.showChallengeAlpha(false);

    Random.seed = Random.Range(0, 10000);
    int rand = Random.Range(0, frenzyStageList.stageDefinition.Count);
    GameStageController.Instance.stageChallenge = frenzyStageList.stageDefinition[rand].challenge;
    GameStageController.Instance.stageColor = frenzyStageList.stageDefinition[rand].color;
    List<string> tempColor = new List<string> { "green", "red", "orange" };
    tempColor.RemoveAt(Random.Range(0, 3));
    GameStageController.Instance.stageColor = GameStageController.Instance.stageColor.Replace(tempColor[0], "nothing");
    GameStageController.Instance.stageColor = GameStageController.Instance.stageColor.Replace(tempColor[1], tempColor[0]);
    GameStageController.Instance.stageColor = GameStageController.Instance.stageColor.Replace("nothing", tempColor[1]);
    GameStageController.Instance.stageSize = frenzyStageList.stageDefinition[rand].stageSize;
    total++;
  }

  public int frenzySessionCount;
  public int skipUsage;
  public int timeExtenderUsage;
  public int solutionNum;
  public int repeatNum;
  public int currentDifficulty;
  public int maxDifficulty;
  public int total;
  public int challengeCount;
  /// <summary>
  /// Compared against 200 in RequestGameStage to allow early level increases.
  /// </summary>
  public float pieceCount;
  public bool isFrenzy;
  public int frenzyNum;
  public int solutionUsage;
  /// <summary>
  /// Multiplier chosen per stage by RequestGameStage: 2 on a challenge board, otherwise 1.
  /// </summary>
  public int mult = 1;

  /// <summary>
  /// Starts play once enough stages exist. It puts the board panels back at their starting scale
  /// and position, clears both boards, and plays the white, grey and black tweens in reverse with
  /// delays of 0.45, 0.3 and 0.15 seconds. It then serves the first stage, updates play statistics,
  /// loads the stage with a 60-second timer and schedules the camera tween.
  /// </summary>
  public void rdy()
  {
    GameObjectHelper.Instance.PiecePanel.localScale =
    GameObjectHelper.Instance.DummyLinePanel.localScale =
    GameObjectHelper.Instance.CheckerPanel.localScale = Vector3.one;
    GameObjectHelper.Instance.PiecePanel.localPosition =
    GameObjectHelper.Instance.DummyLinePanel.localPosition =
    GameObjectHelper.Instance.CheckerPanel.localPosition = new Vector3(750, 1050, 0);

    GameObjectHelper.Instance.SubDummyLinePanel.localScale =
    GameObjectHelper.Instance.SubDummyLinePanel2.localScale =
    GameObjectHelper.Instance.SubPiecePanel.localScale =
    GameObjectHelper.Instance.SubPiecePanel2.localScale =
    GameObjectHelper.Instance.SubCheckerPanel.localScale =
    GameObjectHelper.Instance.SubCheckerPanel2.localScale =
    GameObjectHelper.Instance.SubDummyLinePanel.localPosition =
    GameObjectHelper.Instance.SubDummyLinePanel2.localPosition =
    GameObjectHelper.Instance.SubPiecePanel.localPosition =
    GameObjectHelper.Instance.SubPiecePanel2.localPosition =
    GameObjectHelper.Instance.SubCheckerPanel.localPosition =
    GameObjectHelper.Instance.SubCheckerPanel2.localPosition = Vector3.one;

    GameObjectHelper.Instance.SubDummyLinePanel.localPosition =
    GameObjectHelper.Instance.SubPiecePanel.localPosition =
    GameObjectHelper.Instance.SubCheckerPanel.localPosition = Vector3.zero;

    GameObjectHelper.Instance.SubDummyLinePanel2.localPosition =
    GameObjectHelper.Instance.SubPiecePanel2.localPosition =
    GameObjectHelper.Instance.SubCheckerPanel2.localPosition = new Vector3(1125, 0, 0);

    GameObjectHelper.Instance.ClearBoard0();
    GameObjectHelper.Instance.ClearBoard1();

    print("ARCADE READY :)");

    GameObjectHelper.Instance.White1Rot.enabled = GameObjectHelper.Instance.White1Pos.enabled = GameObjectHelper.Instance.White2Rot.enabled = GameObjectHelper.Instance.White2Pos.enabled = true;
    GameObjectHelper.Instance.White1Rot.delay = GameObjectHelper.Instance.White1Pos.delay = GameObjectHelper.Instance.White2Rot.delay = GameObjectHelper.Instance.White2Pos.delay = .45f;
    GameObjectHelper.Instance.White1Rot.duration = GameObjectHelper.Instance.White1Pos.duration = GameObjectHelper.Instance.White2Rot.duration = GameObjectHelper.Instance.White2Pos.duration = .5f;

    GameObjectHelper.Instance.White1Rot.PlayReverse();
    GameObjectHelper.Instance.White2Rot.PlayReverse();

    GameObjectHelper.Instance.White1Pos.PlayReverse();
    GameObjectHelper.Instance.White2Pos.PlayReverse();

    GameObjectHelper.Instance.Grey1Rot.enabled = GameObjectHelper.Instance.Grey1Pos.enabled = GameObjectHelper.Instance.Grey2Rot.enabled = GameObjectHelper.Instance.Grey2Pos.enabled = true;
    GameObjectHelper.Instance.Grey1Rot.delay = GameObjectHelper.Instance.Grey1Pos.delay = GameObjectHelper.Instance.Grey2Rot.delay = GameObjectHelper.Instance.Grey2Pos.delay = .3f;
    GameObjectHelper.Instance.Grey1Rot.duration = GameObjectHelper.Instance.Grey1Pos.duration = GameObjectHelper.Instance.Grey2Rot.duration = GameObjectHelper.Instance.Grey2Pos.duration = .5f;

    GameObjectHelper.Instance.Grey1Rot.PlayReverse();
    GameObjectHelper.Instance.Grey2Rot.PlayReverse();

    GameObjectHelper.Instance.Grey1Pos.PlayReverse();
    GameObjectHelper.Instance.Grey2Pos.PlayReverse();

    GameObjectHelper.Instance.Black1Rot.enabled = GameObjectHelper.Instance.Black1Pos.enabled = GameObjectHelper.Instance.Black2Rot.enabled = GameObjectHelper.Instance.Black2Pos.enabled = true;
    GameObjectHelper.Instance.Black1Rot.delay = GameObjectHelper.Instance.Black1Pos.delay = GameObjectHelper.Instance.Black2Rot.delay = GameObjectHelper.Instance.Black2Pos.delay = .15f;
    GameObjectHelper.Instance.Black1Rot.duration = GameObjectHelper.Instance.Black1Pos.duration = GameObjectHelper.Instance.Black2Rot.duration = GameObjectHelper.Instance.Black2Pos.duration = .5f;

    GameObjectHelper.Instance.Black1Rot.PlayReverse();
    GameObjectHelper.Instance.Black2Rot.PlayReverse();

    GameObjectHelper.Instance.Black1Pos.PlayReverse();
    GameObjectHelper.Instance.Black2Pos.PlayReverse();

    // Serving the first stage also increments total, which LoadStage receives below.
    ArcadeGenerator.Instance.RequestGameStage();

    // A retry does not count as a new arcade play; it only clears the retry flag. Otherwise, in
    // arcade mode, arcadeCount rises, achievements 36 to 38 get progress, 35 to 38 unlock at 1,
    // 20, 100 and 500 plays, and the data is saved.
    if (!GameObjectHelper.Instance.isRetrying)
    {
      if (GameObjectHelper.Instance.gameMode == GameMode.Arcade)
      {
        GameData.Instance.data.arcadeCount++;

        Achievement.Increment(36, 1);
        Achievement.Increment(37, 1);
        Achievement.Increment(38, 1);

        if (GameData.Instance.data.arcadeCount >= 1)
        {
          Achievement.Unlock(35);
        }
        if (GameData.Instance.data.arcadeCount >= 20)
        {
          Achievement.Unlock(36);
        }
        if (GameData.Instance.data.arcadeCount >= 100)
        {
          Achievement.Unlock(37);
        }
        if (GameData.Instance.data.arcadeCount >= 500)
        {
          Achievement.Unlock(38);
        }

        GameData.Instance.Save();
      }
    }
    else
    {
      GameObjectHelper.Instance.isRetrying = false;
    }

    // Zen statistics are recorded on every start, retries included.
    if (GameObjectHelper.Instance.gameMode == GameMode.Zen)
    {
      GameData.Instance.data.totalZenPlayed++;

      GameData.Instance.data.lastZenDiff = GameObjectHelper.Instance.zenDiff;
    }

    GameStageController.Instance.LoadStage(ArcadeGenerator.Instance.total);
    GameStageController.Instance.currentStageTimes = 0;
    GameStageController.Instance.stageTime = ARCADE_GAME_TIME;
    if (GameObjectHelper.Instance.gameMode == GameMode.Arcade) GameObjectHelper.Instance.HomeArcade.SetActive(false);
    // The camera tween runs at 0.55 s, after the panel tweens have begun. With timeExtenderMaster
    // at 1 in arcade mode, the time extender fires on its own at 1.2 s.
    GameObjectHelper.Instance.Invoke("tweenCam", .55f);
    if (GameData.Instance.data.timeExtenderMaster == 1 && GameObjectHelper.Instance.gameMode == GameMode.Arcade)
    {
      GameObjectHelper.Instance.timeExtender.Invoke("use", 1.2f);
    }
  }
}
