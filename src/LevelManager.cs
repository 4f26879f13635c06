/*
 * Loads the word dictionary and the current level's grid into shared arrays. Awake splits the
 * dictionary text asset into lines and groups them by length. It then loads either the designer
 * level from GameConfigs or the numbered level file from Resources. A level has one row per line.
 * A '-' in a row splits it into two words and is removed to give originLevelWords, which holds the
 * row's letters as one string. Only LoadLevel also writes the grid size into GameConfigs.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class Options
{
    public int option;
}

[System.Serializable]
public class Rules
{
    public int minimumScore;
    public int minimunPoints;
    public int rule = 1;
}

[System.Serializable]
public class LevelData
{
    public string levelName;
    public int rows;
    public int cols;
    public string data;
    public Rules rules;
    public Options options;
}

public class LevelManager : SingletonMonoBehaviour<LevelManager>
{
    /// <summary>
    /// LoadLevel and LoadDesignerLevel overwrite this.
    /// </summary>
    public string[] originLevelWords = new[] { "COME", "ON", "BABY", "LIGHT", "MY", "FIRE" };
    public TextAsset txtAssetDict;

    [HideInInspector] public string[] arrWordDict;

    /// <summary>
    /// Dictionary words grouped by length, so key 4 holds every four-letter line. An empty line,
    /// such as one after a trailing newline, lands under key 0.
    /// </summary>
    public Dictionary<int, List<string>> arrSplitDict = new Dictionary<int, List<string>>();

    public string[] arrLevelWords;

    public int level = 1;
    public int step;
    public int world = 1;
    public List<string> listDefaultWords; //All words in level

    public override void Awake()
    {
        base.Awake();

        var strDicts = txtAssetDict.text;
        // Removing carriage returns first means Windows line endings split cleanly on '\n' and no
        // word keeps a trailing '\r'.
        strDicts = strDicts.Replace("\r", string.Empty);
        arrWordDict = strDicts.Split('\n');

        foreach (var word in arrWordDict)
        {
            if (!arrSplitDict.ContainsKey(word.Length)) arrSplitDict[word.Length] = new List<string>();
            arrSplitDict[word.Length].Add(word);
        }

        Debug.Log("Splited dict count: " + arrSplitDict.Count);
        LoadSavedConfigs();

        if (GameConfigs.instance.isDesingerMode)
            LoadDesignerLevel();
        else
            //Load level theo map
            LoadLevel(level);
    }


    public void LoadSavedConfigs()
    {
    }

    public void SaveConfigs()
    {
    }

    /// <summary>
    /// Check xem coa next level hay ko
    /// Ko thi hien thong bao da hoan thanh
    /// </summary>
    /// <returns></returns>
    public bool HasNextLevel()
    {
        // Checks only that the next numbered file exists under Resources/Levels/Easy; its text is
        // not read.
        var textAsset = (TextAsset)Resources.Load("Levels/Easy/Level_" + (level + 1));
        if (textAsset != null) return true;
        return false;
    }

    public void LoadDesignerLevel()
    {
        var levelData = GameConfigs.instance.levelData;
        // Unlike LoadLevel, this leaves gameRows and gameCols in GameConfigs as they are.
        arrLevelWords = levelData.data.Trim().Split('\n');

        arrLevelWords = arrLevelWords.Select(w => w.Trim().ToUpper()).ToArray();
        // Example: row "CAT-DOG" gives the origin word "CATDOG" and the default words "CAT" and
        // "DOG"; row "-ON" gives only "ON".
        originLevelWords = arrLevelWords.Select(w => w.Replace("-", string.Empty)).ToArray();

        listDefaultWords = new List<string>();
        for (var i = 0; i < arrLevelWords.Length; i++)
        {
            //Split 2 cot of level to 2 word
            var words = arrLevelWords[i].Split('-');
            // Empty pieces from a leading, trailing or repeated '-' are skipped.
            foreach (var w in words)
                if (w.Length > 0)
                    listDefaultWords.Add(w);
        }
    }


    /// <summary>
    ///     Load A Level then update game 
    /// </summary>
    /// <param name="level"></param>
    public void LoadLevel(int level)
    {
        Debug.Log("Load current level: " + level);
        // Uses the same path pattern that HasNextLevel checks for level + 1.
        var textAsset = (TextAsset)Resources.Load("Levels/Easy/Level_" + level);

        arrLevelWords = textAsset.text.Trim().Split('\n');
        arrLevelWords = arrLevelWords.Select(w => w.Trim().ToUpper()).ToArray();
        originLevelWords = arrLevelWords.Select(w => w.Replace("-", string.Empty)).ToArray();

        GameConfigs.instance.gameRows = arrLevelWords.Length;
        // The board width is the first row's length, counted with any '-' it contains.
        GameConfigs.instance.gameCols = arrLevelWords[0].Length;

        listDefaultWords = new List<string>();
        for (var i = 0; i < arrLevelWords.Length; i++)
        {
            //Split 2 columns of level to 2 word
            var words = arrLevelWords[i].Split('-');
            foreach (var w in words)
                if (w.Length > 0)
                    listDefaultWords.Add(w);
        }
    }


    public override void Update()
    {
    }
}
