using UnityEngine;

/// <summary>
/// Plays the found-word effect across one board row.
/// </summary>
public class WordFoundEffect : MonoBehaviour
{
    private BoardManager boardManager;

    // Start is called before the first frame update
    private void Start()
    {
        boardManager = GetComponent<BoardManager>();
    }

    // Update is called once per frame
    private void Update()
    {
    }

    /// <summary>
    ///     Khi kiem tra xog dung 1 word, gay ra hieu ung
    ///     Hien tinh tu trai sang phai
    /// </summary>
    /// <param name="lineNumber"></param>
    public void StartEffectAtLine(int lineNumber)
    {
        var letters = boardManager.arrLetters;

        // Each tile starts 0.02 s after the previous one, e.g. the third playable tile at 0.06 s.
        var d = 0f;
        for (var i = 0; i < GameConfigs.instance.gameCols; i++)
        {
            var letter = letters[lineNumber, i];
            // Expects every cell in the row to be filled; rocks are skipped without adding delay.
            if (!letter.isRock)
            {
                d += 0.02f;
                letter.StartJoice(d);
            }
        }
    }
}
