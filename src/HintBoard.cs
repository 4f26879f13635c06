/*
 * Shows hint words as text entries instantiated from prefabHintWord under objHintBoardContainer.
 * listObjHintWords tracks the spawned entries so that ClearHintWords can destroy them.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class HintBoard : MonoBehaviour
{
    public GameObject objHintBoardContainer;
    public GameObject prefabHintWord;
    public List<GameObject> listObjHintWords;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void ClearHintWords()
    {
        listObjHintWords.ForEach(objWord =>
        {
            Destroy(objWord);
        });
        listObjHintWords.Clear();
    }

    public void SetHintWords(List<string> listWords)
    {
        // Earlier entries are destroyed first, so each call replaces the shown words rather than
        // appending to them.
        ClearHintWords();
        listWords.ForEach(word =>
        {
            GameObject objHintWord = Instantiate(prefabHintWord);
            objHintWord.transform.SetParent(objHintBoardContainer.transform, false);
            objHintWord.GetComponent<TextMeshProUGUI>().text = word;

            listObjHintWords.Add(objHintWord);
        });
    }
}
