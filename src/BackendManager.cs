/*
 * Sends the current board to a remote solve server over HTTP GET and passes the parsed answer to a
 * callback. CheckPulse and CheckPulsePlus each set isLoading and start a coroutine. The coroutine
 * reads the level name, the remaining board words and the default words from other singletons,
 * then clears isLoading when it ends. The plus variant groups the returned comma-separated answers
 * by word length in dictSplitSolutions. It clears that dictionary before each request and hands
 * the same shared instance to the callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

[Serializable]
public class PulseResult
{
    public bool isAlive;

    /// <summary>
    /// JsonUtility fills isAlive from the JSON key of the same name; this constructor builds the
    /// local answer for an empty board.
    /// </summary>
    public PulseResult(bool isAlive)
    {
        this.isAlive = isAlive;
    }
}

public class BackendManager : SingletonMonoBehaviour<BackendManager>
{
    public bool isDebug;

    public string apiURL = "https://backend.wordsolver.example";
    public string solveServerURL = "https://backend.wordsolver.example";

    public HintResult hintResult;
    public PulseResult pulseResult;

    /// <summary>
    /// Maps a word length to the distinct solution words of that length, for example 3 -&gt; [CAT,
    /// DOG]; callers get this same object, so a held reference sees later contents.
    /// </summary>
    public Dictionary<int, List<string>> dictSplitSolutions = new Dictionary<int, List<string>>();

    /// <summary>
    /// True from a CheckPulse or CheckPulsePlus call until its coroutine finishes, whichever branch
    /// it takes.
    /// </summary>
    [HideInInspector]
    public bool isLoading = false;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void CheckPulse(Action<PulseResult> callback)
    {
        isLoading = true;

        StartCoroutine(CoCheckPulse(callback));
    }

    IEnumerator CoCheckPulse(Action<PulseResult> callback)
    {
        // Board state is read when the request starts, not when the response arrives.
        string levelName = GameConfigs.instance.levelData.levelName;
        string[] remainWords = BoardManager.instance.GetAllRemainWords();
        List<string> defaultWords = LevelManager.instance.listDefaultWords;

        // With nothing left on the board, no request is sent and the callback gets isAlive = true
        // at once.
        if (remainWords.Length > 0)
        {
            // Words are newline-joined, and each query value is URL-escaped, so the newlines are
            // sent as %0A.
            string remainingWords = String.Join("\n", remainWords);
            string strDefaultWords = String.Join("\n", defaultWords);

            Debug.Log("Start check pulse with " + remainingWords);

            // Request data to server
            string url = solveServerURL + "/check-pulse" + "?levelName=" + UnityWebRequest.EscapeURL(levelName) + "&words=" + UnityWebRequest.EscapeURL(remainingWords) + "&defaultWords=" + UnityWebRequest.EscapeURL(strDefaultWords);

            Debug.Log("Url: " + url);
            using (UnityWebRequest webRequest = UnityWebRequest.Get(url))
            {
                // Request and wait for the desired page.
                yield return webRequest.SendWebRequest();

                // The callback runs only on Success; both failure branches show a message and hide
                // the loading UI, then fall through to clearing isLoading.
                switch (webRequest.result)
                {
                    case UnityWebRequest.Result.ConnectionError:
                    case UnityWebRequest.Result.DataProcessingError:
                        Debug.Log("Request has connection err");
                        UIManager.instance.ShowMessage("CHECK PULSE", "Request has connection error!");
                        UIManager.instance.ShowLoading(false);
                        break;
                    case UnityWebRequest.Result.ProtocolError:
                        Debug.Log("Request has protocol err");
                        UIManager.instance.ShowMessage("CHECK PULSE", "Request has protocol error!");
                        UIManager.instance.ShowLoading(false);
                        break;
                    case UnityWebRequest.Result.Success:
                        {
                            Debug.Log("Result " + webRequest.downloadHandler.text);

                            pulseResult = JsonUtility.FromJson<PulseResult>(webRequest.downloadHandler.text);

                            callback(pulseResult);
                            break;
                        }
                }
            }
        }
        else
        {
            callback(new PulseResult(true));
        }        

        isLoading = false;
    }

    public void CheckPulsePlus(Action<Dictionary<int, List<string>>> callback)
    {
        isLoading = true;
        // Cleared before the coroutine starts so words from an earlier request don't mix into this
        // one.
        dictSplitSolutions.Clear();

        StartCoroutine(CoCheckPulsePlus(callback));
    }

    IEnumerator CoCheckPulsePlus(Action<Dictionary<int, List<string>>> callback)
    {
        string levelName = GameConfigs.instance.levelData.levelName;
        string[] remainWords = BoardManager.instance.GetAllRemainWords();
        List<string> defaultWords = LevelManager.instance.listDefaultWords;

        if (remainWords.Length > 0)
        {
            string remainingWords = string.Join("\n", remainWords);
            string strDefaultWords = String.Join("\n", defaultWords);

            // Request data to server
            string url = solveServerURL + "/check-pulse-plus" + "?levelName=" + UnityWebRequest.EscapeURL(levelName) + "&words=" + UnityWebRequest.EscapeURL(remainingWords) + "&defaultWords=" + UnityWebRequest.EscapeURL(strDefaultWords);

            Debug.Log("Start check pulse plus with " + remainingWords);
            Debug.Log("Url: " + url);
            using (UnityWebRequest webRequest = UnityWebRequest.Get(url))
            {
                // Request and wait for the desired page.
                yield return webRequest.SendWebRequest();

                switch (webRequest.result)
                {
                    // Every outcome, including failure and an empty board, calls back with
                    // dictSplitSolutions, which is still empty on failure.
                    case UnityWebRequest.Result.ConnectionError:
                    case UnityWebRequest.Result.DataProcessingError:
                        Debug.Log("Request has connection err");
                        callback(dictSplitSolutions);
                        break;
                    case UnityWebRequest.Result.ProtocolError:
                        Debug.Log("Request has protocol err");
                        callback(dictSplitSolutions);
                        break;
                    case UnityWebRequest.Result.Success:
                        {
                            Debug.Log("Result " + webRequest.downloadHandler.text);

                            hintResult = JsonUtility.FromJson<HintResult>(webRequest.downloadHandler.text);
                            SplitSolution(hintResult);

                            callback(dictSplitSolutions);
                            break;
                        }
                }
            }
        }
        else
        {
            Debug.Log("Cannot check pulse plus");

            callback(dictSplitSolutions);
        }
        isLoading = false;
    }

    /// <summary>
    /// Splits each Solution string on commas and files each piece under its length, skipping
    /// repeats; "CAT,DOG" plus "DOG,BIRD" gives {3: [CAT, DOG], 4: [BIRD]}, and an empty piece as
    /// in "A,,B" lands under key 0.
    /// </summary>
    void SplitSolution(HintResult hintResult)
    {
        foreach(var solution in hintResult.solutions)
        {
            string[] strSolutionSplits = solution.solutions.Split(',');

            foreach (var sol in strSolutionSplits)
            {
                if (!dictSplitSolutions.ContainsKey(sol.Length))
                {
                    dictSplitSolutions[sol.Length] = new List<string>();
                }

                if (!dictSplitSolutions[sol.Length].Contains(sol))
                {
                    dictSplitSolutions[sol.Length].Add(sol);
                }
            }
        }
    }
}
