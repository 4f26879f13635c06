/*
 * Moves one letter to a cell where it belongs, working with the BoardManager on the same
 * GameObject. FindTheRightPosition compares the board against LevelManager's origin words.
 * MoveToCorrect swaps the letter into the first matching cell, then clears the active booster
 * whether or not a cell was found.
 */
using UnityEngine;

public class BoosterMoveOneToCorrect : MonoBehaviour
{
    BoardManager board;
    // Start is called before the first frame update
    void Start()
    {
        board = GetComponent<BoardManager>();
    }

    void Update() 
    {
    }

    public Vector2Int FindTheRightPosition(string character) 
    {
        string[] rows = LevelManager.instance.originLevelWords;
        Vector2Int res = new Vector2Int(-1, -1);

        Letter[,] boardLetters = board.arrLetters;
        bool isFound = false;

        for (int i = 0; i < GameConfigs.instance.gameRows; i++)
        {
            // charIndex counts only non-null, non-rock cells, so rocks and gaps don't shift the
            // position in the row's word. Example: with word "baby", row b,y,b,a and character
            // "a", cell 0 fails because w[0] is 'b'. Cell 1 holds y and w[1] is 'a', so the result
            // is (i,1).
            int charIndex = 0;
            string w = rows[i];
            for (int j = 0; j < GameConfigs.instance.gameCols; j++)
            {
                Letter letter = boardLetters[i, j];
                if (letter != null && !letter.isRock && letter.character != character)
                {
                    Debug.Log(string.Format("Checking letter {0} and {1}", character, w[charIndex]));

                    if (GameUtils.IsEqual(character, w[charIndex].ToString())) {
                        Debug.Log("Found correct position " + i + ", " + j + ", letter " + letter.character);
                        res.x = i;
                        res.y = j;
                        isFound = true;
                        break;
                    }
                }

                if (letter != null && !letter.isRock) 
                {
                    charIndex++;   
                }

            }

            if (isFound) break;
        }


        // (-1,-1) means no cell was found, and MoveToCorrect then swaps nothing.
        return res;
        
    }

    public void MoveToCorrect(Letter letter) 
    {
        if (letter == null) { 
            return;
        }

        string character = letter.character;
        Vector2Int pos = FindTheRightPosition(character);
        Letter changeLetter = pos.x >= 0 && pos.y >= 0 ? board.arrLetters[pos.x, pos.y] : null;
        if (changeLetter != null) {
            board.Swap2Letter(letter, changeLetter);
        } else {
            Debug.Log("Do not found any right position for letter " + character);
        }

        // clear booster
        BoosterManager.instance.ClearBoosters();
    }
}
