using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Firebase.Database;
using UnityEngine;

/// <summary>
/// Dam nhiem vu (ko doi tac board) de check chu sai vi tri 
/// </summary>
public class UnscrambleController : MonoBehaviour
{
    private BoardManager board;

    // Start is called before the first frame update
    private void Awake()
    {
        board = GetComponent<BoardManager>();
    }

    // Start is called before the first frame update
    private void Start()
    {
        if(!GameConfigs.instance.isUnscrambleMode)
        {
            return;
        }
    }

    // Update is called once per frame
    private void Update()
    {
        if (!GameConfigs.instance.isUnscrambleMode)
        {
            return;
        }
        CheckLetterRightPosition();
    }

    /// <summary>
    /// So sanh neu chu A = chu a
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <returns></returns>
    public bool IsEqual(string a, string b)
    {
        // ToUpper uses the current culture, so some locales can change how letters compare.
        return a.ToUpper() == b.ToUpper();
    }

    /// <summary>
    ///  Kiem tra xem chu ay trung voi dung vi tri hien thuc cua level chua
    ///  Neu roi thi hightList o ngo hang do 
    /// </summary>
    private void CheckLetterRightPosition()
    {
        // Compares against the loaded level's rows, which LevelManager keeps in originLevelWords.
        var levelWords = LevelManager.instance.originLevelWords;
        var letters = board.arrLetters;

        for (var row = 0; row < GameConfigs.instance.gameRows; row++)
        {
            // letterIndex counts only non-rock tiles, so rocks do not shift the target position.
            var letterIndex = 0;
            var levelWord = levelWords[row];

            var currentLetters = new Dictionary<string, int>();
            var currentLettersIndexes = new Dictionary<string, List<int>>();

            for (var i = 0; i < GameConfigs.instance.gameCols; i++)
            {
                var letter = letters[row, i];
                if (letter != null && !letter.isRock)
                {
                    if (!currentLetters.ContainsKey(letter.character))
                    {
                        currentLetters[letter.character] = 0;
                        currentLettersIndexes[letter.character] = new List<int>();
                    }

                    currentLetters[letter.character]++;

                    // The row must have no more playable tiles than the word has letters, or the
                    // index goes past its end.
                    if (IsEqual(letter.character, levelWord[letterIndex].ToString()))
                    {
                        letter.SetHighlight(true);

                        // make sure highlight only 1 in the same letter
                        if (currentLettersIndexes[letter.character].Count > 0)
                        {
                            var lastIndex = currentLettersIndexes[letter.character].Last();
                            letters[row, lastIndex].SetHighlight(false);

                            currentLettersIndexes[letter.character].RemoveAt(currentLettersIndexes[letter.character].Count - 1);
                        }
                    }
                    else
                    {
                        currentLettersIndexes[letter.character].Add(i);

                        // The character is used as a regex pattern, so letters are expected;
                        // matching is case-sensitive, unlike IsEqual.
                        var countIndex = Regex.Matches(levelWord, letter.character).Count;

                        if (countIndex >= 1)
                        {
                            // Only as many copies as the word holds are tinted, e.g. a word with
                            // one 'O' tints the first misplaced 'O' and unmarks the second.
                            if (currentLetters[letter.character] <= countIndex)
                                letter.SetColor(Color.cyan);
                            else
                                letter.SetHighlight(false);
                        }
                        else
                            letter.SetHighlight(false);
                    }


                    letterIndex++;
                }
            }
        }
    }
}
