/*
 * Holds the session's score, step count and game state, and sequences level changes. A level
 * change resets the counters, moves LevelManager to the new level, resets the board and refreshes
 * the UI. Listeners hear of state changes through OnGameStateChange, and of counter resets and
 * step changes through OnGameValueUpdated.
 */
using UnityEngine;
using UnityEngine.Events;

public class GameManager : SingletonMonoBehaviour<GameManager>
{
    public int score;
    public int step;
    public int bestScore;
    public GameConfigs gameConfigs;

    public UnityEvent OnGameStateChange = new UnityEvent();
    public UnityEvent OnGameValueUpdated = new UnityEvent();
    public GameState gameState;

    public override void Awake()
    {
        base.Awake();

        // When no GameConfigs instance exists yet, the scene's own gameConfigs object is
        // activated.
        if (GameConfigs.instance == null)
        {
            gameConfigs.gameObject.SetActive(true);
        }
    }

    // Start is called before the first frame update
    public override void Start()
    {
        UIManager.instance.UpdateUI();

        SetGameState(GameState.Playing);

        step = 0;
    }

    // Update is called once per frame
    public override void Update()
    {

    }

    public void SetGameState(GameState gs)
    {
        gameState = gs;

        OnGameStateChange.Invoke();
    }

    public void NextLevel()
    {
        // Nothing happens, not even the counter reset, when LevelManager reports no next level.
        if (LevelManager.instance.HasNextLevel())
        {
            Reset();
            int level = LevelManager.instance.level;
            level++;

            LevelManager.instance.level = level;

            LevelManager.instance.LoadLevel(level);

            BoardManager.instance.Reset();
            UIManager.instance.UpdateUI();
        }
    }

    public void PrevLevel()
    {
        // Score and step are reset even when the level is already 1 and no earlier level is
        // loaded.
        Reset();
        int level = LevelManager.instance.level;

        level--;
        if (level >= 1)
        {
            LevelManager.instance.level = level;
            LevelManager.instance.LoadLevel(level);

            BoardManager.instance.Reset();
            UIManager.instance.UpdateUI();
        }
    }

    public void Replay()
    {
        Reset();

        BoardManager.instance.Reset();
        UIManager.instance.ClearCommitWords();
        SetGameState(GameState.Playing);
    }

    public void Reset()
    {
        score = 0;
        step = 0;

        OnGameValueUpdated.Invoke();
    }

    public void BackToLevels()
    {
        LoadingScene.instance.LoadScene("Designer");
    }

    public void ExplodeLevel()
    {
        BoardManager.instance.ExplodeAll();
    }

    public void DecreaseScore()
    {
        // There is no lower bound, so the score can go negative.
        score -= GameConfigs.instance.letterScore;
        UIManager.instance.UpdateUI();
    }

    public void AddScore(int value = 1)
    {
        // This refreshes the UI directly and does not raise OnGameValueUpdated, unlike Reset and
        // AddStep.
        score += value;
        UIManager.instance.UpdateUI();
    }

    public void AddStep(int value)
    {
        step += value;
        OnGameValueUpdated.Invoke();
    }
}
