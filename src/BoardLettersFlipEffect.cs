/*
 * Starts and stops a flip animation on each board letter that isn't highlighted, taking the letter
 * list from the BoardManager on the same object once Start has run.
 */
using UnityEngine;
using DG.Tweening;

public class BoardLettersFlipEffect : MonoBehaviour
{
    BoardManager boardManager;

    public float maxFlipSpeed = 10f;
    public float minFlipSpeed = 1f;
    // Start is called before the first frame update
    void Start()
    {
        boardManager = GetComponent<BoardManager>();        
    }

    public void StartLetterFlip()
    {                
        var listObjs = boardManager.listLetters;

        float delayTime = 0f;

        listObjs.ForEach(let =>
        {
            // The delay grows by 0.01 s for every letter, highlighted or not, so the fifth letter
            // waits 0.05 s even if earlier ones are skipped.
            delayTime += 0.01f;
            if (!let.isHighlight)
            {
                let.GetComponent<LetterFlip>().StartFlipDelay(delayTime, maxFlipSpeed);                
            }
        });
     }

    public void StopLetterFlip()
    {
        var listObjs = boardManager.listLetters;
        listObjs.ForEach(let => {
            if (!let.isHighlight)
            {
                let.GetComponent<LetterFlip>().StopFlip();
            }
        });
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
