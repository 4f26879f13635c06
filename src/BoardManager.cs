/*
 * Builds a letter grid from the level's word rows and keeps two views of it in step: a row/column
 * array of Letter references and the lists of normal and rock letters. Each frame, Update
 * re-places letters, drops letters into empty cells below when gravity is on, re-highlights
 * horizontal runs found in the level dictionary, then checks the win rule. Player and booster
 * actions (swaps, bombs, rockets, flipping, collecting or committing a word) edit the array and
 * lists directly and set letter flags. The fall and match passes wait while any of those flags
 * show motion. The pulse checks hand off to a backend callback and show the result after a fixed
 * delay.
 */
using DG.Tweening;
using Firebase.Database;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Singleton that owns board state; other managers reach it through BoardManager.instance.
/// </summary>
public class BoardManager : SingletonMonoBehaviour<BoardManager>
{
    public GameObject prefabLine;
    public GameObject prefabLetter;
    public GameObject objLetterContainer;
    public GameObject objBackground;

    [Header("Controllers")]
    public WordFoundEffect wordFoundEffect;
    public TextMeshProUGUI txtDebug;

    /// <summary>
    /// Indexed [row, col] with row 0 at the top; a null cell is empty, and every cell read by
    /// position goes through this array.
    /// </summary>
    public Letter[,] arrLetters;
    /// <summary>
    /// Records why a cell became empty (collected, cleared by the player, or vacated by a fall);
    /// CheckFallLetters reads it to decide whether a falling letter gains value.
    /// </summary>
    public LetterStatus[,] arrLetterStatus;

    public GameObject scoreTarget;

    [Header("Game variables")]
    public List<Letter> listLetters = new List<Letter>();
    /// <summary>
    /// Rock letters, including letters turned to rock by FlipWord or FlipLetter.
    /// </summary>
    public List<Letter> listRockLetters = new List<Letter>();

    /// <summary>
    /// Stays false while Init rebuilds the board, so Update skips its passes until the grid arrays
    /// exist.
    /// </summary>
    bool isGameReady = false;
    /// <summary>
    /// Seconds to wait after a backend pulse result arrives before showing it.
    /// </summary>
    public float delayShowCheckResult = 4f;
    /// <summary>
    /// When true, Update snaps every letter to its grid position each frame, so spacing changes in
    /// GameConfigs show at once.
    /// </summary>
    public bool isDynamicSize = true;

    /// <summary>
    /// Set in CreateBoard to centre the grid on the container; GetLetterPosition adds it to every
    /// position.
    /// </summary>
    private Vector2 boardPositionOffset;

    private BoardLettersFlipEffect boardLettersFlipEffect;

    private bool isCollapsingLayout;

    public override void Awake()
    {
        base.Awake();
    }

    // Start is called before the first frame update
    public override void Start()
    {
        // Init builds the board before the flip effect is fetched, so nothing in Init may use
        // boardLettersFlipEffect.
        Init();

        boardLettersFlipEffect = gameObject.GetComponent<BoardLettersFlipEffect>();

        var t = objBackground.transform;
        // Scales the background against a 9-column by 8-row base; with 10 columns and 8 rows the x
        // scale grows by 10/9 and y is unchanged.
        t.localScale *= new Vector2(GameConfigs.instance.gameCols/9f, GameConfigs.instance.gameRows/8f);
    }

    public void Init()
    {
        isGameReady = false;
        // Reset destroys the old letters and calls CreateBoard, so the arrays are rebuilt before
        // isGameReady turns true again.
        Reset();

        if(GameConfigs.instance.isDebugging)
        {
            txtDebug.gameObject.SetActive(true);
        }

        // Multiplies rather than sets the scale, so each call to Init applies boardSize again on
        // top of the current scale.
        transform.localScale *= GameConfigs.instance.boardSize;

        isGameReady = true;
    }

    public void Reset()
    { 
        // Both lists are destroyed and cleared before CreateBoard allocates new arrays, so no old
        // Letter stays referenced.
        foreach (var letter in listLetters)
        {
            letter.Destroy();
        }
        listLetters.Clear();

        foreach (var letter in listRockLetters)
        {
            letter.Destroy();
        }
        listRockLetters.Clear();

        CreateBoard();
    }

    /// <summary>
    /// When true, '-' cells in the level rows become rock letters; when false they stay null in
    /// arrLetters.
    /// </summary>
    private bool isGenerateRockLetter = false;

    /// <summary>
    /// Reads one level string per row and one character per column. The level needs at least
    /// gameRows strings, each at least gameCols long, or the indexing throws.
    /// </summary>
    private void CreateBoard()
    {
        int gameRows = GameConfigs.instance.gameRows;
        int gameCols = GameConfigs.instance.gameCols;
        float lSpace = GameConfigs.instance.letterSpace;
        float lineSpace = GameConfigs.instance.lineSpace;
        arrLetters = new Letter[gameRows, gameCols];
        arrLetterStatus = new LetterStatus[gameRows, gameCols];

        string[] arr = LevelManager.instance.arrLevelWords;

        // Half the grid's span, used to centre it. With letterSpace 1 and 9 columns, xStart is 4,
        // so column 0 sits at x -4 and column 8 at x 4.
        float xStart = lSpace * (gameCols - 1) * 0.5f;
        float yStart = lineSpace * (gameRows - 1) * 0.5f;

        // Y is positive because rows go downward. With lineSpace 1 and 8 rows, row 0 is at y 3.5
        // and row 7 at y -3.5.
        boardPositionOffset = new Vector2(-xStart, yStart);

        for (int row = 0; row < gameRows; row++)
        {
            string word = arr[row];

            for (int col = 0; col < gameCols; col++)
            {
                char c = word[col];
                
                // Any character but '-' becomes a normal letter with status IsNormal.
                if (c != '-')
                {
                    var letter = Instantiate(prefabLetter);
                    letter.name = "Letter_" + c;
                    letter.transform.SetParent(objLetterContainer.transform, false);
                    letter.transform.localScale *= GameConfigs.instance.letterSize;
                    letter.transform.localPosition = GetLetterPosition(row, col);

                    Letter lett = letter.GetComponent<Letter>();
                    lett.SetLetter(c.ToString());
                    lett.row = row;
                    lett.col = col;

                    arrLetters[row, col] = lett;
                    arrLetterStatus[row, col] = LetterStatus.IsNormal;
                    listLetters.Add(lett);
                }
                else if(isGenerateRockLetter)
                {
                    var letter = Instantiate(prefabLetter);
                    letter.name = "Letter_rock";
                    letter.transform.SetParent(objLetterContainer.transform, false);
                    letter.transform.localScale *= GameConfigs.instance.letterSize;
                    letter.transform.localPosition = GetLetterPosition(row, col);

                    Letter lett = letter.GetComponent<Letter>();
                    lett.SetRock(true);
                    lett.row = row;
                    lett.col = col;

                    arrLetters[row, col] = lett;
                    arrLetterStatus[row, col] = LetterStatus.IsRock;
                    listRockLetters.Add(lett);
                }
            }
        }
    }

    // Update is called once per frame
    public override void Update()
    {
        // Both guards must pass; nothing below runs while the game is not Playing or the board is
        // being rebuilt.
        if (GameManager.instance.gameState != GameState.Playing) return;
        if (!isGameReady) return;

        if (isDynamicSize)
        {
            int gameRows = GameConfigs.instance.gameRows;
            int gameCols = GameConfigs.instance.gameCols;

            for (int row = 0; row < gameRows; row++)
            {
                for (int col = 0; col < gameCols; col++)
                {
                    if (arrLetters[row, col] != null)
                    {
                        // Overwrites localPosition every frame from the letter's current row and
                        // col.
                        arrLetters[row, col].transform.localPosition = GetLetterPosition(row, col);
                    }
                }
            }
        }

        // Falls are resolved before matching, and CheckMatchingWords returns early while any
        // letter is still falling, so highlights only form on a settled grid.
        CheckFallLetters();
        CheckMatchingWords();

        ShowDebug();
        CheckWin();
    }

    /// <summary>
    /// Writes the grid as text, one line per row, with "_" for empty or rock cells.
    /// </summary>
    public void ShowDebug()
    {
        if (GameConfigs.instance.isDebugging)
        {
            string txt = "";
            for (int i = 0; i < GameConfigs.instance.gameRows; i++)
            {
                for (int j = 0; j < GameConfigs.instance.gameCols; j++)
                {
                    if (arrLetters[i, j] != null && !arrLetters[i, j].isRock)
                    {
                        txt += arrLetters[i, j].character + " ";
                    }
                    else
                    {
                        txt += "_ ";
                    }
                }
                txt += "\n";
            }
            txtDebug.text = txt;
        }
    }

    /// <summary>
    /// Column goes right and row goes down from the centred offset; this is the single mapping from
    /// grid cell to local position.
    /// </summary>
    public Vector3 GetLetterPosition(int row, int col)
    {
        return new Vector2(col * GameConfigs.instance.letterSpace, -row * GameConfigs.instance.lineSpace) + boardPositionOffset;
    }

    /// <summary>
    /// Destroys the rocket letter and every rock letter in the unbroken run to its left and right
    /// in the same row. A scan stops at the first empty or non-rock cell. Example: rocks at columns
    /// 2, 3 and 5, the rocket at 4 and column 6 empty, so columns 2 to 5 are cleared, with trails
    /// drawn from 4 to 2 and from 4 to 5.
    /// </summary>
    public void RocketExplode(Letter letterEffect)
    {
        Debug.Log("Rocket Explode!!");
        List<Letter> explodeList = new List<Letter>();
        explodeList.Add(letterEffect);
        EffectManager.instance.ShowEffectAt(letterEffect.transform, EffectType.Eff_BombExplode);

        int row = letterEffect.row;
        Letter firstLetter = letterEffect;
        Letter lastLetter = letterEffect;

        for (int col = letterEffect.col - 1; col >= 0; col--)
        {
            if (!isValidIndex(row, col))
            {
                break;
            }

            Letter lett = arrLetters[row, col];
            if (lett != null && lett.isRock)
            {
                firstLetter = lett;
                explodeList.Add(lett);
            }
            else
            {
                break;
            }
        }

        for (int col = letterEffect.col + 1; col < GameConfigs.instance.gameCols; col++)
        {
            if (!isValidIndex(row, col))
            {
                break;
            }

            Letter lett = arrLetters[row, col];
            if (lett != null && lett.isRock)
            {
                lastLetter = lett;
                explodeList.Add(lett);
            }
            else
            {
                break;
            }
        }

        // A trail is drawn only on a side where at least one rock was found.
        if (firstLetter != letterEffect)
        {
            EffectManager.instance.ShowtRocketTrailEffect(letterEffect.transform.position, firstLetter.transform.position);
        }

        if (lastLetter != letterEffect)
        {
            EffectManager.instance.ShowtRocketTrailEffect(letterEffect.transform.position, lastLetter.transform.position);
        }

        foreach (var lett in explodeList)
        {
            // Marked IsClearByEat, so a letter that later falls into the cell does not gain value.
            arrLetterStatus[lett.row, lett.col] = LetterStatus.IsClearByEat;
            arrLetters[lett.row, lett.col] = null;
            // Removing the rocket itself from listRockLetters does nothing if it was never a rock.
            listRockLetters.Remove(lett);
            lett.Destroy();
        }
    }

    /// <summary>
    /// Removes the bomb, then on each side looks for a run of normal letters that has an empty cell
    /// just beyond it, and pushes that run one column away from the bomb into the gap.
    /// </summary>
    public void BombExplode(Letter letterEffect)
    {
        listRockLetters.Remove(letterEffect);
        EffectManager.instance.ShowEffectAt(letterEffect.transform, EffectType.Eff_BombExplode);
        arrLetters[letterEffect.row, letterEffect.col] = null;
        letterEffect.Destroy();

        List<Letter> lstLetterWordLeft = new List<Letter>();
        List<Letter> lstLetterWordRight = new List<Letter>();
        int row = letterEffect.row;
        bool hasLeftWord = false;
        bool hasRightWord = false;

        // Empty cells next to the bomb are skipped until a run starts. An empty cell after the run
        // sets hasLeftWord. A rock or the board edge ends the scan without a push. Example: bomb
        // at column 4, column 3 empty, letters at 2 and 1, column 0 empty, so letters 2 and 1 move
        // to 1 and 0.
        for (int col = letterEffect.col - 1; col >= 0; col--)
        {
            if (!isValidIndex(row, col))
            {
                break;
            }

            Letter lett = arrLetters[row, col];
            if (lett == null)
            {
                if (lstLetterWordLeft.Count > 0)
                {
                    hasLeftWord = true;
                    break;
                }
                else
                {
                    continue;
                }
            }
            else if (lett.isRock)
            {
                break;
            }

            lstLetterWordLeft.Add(lett);
        }

        for (int col = letterEffect.col + 1; col < GameConfigs.instance.gameCols; col++)
        {
            if (!isValidIndex(row, col))
            {
                break;
            }

            Letter lett = arrLetters[row, col];
            if (lett == null)
            {
                if (lstLetterWordRight.Count > 0)
                {
                    hasRightWord = true;
                    break;
                }
                else
                {
                    continue;
                }
            }
            else if (lett.isRock)
            {
                break;
            }

            lstLetterWordRight.Add(lett);
        }

        Debug.Log("listLetterWordLefts: " + lstLetterWordLeft.Count);
        Debug.Log("listLetterWordRights: " + lstLetterWordRight.Count);

        if (hasLeftWord)
        {
            // Every old cell is cleared before any letter is written to its new cell; in a single
            // pass, a letter's new cell would be the next letter's old cell, and the later clear
            // would erase it.
            foreach (var lett in lstLetterWordLeft)
            {
                // While any letter has a pushing flag set, CheckFallLetters and CheckMatchingWords
                // return early.
                lett.isPushingLeft = true;
                ClearArrayAt(lett.row, lett.col);
            }
            foreach (var lett in lstLetterWordLeft)
            {
                int changeCol = -1;
                lett.col = lett.col + changeCol;
                lett.targetPosition = GetLetterPosition(lett.row, lett.col);
                SetArrayLetterAt(lett.row, lett.col, lett);
            }
        }

        if (hasRightWord)
        {
            foreach (var lett in lstLetterWordRight)
            {
                lett.isPushingRight = true;
                ClearArrayAt(lett.row, lett.col);
            }
            foreach (var lett in lstLetterWordRight)
            {
                int changeCol = 1;
                lett.col = lett.col + changeCol;
                lett.targetPosition = GetLetterPosition(lett.row, lett.col);
                SetArrayLetterAt(lett.row, lett.col, lett);
            }
        }
    }

    /// <summary>
    /// Each coroutine removes its letter from listLetters only after its first yield, so the list
    /// is not changed while this foreach is still enumerating it.
    /// </summary>
    public void ExplodeAll()
    {
        foreach (var lett in listLetters)
        {
            StartCoroutine(CoDestroyLetter(lett));
        }
    }

    /// <summary>
    /// Collects the highlighted run through the given letter by scanning left and then right from
    /// its column. Contains stops the starting letter from being counted twice. If the starting
    /// letter is not highlighted, both scans stop at once and the list is empty.
    /// </summary>
    public void FlipWord(Letter letter)
    {
        List<Letter> findWordLetter = new List<Letter>();
        int maxRowOffSet = 1;
        int maxScore = 0;

        for (int i = letter.col; i >= 0; i -= 1)
        {
            Letter lett = GetLetter(letter.row, i);
            if (lett != null && lett.isHighlight)
            {
                if(!findWordLetter.Contains(lett))
                {
                    findWordLetter.Add(lett);

                    int rowOffSetTmp = Math.Abs(lett.originRow - letter.row);
                    if (rowOffSetTmp > maxRowOffSet)
                    {
                        maxRowOffSet = rowOffSetTmp;
                    }

                    // Each letter scores letterScore + Value × valueScoreFactor. With letterScore
                    // 10, factor 5 and values 1, 2, 1, the total shown is 15 + 20 + 15 = 50.
                    maxScore +=GameConfigs.instance.letterScore + lett.Value * GameConfigs.instance.valueScoreFactor;
                }
            }
            else
            {
                break;
            }
        }

        for (int i = letter.col; i < GameConfigs.instance.gameCols; i++)
        {
            Letter lett = GetLetter(letter.row, i);
            if (lett != null && lett.isHighlight)
            {
                if (!findWordLetter.Contains(lett))
                {
                    findWordLetter.Add(lett);

                    int rowOffSetTmp = Math.Abs(lett.originRow - letter.row);
                    if (rowOffSetTmp > maxRowOffSet)
                    {
                        maxRowOffSet = rowOffSetTmp;
                    }
                    
                    maxScore += GameConfigs.instance.letterScore + lett.Value * GameConfigs.instance.valueScoreFactor;
                }
            }
            else
            {
                break;
            }
        }

        findWordLetter = findWordLetter.OrderBy(l => l.col).ToList();
        EffectManager.instance.ShowScoreEffect(letter.transform, maxScore);

        for (int i = 0; i < findWordLetter.Count; i++)
        {
            Letter lett = findWordLetter[i];
            listLetters.Remove(lett);
            // The letter moves from the normal list to the rock list, so it stops falling and
            // matching and now splits words in GetLineWords.
            listRockLetters.Add(lett);

            int score = GameConfigs.instance.letterScore + lett.Value * GameConfigs.instance.valueScoreFactor;
            // The score is added letter by letter, in the same amounts that were summed for the
            // effect.
            GameManager.instance.AddScore(score);

            lett.SetRock(true);
        }
    }

    /// <summary>
    /// Finds the highlighted run the same way FlipWord does, but collects the letters instead of
    /// turning them to rock.
    /// </summary>
    public void ExplodeWord(Letter letter)
    {
        List<Letter> findWordLetter = new List<Letter>();
        int maxRowOffSet = 1;
        int maxScore = 0;

        for (int i = letter.col; i >= 0; i -= 1)
        {
            Letter lett = GetLetter(letter.row, i);
            if (lett != null && lett.isHighlight)
            {
                if (!findWordLetter.Contains(lett))
                {
                    findWordLetter.Add(lett);

                    int rowOffSetTmp = Math.Abs(lett.originRow - letter.row);
                    if (rowOffSetTmp > maxRowOffSet)
                    {
                        maxRowOffSet = rowOffSetTmp;
                    }

                    maxScore += GameConfigs.instance.letterScore + lett.Value * GameConfigs.instance.valueScoreFactor;
                }
            }
            else
            {
                break;
            }
        }

        for (int i = letter.col; i < GameConfigs.instance.gameCols; i++)
        {
            Letter lett = GetLetter(letter.row, i);
            if (lett != null && lett.isHighlight)
            {
                if (!findWordLetter.Contains(lett))
                {
                    findWordLetter.Add(lett);

                    int rowOffSetTmp = Math.Abs(lett.originRow - letter.row);
                    if (rowOffSetTmp > maxRowOffSet)
                    {
                        maxRowOffSet = rowOffSetTmp;
                    }
                    
                    maxScore += GameConfigs.instance.letterScore + lett.Value * GameConfigs.instance.valueScoreFactor;
                }
            }
            else
            {
                break;
            }
        }

        // Sorting by column makes the index passed to CoCollectWord give each letter a collect
        // delay 0.1 seconds later than the letter to its left.
        findWordLetter = findWordLetter.OrderBy(l => l.col).ToList();
        EffectManager.instance.ShowScoreEffect(letter.transform, maxScore);

        for (int i = 0; i < findWordLetter.Count; i++)
        {
            Letter lett = findWordLetter[i];
            StartCoroutine(CoCollectWord(lett, i));
        }
    }

    /// <summary>
    /// Checks only the leftmost word in the tapped letter's row, whichever word holds the tapped
    /// letter. A row with no normal letters gives an empty array, and words[0] then throws.
    /// </summary>
    public void CommitWord(Letter letter)
    {
        string[] words = GetLineWords(letter.row);
        string wordSelected = words[0];

        int row = letter.row;
        int col = letter.col;
        
        if (WordHasMeaning(wordSelected))
        {
            Debug.Log(wordSelected + " has meanning! Add to committed words!");
            UIManager.instance.AddCommitWord(wordSelected);

            // Clears the whole row, not just the committed word; the collapse then runs 0.1
            // seconds later.
            ClearRow(row, col);
            StartCoroutine(CoCheckCollapseLayout(row));
        }
        else
        {
            Debug.Log("Cannot commit this word!");
        }

        // Runs whether or not the word was accepted.
        BoosterManager.instance.ClearBoosters();
    }

    private void ClearRow(int row, int commitCol)
    {
        for (int c = 0; c < GameConfigs.instance.gameCols; c++)
        {
            Letter lett = arrLetters[row, c];
            if (lett != null)
            {
                // Rocks fly off with the letters. Removing a null from either list does nothing.
                lett.GetComponent<LetterEffectDestroy>().EffectDestroy(commitCol);
            }
            arrLetters[row, c] = null;
            listLetters.Remove(lett);
            listRockLetters.Remove(lett);
        }
    }

    /// <summary>
    /// The 0.1-second wait puts the row shift after the ClearRow effects have started.
    /// </summary>
    private IEnumerator CoCheckCollapseLayout(int row)
    {
        yield return new WaitForSeconds(0.1f);
        CheckCollapseLayout(row);
    }

    /// <summary>
    /// Moves every row above the cleared row down by one, and row 0 becomes empty.
    /// </summary>
    private void CheckCollapseLayout(int row)
    {
        // Working upward from the cleared row means each row copies from the row above before that
        // row is overwritten. With row 3 cleared: 3 takes 2, 2 takes 1, 1 takes 0, and 0 becomes
        // empty.
        for (int r = row; r >= 0; r--)
        {
            for (int c = 0; c < GameConfigs.instance.gameCols; c++)
            {
                if (r > 0)
                {
                    arrLetters[r, c] = arrLetters[r - 1, c];
                    Letter lett = arrLetters[r, c];

                    if (lett != null)
                    {
                        lett.SetRowCol(r, c);
                        lett.SetTargetPosition(GetLetterPosition(r, c), MoveDirection.Up, false);
                    }
                }
                else
                {
                    arrLetters[r, c] = null;
                }
            }

        }
    }

    private void RecalculateLayout()
    {
    }

    /// <summary>
    /// The letter keeps its grid cell for 0.4 seconds, so nothing falls into it until the collect
    /// effect has run.
    /// </summary>
    private IEnumerator CoCollectWord(Letter lett, int index, int bonusFactor = 1)
    {
        EffectManager.instance.ShowEffectAt(lett.transform, EffectType.Eff_Hit);

        lett.SetCollect();
        EffectManager.instance.CollectEffect(lett.transform, scoreTarget.transform, index * 0.1f);

        lett.SetDestroy();
        yield return new WaitForSeconds(0.4f);

        arrLetters[lett.row, lett.col] = null;
        // IsClearByEat marks the cell so a letter falling into it does not gain value.
        arrLetterStatus[lett.row, lett.col] = LetterStatus.IsClearByEat;
        listLetters.Remove(lett);
    }

    /// <summary>
    /// Marks the cell IsClearByUser after a 0.1-second wait and costs the player score once per
    /// letter. A letter that later falls into the cell gains value.
    /// </summary>
    private IEnumerator CoDestroyLetter(Letter lett)
    {
        EffectManager.instance.ShowEffectAt(lett.transform, EffectType.Eff_Hit);

        lett.SetDestroy();
        yield return new WaitForSeconds(0.1f);
        GameManager.instance.DecreaseScore();
        
        arrLetters[lett.row, lett.col] = null;
        arrLetterStatus[lett.row, lett.col] = LetterStatus.IsClearByUser;
        
        listLetters.Remove(lett);

        lett.Destroy();
    }

    /// <summary>
    /// Single-letter form of FlipWord, with no score.
    /// </summary>
    public void FlipLetter(Letter letter)
    {
        listLetters.Remove(letter);
        listRockLetters.Add(letter);
        letter.SetRock(true);
    }

    public void ExplodeLetter(Letter letter)
    {
        StartCoroutine(CoDestroyLetter(letter));
    }

    /// <summary>
    /// Row and column are checked against GameConfigs each call; GetLetter, ClearArrayAt and
    /// SetArrayLetterAt all pass through here, so off-board reads return null and off-board writes
    /// are ignored.
    /// </summary>
    public bool isValidIndex(int r, int c)
    {
        int gameRows = GameConfigs.instance.gameRows;
        int gameCols = GameConfigs.instance.gameCols;

        // check row index
        if (r < 0 || r >= gameRows)
        {
            return false;
        }

        // check col index
        if (c < 0 || c >= gameCols)
        {
            return false;
        }

        return true;
    }

    [Header("Internal References")]
    public BoosterTeleport boosterTeleport;
    public BoosterMoveOneToCorrect boosterMoveOneToCorrect;

    Letter lastSwapLetter;
    Letter lastSwapLetter2;
    
    /// <summary>
    /// Swaps two letters in both screen position and grid cell, and costs one step. The two letters
    /// need not be neighbours.
    /// </summary>
    public void Swap2Letter(Letter let, Letter let2)
    {
        if(let == let2)
        {
            Debug.Log("Do not swap the same letters");
            return;
        }

        if(boosterTeleport.isTeleporting)
        {
            boosterTeleport.ClearSelectedLetters();
        }

        lastSwapLetter = let;
        lastSwapLetter2 = let2;

        Debug.Log("Swap letter! " + let.character + ", " + let2.character);
        bool isSwapVertical = true;
        // Equal x positions mean a vertical swap; any other pair counts as horizontal.
        if (let.transform.localPosition.x != let2.transform.localPosition.x)
        {
            isSwapVertical = false;
        }

        Debug.Log("Is swap vertical " + isSwapVertical);
        Debug.Log("Left letter x, right letter x: " + let.transform.localPosition.x + ", " + let2.transform.localPosition.x);

        MoveDirection dir = MoveDirection.Left;
        MoveDirection dir2 = MoveDirection.Left;
        
        if (isSwapVertical)
        {
            dir = let.transform.localPosition.y < let2.transform.localPosition.y ? MoveDirection.Up: MoveDirection.Down;
            dir2 = let2.transform.localPosition.y < let.transform.localPosition.y ? MoveDirection.Up : MoveDirection.Down;
        } else
        {
            dir = let.transform.localPosition.x < let2.transform.localPosition.x ? MoveDirection.Right : MoveDirection.Left;
            dir2 = let2.transform.localPosition.x < let.transform.localPosition.x ? MoveDirection.Right : MoveDirection.Left;
        }

        // Taken before the first SetTargetPosition, so the second letter still gets the first
        // letter's old position.
        Vector3 tmpPos = let.transform.localPosition;
        let.SetTargetPosition(let2.transform.localPosition, dir, true);
        let2.SetTargetPosition(tmpPos, dir2, false);

        int tmpRow = let.row;
        int tmpCol = let.col;
        // Runs before row and col are changed: the second index still reads let2's old cell, and
        // tmpRow and tmpCol hold let's.
        arrLetters[tmpRow, tmpCol] = let2;
        arrLetters[let2.row, let2.col] = let;

        let.row = let2.row;
        let.col = let2.col;
        let2.row = tmpRow;
        let2.col = tmpCol;

        // isSwiping on either letter holds back CheckMatchingWords.
        let2.isSwiping = true;
        let.isSwiping = true;

        GameManager.instance.AddStep(1);
    }

    /// <summary>
    /// Swaps with the neighbour in the swipe direction. SwipeUp means row - 1 because row 0 is at
    /// the top. Nothing happens if the neighbour is empty, rock or off the board.
    /// </summary>
    public void SwapLetter(Letter let, SwipeAction swipe)
    {
        if(swipe == SwipeAction.SwipeLeft)
        {
            Letter letterLeft = GetLetter(let.row, let.col - 1);
            if(letterLeft != null && !letterLeft.isRock)
            {
                Swap2Letter(let, letterLeft);
                return;
            }
        }
        else if (swipe == SwipeAction.SwipeRight)
        {
            Letter letterRight = GetLetter(let.row, let.col + 1);
            if (letterRight != null && !letterRight.isRock)
            {
                Swap2Letter(let, letterRight);
                return;
            }
        }
        else if (swipe == SwipeAction.SwipeUp)
        {
            Letter letterRight = GetLetter(let.row - 1, let.col);
            if (letterRight != null && !letterRight.isRock)
            {
                Swap2Letter(let, letterRight);
                return;
            }
        }
        else if (swipe == SwipeAction.SwipeDown)
        {
            Letter letterRight = GetLetter(let.row + 1, let.col);
            if (letterRight != null && !letterRight.isRock)
            {
                Swap2Letter(let, letterRight);
                return;
            }
        }
    }

    public Letter GetLetter(int row, int col)
    {
        if (isValidIndex(row, col))
        {
            return arrLetters[row, col];
        }
        return null;
    }

    public void ClearArrayAt(int row, int col)
    {
        if (isValidIndex(row, col))
        {
            arrLetters[row, col] = null;
        }
    }

    public void SetArrayLetterAt(int row, int col, Letter letter)
    {
        if (isValidIndex(row, col))
        {
            arrLetters[row, col] = letter;
        }
    }

    /// <summary>
    /// Runs only with the Gravity rule and only when no letter is being pushed. Each call moves
    /// each letter with an empty in-board cell below it down one row, so a letter falls one row per
    /// frame.
    /// </summary>
    public void CheckFallLetters()
    {
        if (HasLetterPushing()) return;
        if (!GameConfigs.instance.HasRule(LevelRules.Gravity)) return;

        foreach (var letter in listLetters)
        {
            int row = letter.row + 1;
            int col = letter.col;

            if (!letter.isFalling && isValidIndex(row, col) && GetLetter(row, col) == null)
            {
                ClearArrayAt(letter.row, letter.col);

                // The vacated cell takes its status from the destination. Example: the destination
                // was cleared by the player, so the vacated cell becomes IsFalledByUser, and a
                // letter falling into it next also gains value; falls that start from collected
                // cells carry IsFalledByEat upward instead.
                if(arrLetterStatus[row, col] == LetterStatus.IsFalledByEat || arrLetterStatus[row, col] == LetterStatus.IsClearByEat)
                {
                    arrLetterStatus[letter.row, letter.col] = LetterStatus.IsFalledByEat;
                }
                else
                {
                    arrLetterStatus[letter.row, letter.col] = LetterStatus.IsFalledByUser;
                }

                letter.isFalling = true;
                letter.row = row;
                letter.col = col;

                // Value rises only for falls into cells emptied by the player, not for falls into
                // collected cells.
                if (arrLetterStatus[row, col] != LetterStatus.IsClearByEat && arrLetterStatus[row, col] != LetterStatus.IsFalledByEat)
                {
                    letter.IncreaseValue();
                }

                letter.targetPosition = GetLetterPosition(row, col);
                SetArrayLetterAt(letter.row, letter.col, letter);

                // The destination is now filled, so its status goes back to IsNormal.
                arrLetterStatus[letter.row, letter.col] = LetterStatus.IsNormal;
            }
        }
    }

    /// <summary>
    /// Scans only listLetters, so rocks are never counted as falling, pushing or swiping.
    /// </summary>
    public bool HasLetterFalling()
    {
        foreach (var letter in listLetters)
        {
            if(letter.isFalling)
            {
                return true;
            }
        }
        return false;
    }

    public bool HasLetterPushing()
    {
        foreach (var letter in listLetters)
        {
            if (letter.isPushingLeft || letter.isPushingRight)
            {
                return true;
            }
        }
        return false;
    }

    public bool HasLetterSwiping()
    {
        foreach (var letter in listLetters)
        {
            if (letter.isSwiping)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Rocks and empty cells both split words. Example: A, B, a rock, C gives "AB,C", then ["AB",
    /// "C"]. A row with no normal letters gives an empty array.
    /// </summary>
    public string[] GetLineWords(int row)
    {
        string tmp = "";
        for (int col = 0; col < GameConfigs.instance.gameCols; col++)
        {
            Letter letter = GetLetter(row, col);
            if (letter != null && !letter.isRock)
            {
                tmp += letter.character;
            }
            else
            {
                tmp += ",";
            }
        }
        return tmp.Split(',').Where(w => w.Length > 0).ToArray();
    }

    /// <summary>
    /// Together with GetAllRemainWords, splits every row word by the same WordHasMeaning test.
    /// </summary>
    public string[] GetAllWordsHasMeaning()
    {
        List<string> list = new List<string>();
        for(int row = 0; row < GameConfigs.instance.gameRows; row++)
        {
            string[] arr = GetLineWords(row);
            for(int j = 0; j < arr.Length; j++)
            {
                if(WordHasMeaning(arr[j]))
                {
                    list.Add(arr[j]);
                }
            }
        }
        return list.ToArray();
    }

    public string[] GetAllRemainWords()
    {
        List<string> list = new List<string>();
        for (int row = 0; row < GameConfigs.instance.gameRows; row++)
        {
            string[] arr = GetLineWords(row);
            for (int j = 0; j < arr.Length; j++)
            {
                if (!WordHasMeaning(arr[j]))
                {
                    list.Add(arr[j]);
                }
            }
        }
        return list.ToArray();
    }

    /// <summary>
    /// Default words are rejected before the lookup. The dictionary is an array of lists indexed by
    /// word length, and the word is looked up as given, with no case change.
    /// </summary>
    public bool WordHasMeaning(string word)
    {
        var arrDict = LevelManager.instance.arrSplitDict;

        if (LevelManager.instance.listDefaultWords.Contains(word))
        {
            return false;
        }

        if (arrDict[word.Length].Contains(word))
        {
            return true;
        }

        return false;
    }

    public void CreateIgnoreDefaultWords()
    {
    }

    /// <summary>
    /// Rebuilds every highlight from scratch once nothing is moving. Only horizontal runs of normal
    /// letters are checked; rocks and empty cells end a run.
    /// </summary>
    public void CheckMatchingWords()
    {
        if (HasLetterPushing()) return;
        if (HasLetterFalling()) return;
        if (HasLetterSwiping()) return;

        var arrDict = LevelManager.instance.arrSplitDict;

        List<Letter> letterMatchList = new List<Letter>();

        foreach (var letter in listLetters)
        {
            letter.SetHighlight(false);
        }

        // Kiem tra cac tu ngang
        for (int r = 0; r < GameConfigs.instance.gameRows; r++)
        {
            string tmpWord = "";
            // kiem tra tu trai sang phai
            for (int c = 0; c <= GameConfigs.instance.gameCols; c++)
            {
                Letter letter = GetLetter(r, c);
                if (letter != null && !letter.isRock)
                {
                    tmpWord += letter.character;
                    letterMatchList.Add(letter);
                }
                else
                {
                    int length = letterMatchList.Count;
                    if (length > 0)
                    {
                        // The default-word check uses the word as built, while the dictionary
                        // lookup below uses the upper-case form.
                        if (!LevelManager.instance.listDefaultWords.Contains(tmpWord))
                        {
                            string tmpWordUpper = tmpWord.ToUpper();
                            if (arrDict[tmpWord.Length].Contains(tmpWordUpper))
                            {
                                foreach (var lett in letterMatchList)
                                {
                                    lett.SetHighlight(true);
                                }
                            }
                        }
                        tmpWord = "";
                        letterMatchList.Clear();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Also returns true when listLetters is empty.
    /// </summary>
    private bool CheckAllMatched()
    {
        foreach (var letter in listLetters)
        {
            if (!letter.isHighlight)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Win needs the AllGreenWin rule, swipe mode and FreeHighLight mode, plus every normal letter
    /// highlighted. Update calls this only while the state is Playing.
    /// </summary>
    public void CheckWin()
    {
        if (!GameConfigs.instance.HasRule(LevelRules.AllGreenWin)) return;
        if (!GameConfigs.instance.isSwipeMode) return;
        if (GameConfigs.instance.swipeMode != SwipeMode.FreeHighLight) return;

        if (CheckAllMatched())
        {
            Debug.Log("All matched!");
            
            GameManager.instance.SetGameState(GameState.Win);
        }
    }

    public void CheckPulse()
    {
        boardLettersFlipEffect.StartLetterFlip();
        UIManager.instance.ShowMessageChecking(true);

        // The letter flip runs until the backend callback arrives; the result then waits
        // delayShowCheckResult seconds more.
        BackendManager.instance.CheckPulse((result) =>
        {
            boardLettersFlipEffect.StopLetterFlip();
            StartCoroutine(CoShowPulseResult(result));
        });
    }

    private IEnumerator CoShowPulseResult(PulseResult result)
    {
        yield return new WaitForSeconds(delayShowCheckResult);
        if (result.isAlive)
        {
            // The RGB values are fractions of 255.
            UIManager.instance.ShowMessageResult("You have pulse", new Color(1f, 0.243137255f, 0.423529412f, 1f));
        }
        else
        {
            UIManager.instance.ShowMessageResult("No pulse", Color.black);
        }
    }

    public void CheckPulsePlus()
    {
        // Counts the words from GetAllRemainWords, not rows, and refuses when there are more than
        // 3.
        if(GetAllRemainWords().Length > 3)
        {
            UIManager.instance.ShowMessageResult("Please check pulse+ when there are at most 3 rows remain", Color.black);
            return;
        }

        UIManager.instance.ShowMessageChecking(true);
        boardLettersFlipEffect.StartLetterFlip();
        HintController.instance.ClearHintCounts();
        BackendManager.instance.CheckPulsePlus((result) =>
        {
            boardLettersFlipEffect.StopLetterFlip();
            StartCoroutine(CoShowPulsePlusResult(result));
        });
    }

    private IEnumerator CoShowPulsePlusResult(Dictionary<int, List<string>> result)
    {
        yield return new WaitForSeconds(delayShowCheckResult);
        // Hint counts are cleared both before the request and when the result arrives, so counts
        // from an earlier check never show beside new ones.
        HintController.instance.ClearHintCounts();
        // An empty dictionary means no hints came back, and a failure message is shown instead.
        if (result.Count > 0)
        {
            UIManager.instance.ShowMessageChecking(false);
            HintController.instance.DisplayHintCounts(result);
        }
        else
        {
            Debug.Log("There are no hints!");
            UIManager.instance.ShowMessageResult("Can not get pulse!", Color.black);
        }
    }
}
