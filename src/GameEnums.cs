public enum GameState
{
    Playing,
    Win
}

public enum GameMode
{
}

public enum SwipeMode
{
    FreeHighLight
}

/// <summary>
/// Bit flags; a level's rule mask combines them and GameConfigs.HasRule tests them. The TEST level
/// uses 15, the four lowest: its empty cells under letters stay empty, as it has no Gravity.
/// </summary>
[System.Flags]
public enum LevelRules
{
    AllGreenWin = 1,
    WordFlip = 2,
    ClearGreen = 4,
    OrphanFlip = 8,
    SelectExplode = 16,
    Gravity = 32
}

[System.Flags]
public enum LevelOptions
{
    UseRainbowColors = 1
}

/// <summary>
/// How a cell was last emptied or filled; an empty cell of the level data keeps IsNormal.
/// </summary>
public enum LetterStatus
{
    IsNormal,
    IsRock,
    IsClearByEat,
    IsClearByUser,
    IsFalledByEat,
    IsFalledByUser
}

public enum MoveDirection
{
    Up,
    Down,
    Left,
    Right
}

public enum SwipeAction
{
    SwipeLeft,
    SwipeRight,
    SwipeUp,
    SwipeDown
}

/// <summary>
/// BoosterManager indexes its seven items (0 to 6) by this value, None included; the items past
/// None are boosters with no type of their own yet.
/// </summary>
public enum BoosterType
{
    BoosterBomb,
    BoosterCorrectOne,
    BoosterSuperTeleport,
    None
}

/// <summary>
/// Indexes EffectManager.listPrefabEffects, which also holds the score text at 2 and the rocket
/// trail at 4.
/// </summary>
public enum EffectType
{
    Eff_Hit,
    Eff_BombExplode
}

/// <summary>
/// Indexes UIManager.messageIcons.
/// </summary>
public enum MessageIcon
{
    Bomb
}
