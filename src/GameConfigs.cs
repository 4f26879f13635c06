/*
 * Holds play presets, user settings, layout spacing and the current level's data on one component
 * derived from SingletonMonoBehaviour. Awake runs the base setup before LoadConfigs, and HasRule
 * and HasOption read bit flags from the assigned levelData.
 */
using UnityEngine;

public class GameConfigs : SingletonMonoBehaviour<GameConfigs>
{
    [Header("Presets")]
    public GameMode mode;

    public int gameRows = 8;
    public int gameCols = 9;

    public int letterScore = 1;
    public int valueIncrease = 1;
    public int valueScoreFactor = 2;
    public float bombExplodeTime = 3f;
    public float rocketExplodeTime = 3f;
    public float swipeDistance = 50f;

    [Header("Settings")]
    public bool musicOn;
    public SwipeMode swipeMode;
    [Header("Debugging")]
    public bool isDebugging;

    [Header("EditorMode")]
    public bool isDesingerMode;
    public bool isUnscrambleMode;

    [Header("Justify")]
    public float boardSize = 1f;
    public float letterSize = 1f;
    public float lineSpace = 0.1f;
    public float letterSpace = 0.1f;

    public bool isSwipeMode = true;

    public string levelName = "";
    public LevelData levelData;

    public override void Awake()
    {
        base.Awake();
        LoadConfigs();
    }

    public override void Start() { }

    public override void Update() { }

    public void SaveConfigs()
    {
        Debug.Log("Game save configs");
    }

    public void LoadConfigs()
    {
        
    }

    public bool HasRule(LevelRules rule)
    {
        // A rule matches only when all of its bits are set, e.g. rules.rule 6 with rule 4 gives 4,
        // so true, and with rule 1 gives 0, so false; a zero-valued rule always matches.
        if ((this.levelData.rules.rule & (int)rule) == (int)rule)
        {
            return true;
        }
        return false;
    }

    public bool HasOption(LevelOptions option)
    {
        // Uses the same all-bits test against options.option, and levelData must be assigned
        // before either call.
        if ((this.levelData.options.option & (int)option) == (int)option)
        {
            return true;
        }
        return false;
    }
}
