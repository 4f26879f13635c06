/*
 * Swaps two letters the player picks anywhere on the board and charges moves for the swap.
 * AddSelectLetter collects up to two letters. After delayTime, TeleportLetters swaps their board
 * cells, positions and row/col, adds steps to GameManager and clears the booster. The super
 * teleport always costs one step. Otherwise the cost comes from CalculateSteps, a recursive search
 * over free cells.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BoosterTeleport : MonoBehaviour
{
    BoardManager boardManager;

    public List<Letter>  selectedLetters = new List<Letter>();
    public bool isTeleporting = false;

    /// <summary>
    /// Marks cells for the search: 0 is a free letter cell, -1 is empty or rock, 1 is visited. It
    /// is sized in Start from the config rows and cols, so those must be set before this component
    /// starts.
    /// </summary>
    private int[,] markedArrLetters;

    public float delayTime = 0.1f;

    private Vector2Int targetPosition;

    private int foundStep = 0;

    // Start is called before the first frame update
    void Start()
    {
        int rows = GameConfigs.instance.gameRows;
        int cols = GameConfigs.instance.gameCols;
        boardManager = GetComponent<BoardManager>();

        markedArrLetters = new int[rows, cols];
    }

    private void ResetMarkedArrLetters() {
        int rows = GameConfigs.instance.gameRows;
        int cols = GameConfigs.instance.gameCols;


        Letter[,] arrLetters = boardManager.arrLetters;
        for (int i = 0; i < rows; i++)
        {
            for (int j = 0; j < cols; j++)
            {
                Letter letter = arrLetters[i, j];
                if (letter != null && !letter.isRock) {
                    markedArrLetters[i, j] = 0;
                }
                else {
                    markedArrLetters[i, j] = -1;
                }
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
    }
    

    public void AddSelectLetter(Letter selectedLetter) 
    {
        // A third pick is ignored while the first two wait for the teleport coroutine.
        if (selectedLetters.Count >= 2) return;
        // Tapping a letter that is already picked cancels the whole selection.
        if (selectedLetters.Contains(selectedLetter)) {
            ClearSelectedLetters();
            return;
        }

        selectedLetters.Add(selectedLetter);
        selectedLetter.SetSelected(true);
        isTeleporting = true;

        if (selectedLetters.Count == 2) {
            StartCoroutine(CoTeleportLetters(delayTime));
        }
    }


    public void ClearSelectedLetters() 
    {
        selectedLetters.ForEach(letter =>
        {
            letter.SetSelected(false);
        });
        selectedLetters.Clear();
        isTeleporting = false;
    }

    IEnumerator CoTeleportLetters(float delayTime) {
        yield return new WaitForSeconds(delayTime);
        TeleportLetters();
    }

    /// <summary>
    /// Depth-first search. It marks the cell as visited, tries all four neighbours with step+1 and
    /// returns the smallest result; Int32.MaxValue means no route from this cell. Example: from
    /// start (0,0) to target (0,1), the start is marked and the right call reaches the target,
    /// returning 1.
    /// </summary>
    private int FindPath(int[,] markedArrLetters, int row, int col, int step) {
        if (!boardManager.isValidIndex(row, col))  {
            return Int32.MaxValue;
        }

        if (markedArrLetters[row, col] == 1 ||  markedArrLetters[row, col] == -1) // steped or rock or char
        {
            return Int32.MaxValue;
        }

        
        if (row == targetPosition.x && col == targetPosition.y){ 
            return step;
        }

        markedArrLetters[row, col] = 1; // marked step

        // Neighbour calls get a copy, so their marks never reach the array of this call's caller.
        int[,] newArr = (int[,])markedArrLetters.Clone();

        int newStep = step + 1;

        int canFoundUp = FindPath(newArr, row - 1, col, newStep);
        int canFoundDown = FindPath(newArr, row + 1, col, newStep);
        int canFoundLeft = FindPath(newArr, row, col - 1, newStep);
        int canFoundRight = FindPath(newArr, row, col + 1, newStep);


        return Mathf.Min(canFoundLeft, canFoundRight, canFoundDown, canFoundUp);

    }

    private int CalculateSteps(Letter let1, Letter let2) 
    {
        // Rebuilds the marker grid from the current board before every search, because the
        // previous run left cells marked 1.
        ResetMarkedArrLetters();


        int step = 0;

        targetPosition = new Vector2Int(let2.row, let2.col);

        step = FindPath(markedArrLetters, let1.row, let1.col, step);

        Debug.Log("Found target in min " + step);

        return step;
    }

    

    void TeleportLetters() 
    {
        Letter letter1 = selectedLetters[0];
        Letter letter2 = selectedLetters[1];
        // letter1's old cell and position are saved first, because both are overwritten below.
        int temp_row = letter1.row;
        int temp_col = letter1.col;
        Vector3 tempPosition = letter1.transform.localPosition;

        letter1.SetTargetPosition(letter2.transform.localPosition, MoveDirection.Up);
        letter2.SetTargetPosition(tempPosition, MoveDirection.Up);

        boardManager.arrLetters[temp_row, temp_col] = letter2;
        // letter2.row and col still hold its old cell here; they are reassigned only after both
        // array writes.
        boardManager.arrLetters[letter2.row, letter2.col] = letter1;

        letter1.row = letter2.row;
        letter1.col = letter2.col;
        
        letter2.row = temp_row;
        letter2.col = temp_col;

        letter2.isSwiping = true;
        letter1.isSwiping = true;

        // This resets isTeleporting and the pick list; the locals still hold both letters for
        // scoring.
        ClearSelectedLetters();

        if (BoosterManager.instance.currentBooster == BoosterType.BoosterSuperTeleport) {
            GameManager.instance.AddStep(1); 
        } else {
            // Runs after the swap, so it measures the path between the two new cells. These are
            // the same cells as before, so the count does not change. If no path exists no step
            // is added.
            int steps = CalculateSteps(letter1, letter2);
            if (steps != Int32.MaxValue) {
                GameManager.instance.AddStep(steps); 
            }
        }   
        

        BoosterManager.instance.ClearBoosters();

    }
}
