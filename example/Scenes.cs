/*
 * Builds every scene object in code and wires the fields and listeners that a scene file would
 * otherwise hold. Start registers one builder per scene name with Player, builds the cross-scene
 * objects once and then loads Home; Player calls a builder each time its scene loads. Each builder
 * creates a camera, a canvas and that scene's components, filling their fields inside the setter
 * passed to Add and linking buttons to component methods. Prefabs come from Player.Prefab and are
 * filled in the same way. The solve server URL and the word list come from environment variables,
 * and the word list is cached after its first read.
 */
using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Rendering;
using UnityEngine.UI;

/// <summary>
/// Builds the game's scenes in code, as Unity's scene files would: the objects that live across
/// scenes, then Home, Designer and Gameplay. World objects are in units (the camera shows 10 units
/// from bottom to top); UI objects are in screen pixels, origin at the bottom left.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Tile background colour; Letter.defaultColor is set to the same value, so a tile starts out
    /// in its default colour.
    /// </summary>
    static readonly Color TileColor = new Color(0.96f, 0.94f, 0.88f);

    /// <summary>Registers the scenes and builds what lives across them, then opens Home.</summary>
    public static void Start()
    {
        // Builders are registered by name first, because the LoadScene call at the end looks
        // "Home" up among them.
        Player.RegisterScene("Home", BuildHome);
        Player.RegisterScene("Designer", BuildDesigner);
        Player.RegisterScene("Gameplay", BuildGameplay);
        // The persistent objects are built before Home, so they already exist when Home's objects
        // are created.
        Player.Build(BuildPersistent);
        Player.LoadScene("Home");
    }

    // Helpers --------------------------------------------------------------------------------

    static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, bool active = true)
    {
        var go = new GameObject(name);
        // worldPositionStays is false and the position is set as localPosition, so x and y are
        // relative to the parent; with no parent they are world coordinates.
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        go.SetActive(active);
        return go;
    }

    static T Add<T>(GameObject go, Action<T> set = null) where T : Component, new()
    {
        // The optional setter runs on the new component right after it is added, so fields can be
        // filled inline before the component is returned.
        var c = go.AddComponent<T>();
        set?.Invoke(c);
        return c;
    }

    static TextMeshProUGUI Text(string name, Transform parent, float x, float y, string text = "", bool active = true) =>
        Add<TextMeshProUGUI>(Obj(name, parent, x, y, active), t => t.text = text);

    static Button ButtonTo(string name, Transform parent, float x, float y, UnityAction action)
    {
        var button = Add<Button>(Obj(name, parent, x, y));
        button.onClick.AddPersistentListener(action);
        return button;
    }

    /// <summary>
    /// Registers a fresh object as a prefab with Player; its children and components are then added
    /// to it like those of any other object.
    /// </summary>
    static GameObject Prefab(string name) => Player.Prefab(new GameObject(name));

    static GameObject MainCamera()
    {
        var cam = Obj("Main Camera");
        // At z = -10 the camera looks at the z = 0 plane where world objects are placed.
        cam.transform.position = new Vector3(0, 0, -10);
        Add<Camera>(cam);
        return cam;
    }

    // Scenes ---------------------------------------------------------------------------------

    static void BuildPersistent()
    {
        var configs = Obj("GameConfigs");
        // The Gameplay scene builds its own GameConfigs with these same values.
        Add<GameConfigs>(configs, c => { c.letterSpace = 1f; c.lineSpace = 1f; c.boardSize = 0.8f; });

        var loading = Obj("LoadingScene");
        var overlay = Obj("LoadingOverlay", loading.transform);
        // Each tip becomes its own Tutorial prefab holding one text at pixel 540, 960.
        var tutorials = new[] { "Swipe a tile onto its neighbour to swap them", "Tap two tiles to teleport them", "Make every row a word to win" }
            .Select(tip =>
            {
                var prefab = Prefab("Tutorial");
                Text("txtTutorial", prefab.transform, 540, 960, tip);
                return prefab;
            }).ToArray();
        // The controller is created first because the LoadingScene setter below stores a reference
        // to it.
        var controller = Add<LoadingTutorialController>(overlay, c =>
        {
            c.loadingTutorials = tutorials;
            c.tutorialContainer = Obj("TutorialContainer", overlay.transform);
        });
        Add<LoadingScene>(loading, s =>
        {
            // The CanvasGroup goes on the overlay, so fading it hides the overlay and the tutorial
            // container under it but not the LoadingScene object itself.
            s.loadingCanvasGroup = Add<CanvasGroup>(overlay);
            s.loadingTutorialController = controller;
        });

        var ads = Obj("AdsManager");
        Add<AdsManager>(ads);
        // Only these three roots are marked to survive scene loads; their children go with them.
        foreach (var go in new[] { configs, loading, ads }) UnityEngine.Object.DontDestroyOnLoad(go);
    }

    static void BuildHome()
    {
        MainCamera();
        var canvas = Obj("HomeCanvas").transform;
        Text("txtTitle", canvas, 540, 1700, "WORD PUZZLE");
        var email = Add<TMP_InputField>(Obj("inputEmail", canvas, 540, 1300));
        var password = Add<TMP_InputField>(Obj("inputPassword", canvas, 540, 1200));
        // FBAuth reads the two input fields created above; "type inputEmail ..." in GameStart
        // fills them.
        var auth = Add<FBAuth>(Obj("FBAuth"), a => { a.inputEmail = email; a.inputPassword = password; });
        // Each button is named after the FBAuth method it calls, so "click OnFakeSignIn" runs that
        // method.
        ButtonTo("OnSignInWithUsernamePassword", canvas, 540, 1080, auth.OnSignInWithUsernamePassword);
        ButtonTo("OnGGSignIn", canvas, 540, 900, auth.OnGGSignIn);
        ButtonTo("OnFakeSignIn", canvas, 540, 780, auth.OnFakeSignIn);
        ButtonTo("OnGameSignIn", canvas, 540, 600, auth.OnGameSignIn);
    }

    static void BuildDesigner()
    {
        MainCamera();
        var canvas = Obj("DesignerCanvas").transform;
        var list = Obj("LevelList", canvas, 540, 1400);
        var loading = Text("txtLoading", canvas, 540, 1500, "Loading levels...");
        // The toggle must exist before the manager's setter stores it; its listener is added only
        // once the manager exists, because the listener is the manager's method.
        var toggle = Add<Toggle>(Obj("UpdateUnscrambleMode", canvas, 300, 300));
        Text("txtUnscramble", canvas, 500, 300, "Unscramble mode");

        var item = Prefab("LevelItem");
        var design = Add<LevelDesign>(item, d =>
        {
            d.txtLevelName = Text("txtLevelName", item.transform, 0, 30);
            d.txtData = Text("txtData", item.transform, 0, -30);
        });
        // The item's button is wired to the prefab's own LevelDesign.LoadLevel.
        Add<Button>(item).onClick.AddPersistentListener(design.LoadLevel);

        var manager = Add<DesignLevelManager>(Obj("DesignLevelManager"), m =>
        {
            m.objLevelContainer = list;
            m.prefabLevelDesign = item;
            m.txtLoading = loading.gameObject;
            m.toggleUnscrambleMode = toggle;
        });
        toggle.onValueChanged.AddPersistentListener(manager.UpdateUnscrambleMode);
        ButtonTo("SignOut", canvas, 780, 300, manager.SignOut);
    }

    static void BuildGameplay()
    {
        MainCamera();
        var canvas = Obj("GameplayCanvas").transform;

        // An inactive GameConfigs with the same values as the persistent one; GameManager's
        // gameConfigs field is pointed at it.
        var fallbackConfigs = Obj("GameConfigs", active: false);
        Add<GameConfigs>(fallbackConfigs, c => { c.letterSpace = 1f; c.lineSpace = 1f; c.boardSize = 0.8f; });
        var game = Add<GameManager>(Obj("GameManager"), g => g.gameConfigs = fallbackConfigs.GetComponent<GameConfigs>());

        // The word list is read on the first Gameplay build and kept in the static field, so later
        // loads reuse it.
        Add<LevelManager>(Obj("LevelManager"), l => l.txtAssetDict = Dictionary());

        // HUD
        var txtLevel = Text("txtLevel", canvas, 200, 1850);
        var txtScore = Text("txtScore", canvas, 540, 1850);
        var txtStep = Text("txtStep", canvas, 880, 1850);
        Add<GameFPS>(Obj("GameFPS", canvas), f => f.fpsText = Text("txtFPS", canvas, 1000, 1900));
        Add<ShowBannerAds>(Obj("Banner", canvas, 540, 40));
        var inGame = Add<InGameUI>(Obj("InGameUI", canvas), ui =>
        {
            ui.txtMode = Text("txtMode", canvas, 200, 1780);
            // The win text starts inactive.
            ui.txtWin = Text("txtWin", canvas, 540, 1500, "YOU WIN!", false);
            ui.txtRules = Text("txtRules", canvas, 880, 1780);
        });
        ButtonTo("NextLevel", canvas, 900, 420, game.NextLevel);
        ButtonTo("PrevLevel", canvas, 180, 420, game.PrevLevel);
        ButtonTo("Replay", canvas, 540, 420, game.Replay);
        // The back button is both wired to GameManager.BackToLevels and stored on InGameUI.
        inGame.btnBackToLevels = ButtonTo("BackToLevels", canvas, 100, 1700, game.BackToLevels);
        ButtonTo("ExplodeLevel", canvas, 980, 1700, game.ExplodeLevel);
        var rewardButton = Obj("ShowRewardAds", canvas, 540, 120);
        // The reward button calls the ButtonActionController on its own object.
        Add<Button>(rewardButton).onClick.AddPersistentListener(Add<ButtonActionController>(rewardButton).ShowRewardAds);

        // Board
        var boardObj = Obj("Board", null, 0, 1f);
        var letters = Obj("Letters", boardObj.transform);
        Add<ScaleBaseOnColumns>(letters);
        var background = Obj("Background", boardObj.transform);
        // The background is 9 by 8 units; z = 1 places it farther from the camera at z = -10 than
        // the letters at z = 0.
        background.transform.localScale = new Vector3(9, 8, 1);
        background.transform.localPosition = new Vector3(0, 0, 1);
        Add<SpriteRenderer>(background, r => r.color = new Color(0.2f, 0.25f, 0.35f));
        var board = Add<BoardManager>(boardObj, b =>
        {
            b.prefabLetter = LetterPrefab();
            b.objLetterContainer = letters;
            b.objBackground = background;
            // The debug text starts inactive.
            b.txtDebug = Text("txtDebug", canvas, 540, 300, "", false);
            b.scoreTarget = txtScore.gameObject;
        });
        Add<UnscrambleController>(boardObj);
        Add<BoardLettersFlipEffect>(boardObj);
        // The boosters and the word-found effect sit on the board object and are linked into
        // BoardManager after it has been added.
        board.boosterTeleport = Add<BoosterTeleport>(boardObj);
        board.boosterMoveOneToCorrect = Add<BoosterMoveOneToCorrect>(boardObj);
        board.wordFoundEffect = Add<WordFoundEffect>(boardObj);
        ButtonTo("CheckPulse", canvas, 300, 560, board.CheckPulse);
        ButtonTo("CheckPulsePlus", canvas, 780, 560, board.CheckPulsePlus);

        Add<EffectManager>(Obj("EffectManager"), e =>
        {
            e.objEffectContainer = Obj("Effects");
            e.objUIEffectContainer = Obj("UIEffects", canvas);
            e.objScoreUI = txtScore.gameObject;
            // The order is fixed: positions 0 and 1 match EffectType, and Eff_Collect is at 3.
            e.listPrefabEffects = new[] { HitEffect(), ExplosionEffect(), ScoreText(), Effect("Eff_Collect", 0.5f), RocketTrail() }.ToList();
        });

        // The hint board starts inactive and closes on a tap through MessageCloseOnTap.
        var hintBoard = Obj("HintBoard", canvas, 540, 1000, false);
        Add<MessageCloseOnTap>(hintBoard);
        Add<HintBoard>(hintBoard, h =>
        {
            h.objHintBoardContainer = Obj("HintWords", hintBoard.transform);
            var word = Prefab("HintWord");
            Add<TextMeshProUGUI>(word);
            h.prefabHintWord = word;
        });
        Add<HintController>(Obj("HintController"), h =>
        {
            h.objHintContainer = Obj("HintCounts");
            h.prefabHintCount = HintCountPrefab();
            h.objHintBoard = hintBoard;
        });

        Add<BoosterManager>(Obj("BoosterManager"), m =>
        {
            // Casting 4 to 6 gives unnamed enum values, so those objects are named BoosterItem_4
            // to BoosterItem_6; only the None item (3) starts inactive. The x positions run from
            // 120 to 960 in steps of 140.
            for (int i = 0; i < 7; i++)
            {
                var type = (BoosterType)i;
                var item = Obj("BoosterItem_" + type, canvas, 120 + i * 140, 250, type != BoosterType.None);
                Add<Image>(item);
                // Relies on listBootsterItems already being a list on a fresh BoosterManager.
                m.listBootsterItems.Add(Add<BoosterItem>(item, b => b.type = type));
            }
        });

        // The backend gets the same URL as SolveServerUrl, with any trailing slash removed.
        Add<BackendManager>(Obj("BackendManager"), b => b.solveServerURL = SolveServerUrl);

        Add<UIManager>(Obj("UIManager"), ui =>
        {
            ui.txtScore = txtScore;
            ui.txtLevel = txtLevel;
            ui.txtStep = txtStep;
            // The loading panel and every message below start inactive at pixel 540 on x.
            ui.objPanelLoading = Text("PanelLoading", canvas, 540, 960, "Loading...", false).gameObject;
            ui.objMessage = MessageBox(canvas);
            ui.objMessageNoPulse = Message(canvas, "MessageNoPulse", "No pulse");
            ui.objMessageHasPulse = Message(canvas, "MessageHasPulse", "You have pulse");
            ui.objMessageOutOfCheck = Message(canvas, "MessageOutOfCheck", "Out of checks");
            ui.objMessageChecking = Text("MessageChecking", canvas, 540, 1100, "Checking pulse...", false).gameObject;
            var result = Obj("MessageResult", canvas, 540, 1100, false);
            Add<MessageResult>(result, r => r.txtMsg = Text("txtMsg", result.transform, 0, 0));
            ui.objMessageResult = result;
            ui.objCommitWordsContainer = Obj("CommitWords", canvas, 540, 700);
            var commitWord = Prefab("CommitWord");
            Add<TextMeshProUGUI>(commitWord);
            Add<CommitWord>(commitWord);
            ui.prefabCommitWord = commitWord;
            // One sprite, at index 0 to match MessageIcon.Bomb.
            ui.messageIcons = new[] { new Sprite { name = "Bomb" } };
            var withIcon = Obj("MessageWithIcon", canvas, 540, 1100, false);
            Add<MessageCloseOnTap>(withIcon);
            Add<MessageWithIcon>(withIcon, m =>
            {
                // The icon sits 300 pixels left of the message text.
                m.imgIcon = Add<Image>(Obj("imgIcon", withIcon.transform, -300, 0));
                m.txtMsg = Text("txtMsg", withIcon.transform, 0, 0);
            });
            ui.objMessageWithIcon = withIcon;
            ui.objPopupDictionary = Obj("PopupDictionary", canvas, 540, 960, false);
        });
    }

    // Prefabs --------------------------------------------------------------------------------

    static GameObject LetterPrefab()
    {
        var prefab = Prefab("Letter");
        // The visuals sit under Container, so the Animator added to Container drives them as one.
        var container = Obj("Container", prefab.transform);
        var bg = Obj("Bg", container.transform);
        Add<SpriteRenderer>(bg, r => r.color = TileColor);
        var txtLetter = Add<TextMeshPro>(Obj("txtLetter", container.transform));
        var txtBack = Add<TextMeshPro>(Obj("txtBack", container.transform));
        // The value text is offset 0.35 units up and to the right within the tile.
        var txtValue = Add<TextMeshPro>(Obj("txtValue", container.transform, 0.35f, 0.35f));
        Add<SortingGroup>(prefab);
        Add<BoxCollider2D>(prefab);
        // A kinematic body is moved only by code, not by gravity or forces.
        Add<Rigidbody2D>(prefab, r => r.bodyType = RigidbodyType2D.Kinematic);
        Add<Letter>(prefab, l =>
        {
            l.txtLetter = txtLetter;
            l.txtValue = txtValue;
            l.objBg = bg;
            l.animatorContainer = Add<Animator>(container);
            l.defaultColor = TileColor;
            l.highlightColor = new Color(0.3f, 0.69f, 0.31f);
            l.dragColor = new Color(1f, 0.84f, 0.31f);
            l.rockColor = new Color(0.38f, 0.38f, 0.38f);
            l.outlineColor = Color.black;
            // Ten shade colours at hues 0, 0.1, and so on up to 0.9.
            l.arrShadeColor = Enumerable.Range(0, 10).Select(i => Rainbow(i / 10f)).ToArray();
        });
        Add<LetterEffectDestroy>(prefab);
        Add<LetterFlip>(prefab, f => { f.txtFrontLetter = txtLetter; f.txtBackLetter = txtBack; });
        return prefab;
    }

    /// <summary>
    /// Each channel is a cosine of the hue, with the phases a third of a turn apart, so every
    /// channel stays between 0.2 and 0.9. At hue 0: R = 0.55 + 0.35 = 0.9, while G and B = 0.55 -
    /// 0.175 = 0.375.
    /// </summary>
    static Color Rainbow(float hue)
    {
        float Channel(float offset) => 0.55f + 0.35f * (float)Math.Cos(2 * Math.PI * (hue + offset));
        return new Color(Channel(0), Channel(2 / 3f), Channel(1 / 3f));
    }

    static GameObject HintCountPrefab()
    {
        var prefab = Prefab("HintCount");
        // A 0.4 by 0.4 unit collider gives the counter an area that can be hit.
        Add<BoxCollider2D>(prefab, c => c.size = new Vector2(0.4f, 0.4f));
        Add<HintCount>(prefab, h => h.txtQuantity = Add<TextMeshPro>(Obj("txtQuantity", prefab.transform)));
        return prefab;
    }

    static GameObject Effect(string name, float duration)
    {
        var prefab = Prefab(name);
        // Each effect is a particle system with the given duration plus CFX_AutoDestructShuriken.
        Add<ParticleSystem>(prefab, p => p.duration = duration);
        Add<CFX_AutoDestructShuriken>(prefab);
        return prefab;
    }

    static GameObject HitEffect()
    {
        var prefab = Effect("Eff_Hit", 0.6f);
        // A random rotation of up to 360 degrees about z.
        Add<CFX_Demo_RandomDir>(prefab, d => d.max = new Vector3(0, 0, 360));
        return prefab;
    }

    static GameObject ExplosionEffect()
    {
        var prefab = Effect("Eff_BombExplode", 10f);
        // The system lasts 10 s, but CFX_AutoStopLoopedEffect is given 1.5 s.
        Add<CFX_AutoStopLoopedEffect>(prefab, s => s.effectDuration = 1.5f);
        Add<CFX_Demo_Translate>(prefab, t => { t.speed = 0.5f; t.rotation = Vector3.zero; t.axis = Vector3.up; });
        Add<CFX_AutoRotate>(prefab, r => r.rotation = new Vector3(0, 0, 90));
        return prefab;
    }

    static GameObject RocketTrail()
    {
        var prefab = Effect("Eff_RocketTrail", 0.4f);
        Add<CFX_Demo_RandomDirectionTranslate>(prefab, t => { t.speed = 0.2f; t.axis = new Vector3(1, 1, 0); });
        return prefab;
    }

    static GameObject ScoreText()
    {
        var prefab = Prefab("ScoreText");
        Add<TextMeshProUGUI>(prefab);
        return prefab;
    }

    static GameObject Message(Transform canvas, string name, string text)
    {
        // Plain messages are texts that start inactive at 540, 1100 and close on a tap.
        var message = Text(name, canvas, 540, 1100, text, false).gameObject;
        Add<MessageCloseOnTap>(message);
        return message;
    }

    static GameObject MessageBox(Transform canvas)
    {
        var message = Obj("MessageBox", canvas, 540, 1100, false);
        Add<MessageCloseOnTap>(message);
        Add<MessageBox>(message, m =>
        {
            m.txtTitle = Text("txtTitle", message.transform, 0, 80);
            m.txtBody = Text("txtBody", message.transform, 0, 0);
        });
        return message;
    }

    // Settings -------------------------------------------------------------------------------

    /// <summary>The solving server, on this machine: SOLVE_SERVER_URL, as the server reads it.</summary>
    public static string SolveServerUrl => (Environment.GetEnvironmentVariable("SOLVE_SERVER_URL") ?? "http://127.0.0.1:5057").TrimEnd('/');

    /// <summary>
    /// Holds the word list once it has been read; null until the first Dictionary call.
    /// </summary>
    static TextAsset dictionary;

    /// <summary>Debian's word list (WORDS_FILE, else /usr/share/dict/words) in upper case.</summary>
    static TextAsset Dictionary() => dictionary ??= new TextAsset(
        File.ReadAllText(Environment.GetEnvironmentVariable("WORDS_FILE") ?? "/usr/share/dict/words").ToUpperInvariant());
}
