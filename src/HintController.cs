/*
 * Places a hint counter beside each board row whose current word fails
 * BoardManager.WordHasMeaning. When a counter is clicked, it opens the hint board with the words
 * of that counter's length. DisplayHintCounts stores the hint dictionary, and ShowHintWords reads
 * it later, so DisplayHintCounts must run first.
 */
using System.Collections.Generic;
using UnityEngine;

public class HintController : SingletonMonoBehaviour<HintController>
{
    public GameObject objHintContainer;
    public GameObject prefabHintCount;
    public GameObject objHintBoard;
    public List<GameObject> listHintCount = new List<GameObject>();
    /// <summary>
    /// Keyed by word length; each value lists the hint words of that length.
    /// </summary>
    public Dictionary<int, List<string>> listHints;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void DisplayHintCounts(Dictionary<int, List<string>> listHintWords)
    {
        // Earlier counters are not removed here, so ClearHintCounts needs to run before a repeat
        // call or the counters stack.
        listHints = listHintWords;

        List<string> listLettersOfWords = LevelManager.instance.listDefaultWords;

        for (int i = 0; i < listLettersOfWords.Count; i++)
        {
            // Only the first word the board reports for row i is tested.
            string lineWord = BoardManager.instance.GetLineWords(i)[0];

            var hasMeaning = BoardManager.instance.WordHasMeaning(lineWord);
            if (hasMeaning)
            {
                continue;
            }

            string originWord = listLettersOfWords[i];
            // Throws KeyNotFoundException when the dictionary has no entry for this word's length.
            int hintQuantity = listHints[originWord.Length].Count;

            GameObject hintCountObj = Instantiate(prefabHintCount);
            hintCountObj.transform.SetParent(objHintContainer.transform, false);

            // The counter sits 0.4 units left of the row's first cell, which may hold no tile.
            hintCountObj.transform.position = BoardManager.instance.objLetterContainer.transform.TransformPoint(BoardManager.instance.GetLetterPosition(i, 0)) + new Vector3(-0.4f, 0, 0);
            // HintCount copies quantity into its text in its own Start, so these fields must be
            // set in the same frame as instantiation.
            hintCountObj.GetComponent<HintCount>().quantity = hintQuantity;
            hintCountObj.GetComponent<HintCount>().wordLength = originWord.Length;

            listHintCount.Add(hintCountObj);
        }
    }

    public void ClearHintCounts()
    {
        foreach (var obj in listHintCount)
        {
            Destroy(obj.gameObject);
        }
        listHintCount.Clear();
    }

    public void ShowHintWords(int wordLength)
    {
        Debug.Log(string.Join(",", listHints[wordLength].ToArray()));
        objHintBoard.GetComponent<HintBoard>().SetHintWords(listHints[wordLength]);
        objHintBoard.SetActive(true);
    }
}
