/*
 * Drives the game loop and a text command interface over it. The constructor resets Player, builds
 * the scenes through Scenes.Start and runs a first frame; after that each Frame call advances
 * Player by one tick. Execute parses one command line and feeds the matching click, text or
 * pointer actions into Player, running a Frame between steps so the game sees them on separate
 * frames. Screen walks Player.LiveObjects and prints lines for the visible tiles, counters,
 * effects, texts, inputs, toggles and buttons.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Unity's part: runs the frames and turns typed commands into clicks, taps and swipes.
/// In real time each frame takes its real length; otherwise (tests) frames are 1/60 s of game time
/// run at once, each waiting for requests to outside services that are still in flight.
/// </summary>
public class GameStart
{
    /// <summary>
    /// Game time per frame when not in real time, and the target frame length in real time: 1/60 s,
    /// about 16.7 ms.
    /// </summary>
    const float FrameTime = 1f / 60f;
    readonly bool realTime;
    readonly Stopwatch clock = Stopwatch.StartNew();
    /// <summary>
    /// Clock time, in seconds, of the last real-time frame; it starts at 0, so the first frame's
    /// step is the time since the stopwatch started.
    /// </summary>
    double lastFrame;

    public GameStart(bool realTime)
    {
        this.realTime = realTime;
        Player.Reset();
        Scenes.Start();
        Frame();
    }

    public void Frame()
    {
        if (realTime)
        {
            // Sleeps out the rest of the 1/60 s since the last frame; when the last frame ran
            // late, wait is negative and there is no sleep.
            double wait = lastFrame + FrameTime - clock.Elapsed.TotalSeconds;
            if (wait > 0) Thread.Sleep(TimeSpan.FromSeconds(wait));
            double now = clock.Elapsed.TotalSeconds;
            // Caps the step at 0.1 s, so after a 0.5 s gap the game advances only 0.1 s.
            Player.Tick((float)Math.Min(now - lastFrame, 0.1));
            lastFrame = now;
            return;
        }
        // Polls every 2 ms until Player.busy drops to zero, but gives up after 30 s of wall time
        // so a request that never finishes still lets the frame run.
        for (var waited = Stopwatch.StartNew(); Player.busy > 0 && waited.Elapsed.TotalSeconds < 30;) Thread.Sleep(2);
        Thread.Sleep(1);
        Player.Tick(FrameTime);
    }

    void Frames(double seconds)
    {
        // Runs whole frames until their total reaches seconds, so a fraction of a frame rounds up:
        // wait 0.05 runs 3 frames (t = 0, 1/60, 2/60), and wait 0 or a negative value runs none.
        for (double t = 0; t < seconds; t += FrameTime) Frame();
    }

    /// <summary>Runs one command; returns what it prints, or null for quit.</summary>
    public string Execute(string line)
    {
        // Empty entries are dropped, so repeated spaces don't shift argument positions.
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return "";
        // Uses the invariant culture so "0.5" parses the same in any locale; a bad number throws
        // FormatException, which the catch turns into an error line.
        float Num(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
        try
        {
            switch (words[0])
            {
                case "click":
                    // The optional third word picks the Nth match in LiveObjects order, counting
                    // from 1: "click Tile 2" picks the second.
                    var target = Find(words[1], words.Length > 2 ? int.Parse(words[2]) : 1);
                    if (target == null) return "no object " + words[1] + " on screen\n";
                    Player.Click(target);
                    // One frame lets the click's handlers run before the next command is read.
                    Frame();
                    return "";
                case "type":
                    var field = Find(words[1], 1)?.GetComponent<TMP_InputField>();
                    if (field == null) return "no input field " + words[1] + " on screen\n";
                    // Sets the text with no frame; the words after the field name are rejoined
                    // with single spaces, so "type inputEmail a  b" stores "a b".
                    field.text = string.Join(" ", words.Skip(2));
                    return "";
                case "tap":
                    // Press and release fall on separate frames, so the game sees a tap rather
                    // than both events in one frame.
                    Player.PointerDown(new Vector2(Num(1), Num(2)));
                    Frame();
                    Player.PointerUp();
                    Frame();
                    return "";
                case "swipe":
                    Player.PointerDown(new Vector2(Num(1), Num(2)));
                    Frame();
                    // Moves in five equal steps, one frame each: "swipe 100 200 50 0" visits x =
                    // 110, 120, 130, 140, 150 at y = 200.
                    for (int i = 1; i <= 5; i++)
                    {
                        Player.PointerMove(new Vector2(Num(1) + Num(3) * i / 5, Num(2) + Num(4) * i / 5));
                        Frame();
                    }
                    Player.PointerUp();
                    Frame();
                    return "";
                case "wait":
                    Frames(Num(1));
                    return "";
                case "screen":
                    return Screen();
                case "quit":
                    return null;
                default:
                    return "commands: click NAME [N], type NAME TEXT, tap X Y, swipe X Y DX DY, wait SECONDS, screen, quit\n";
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException)
        {
            // Only missing words (IndexOutOfRangeException) and unparsable numbers end up here;
            // any other exception passes on to the caller.
            return "bad command: " + line + "\n";
        }
    }

    /// <summary>
    /// Also matches instantiated copies, which Unity names "X(Clone)"; an n of 0 or less gives the
    /// first match.
    /// </summary>
    static GameObject Find(string name, int n) =>
        Player.LiveObjects().Where(g => g.name == name || g.name == name + "(Clone)").Skip(n - 1).FirstOrDefault();

    /// <summary>
    /// True when go or any of its ancestors has a T component.
    /// </summary>
    static bool Within<T>(GameObject go) where T : Component
    {
        for (Transform t = go.transform; t != null; t = t.parent)
            if (t.GetComponent<T>() != null) return true;
        return false;
    }

    /// <summary>
    /// An object counts as hidden when it or any ancestor has a CanvasGroup faded to an alpha of
    /// 0.01 or less.
    /// </summary>
    static bool Hidden(GameObject go)
    {
        for (Transform t = go.transform; t != null; t = t.parent)
            if (t.GetComponent<CanvasGroup>() is CanvasGroup g && g.alpha <= 0.01f) return true;
        return false;
    }

    /// <summary>What a person would see: texts, buttons, tiles, hint counters and effects.</summary>
    public static string Screen()
    {
        var sb = new StringBuilder();
        var cam = Camera.main;
        // Converts a world position to screen pixels with the main camera, rounded to whole
        // pixels.
        string At(Transform t)
        {
            Vector3 p = cam.WorldToScreenPoint(t.position);
            return Math.Round(p.x) + " " + Math.Round(p.y);
        }
        foreach (var go in Player.LiveObjects().Where(g => !Hidden(g)).ToList())
        {
            if (go.GetComponent<Letter>() is Letter letter)
            {
                // A tile whose letter text is inactive prints "#" in place of the letter, followed
                // by its position and background colour.
                sb.Append("tile ").Append(letter.txtLetter.gameObject.activeInHierarchy ? letter.txtLetter.text : "#").Append(' ')
                  .Append(At(go.transform)).Append(' ').Append(letter.objBg.GetComponent<SpriteRenderer>().color);
                if (letter.txtValue.gameObject.activeInHierarchy) sb.Append(" value ").Append(letter.txtValue.text);
                if (letter.animatorContainer.GetBool("isSelected")) sb.Append(" selected");
                if (letter.isRock) sb.Append(" rock");
                // "turned" marks a tile whose LetterFlip is currently flipping.
                if (go.GetComponent<LetterFlip>() is LetterFlip flip && flip.isFlipping) sb.Append(" turned");
                sb.AppendLine();
            }
            else if (go.GetComponent<HintCount>() is HintCount count)
                sb.Append("counter ").Append(count.txtQuantity.text).Append(' ').Append(At(go.transform)).AppendLine();
            else if (go.GetComponent<ParticleSystem>() is ParticleSystem ps && ps.IsAlive())
                sb.Append("effect ").Append(go.name).Append(' ').Append(At(go.transform)).AppendLine();
            // Children of tiles and hint counters were already reported above in their parent's
            // line, so their texts are not listed again; the tile or counter object itself also
            // stops here.
            if (Within<Letter>(go) || Within<HintCount>(go)) continue;
            if (go.GetComponent<TMP_Text>() is TMP_Text text)
                sb.Append("text ").Append(go.name).Append(" \"").Append(text.text).Append("\" ").Append(text.color).AppendLine();
            if (go.GetComponent<TMP_InputField>() is TMP_InputField input)
                sb.Append("input ").Append(go.name).Append(" \"").Append(input.text).AppendLine("\"");
            // A toggle is reported only as a toggle, even if it also carries a Button.
            if (go.GetComponent<Toggle>() is Toggle toggle)
                sb.Append("toggle ").Append(go.name).AppendLine(toggle.isOn ? " on" : " off");
            else if (go.GetComponent<Button>() != null || go.GetComponent<BoosterItem>() != null)
                sb.Append("button ").Append(go.name).AppendLine(go.GetComponent<Image>() is Image image ? " " + image.color : "");
        }
        return sb.ToString();
    }
}
