/*
 * Exercises four components directly rather than through the game's screens: a toggle button, a
 * message hint, a hint board and the word-found effect. The first three tests reset the player,
 * build the component inside Player.Build with its fields wired by a callback, then call its
 * public method and read back the colour, text or child objects it changed. The ripple test
 * instead runs listed level 2 through Play and checks the animator triggers left on board tiles.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>Components that other code calls (JOBS 26).</summary>
public class CallsTests
{
    /// <summary>
    /// Creates the component on a new GameObject named after its type, inside Player.Build, and
    /// runs set on the object and the component there, so fields the test needs are wired before
    /// Build returns.
    /// </summary>
    static T Make<T>(System.Action<GameObject, T> set = null) where T : MonoBehaviour, new()
    {
        T made = null;
        Player.Build(() =>
        {
            var go = new GameObject(typeof(T).Name);
            made = go.AddComponent<T>();
            set?.Invoke(go, made);
        });
        return made;
    }

    static TextMeshProUGUI Text() => new GameObject("txt").AddComponent<TextMeshProUGUI>();

    [Fact]
    public void ToggleButtonTintsItsSprite()
    {
        Player.Reset();
        var toggle = Make<ToggleButton>((go, _) => go.AddComponent<SpriteRenderer>());
        toggle.Toggle(true);
        Assert.Equal(Color.blue.ToString(), toggle.GetComponent<SpriteRenderer>().color.ToString());
        toggle.Toggle(false);
        Assert.Equal(Color.white.ToString(), toggle.GetComponent<SpriteRenderer>().color.ToString());
    }

    [Fact]
    public void MessageHintSetsBothTexts()
    {
        Player.Reset();
        var hint = Make<MessageHint>((_, h) => { h.txtInfo = Text(); h.txtHint = Text(); });
        hint.SetMessage("3 words left", "starts with C");
        Assert.Equal("3 words left", hint.txtInfo.text);
        Assert.Equal("starts with C", hint.txtHint.text);
    }

    [Fact]
    public void HintBoardReplacesItsWords()
    {
        Player.Reset();
        var board = Make<HintBoard>((go, b) =>
        {
            // The container is the board's own object, so hint words become children of
            // board.transform, which the child count below checks.
            b.objHintBoardContainer = go;
            b.prefabHintWord = Player.Prefab(new GameObject("HintWord"));
            b.prefabHintWord.AddComponent<TextMeshProUGUI>();
        });
        board.SetHintWords(new List<string> { "CAT", "ACT" });
        board.SetHintWords(new List<string> { "DOG" });
        // A short tick lets the words removed by the second call actually leave the hierarchy
        // before the child count is read.
        Player.Tick(0.02f);
        Assert.Equal("DOG", Assert.Single(board.listObjHintWords).GetComponent<TextMeshProUGUI>().text);
        Assert.Equal(1, board.transform.childCount);
    }

    [Fact]
    public void WordFoundEffectRipplesAlongTheRow()
    {
        var play = new Play().Level(2);
        Play.Find<WordFoundEffect>().StartEffectAtLine(1);
        play.Do("wait 0.1");
        // Columns 0 to 2 of row 1 receive the "joice" trigger within 0.1 s, while row 0 gets none.
        Assert.All(new[] { 0, 1, 2 }, c => Assert.Equal("joice", Play.Tile(1, c).animatorContainer.lastTrigger));
        Assert.Null(Play.Tile(0, 0).animatorContainer.lastTrigger);
    }
}
