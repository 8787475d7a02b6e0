using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class Step11_Story : GameTest
{
    // ---- what the scenes hold, built as the scripts look it up ----

    /// <summary>A save slot file pair, chosen through "dataPath" as a loaded slot is.</summary>
    static void WriteSave(System.Action<Data> edit = null)
    {
        string root = Application.persistentDataPath;
        Directory.CreateDirectory(root + "/SavedGames");
        Directory.CreateDirectory(root + "/Bulk");
        var data = new Data { inventory_path = root + "/Bulk/SaveGame_Objects0.json" };
        edit?.Invoke(data);
        var items = new ItemData { item_picked_up = new string[0], not_spawnable = new string[0] };
        File.WriteAllBytes(data.inventory_path, Encryption.Encrypt(JsonUtility.ToJson(items)));
        File.WriteAllBytes(root + "/SavedGames/SaveGame0.json", Encryption.Encrypt(JsonUtility.ToJson(data)));
        PlayerPrefs.SetString("dataPath", root + "/SavedGames/SaveGame0.json");
    }

    static void WriteUserData(int numberOfNewGame)
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllBytes(Application.persistentDataPath + "/UserData.json",
            Encryption.Encrypt(JsonUtility.ToJson(new UserData { numberOfNewGame = numberOfNewGame })));
    }

    static UserDataHandler MakeUserData() => new GameObject("UserDataHandler") { tag = "UserDataHandler" }.AddComponent<UserDataHandler>();

    static GameData MakeGameData()
    {
        var go = new GameObject("GameDataHandler") { tag = "GameDataHandler" };
        var data = go.AddComponent<GameData>();
        go.AddComponent<GameDataHandler>();
        return data;
    }

    /// <summary>The player's object: only its name, body and dialog flag are read here (its own play is Step 6's).</summary>
    static Player MakePlayer(Vector3 at)
    {
        var go = new GameObject("Player_Gulgor");
        go.transform.position = at;
        go.AddComponent<Rigidbody2D>().isKinematic = true;
        go.AddComponent<BoxCollider2D>().size = new Vector2(1, 2);
        var player = go.AddComponent<Player>();
        player.enabled = false;
        return player;
    }

    static ConversationProcessor MakeProcessor(GameObject panel)
    {
        var go = Make("ConversationProcessor", panel);
        var cp = go.AddComponent<ConversationProcessor>();
        cp.leftSpeakerText = Make("LeftText", go).AddComponent<Text>();
        cp.leftSpeakerPortrait = Make("LeftPortrait", go).AddComponent<Animator>();
        cp.rightSpeakerText = Make("RightText", go).AddComponent<Text>();
        cp.rightSpeakerPortrait = Make("RightPortrait", go).AddComponent<Animator>();
        cp.skipButton = Make("Skip", go);
        cp.continueButton = Make("Continue", go);
        cp.pauseActive = Make("PausePanel");
        cp.pauseActive.SetActive(false);
        return cp;
    }

    /// <summary>A ContextChanger that swaps the HUD for the dialog panel.</summary>
    static ContextChanger AddContext(GameObject go, GameObject hud, GameObject panel)
    {
        var context = go.AddComponent<ContextChanger>();
        context.widgetsToHide = hud == null ? new CanvasRenderer[0] : new[] { hud.GetComponent<CanvasRenderer>() ?? hud.AddComponent<CanvasRenderer>() };
        context.widgetsToShow = new[] { panel.GetComponent<CanvasRenderer>() ?? panel.AddComponent<CanvasRenderer>() };
        context.canvasesToHide = new Canvas[0];
        context.canvasesToShow = new Canvas[0];
        return context;
    }

    /// <summary>The build list, with the names of the scenes loaded from here on.</summary>
    static List<string> Register()
    {
        var loaded = new List<string>();
        Scenes.Register();
        Host.SceneLoaded += scene => loaded.Add(scene.name);
        return loaded;
    }

    static void Click()
    {
        Input.SetKey(KeyCode.Mouse0, true);
        Host.Frame();
        Input.SetKey(KeyCode.Mouse0, false);
        Host.Frame();
    }

    static bool Playing(Animator a, string state) => a.GetCurrentAnimatorStateInfo(0).IsName(state);

    // ---- J41 dialogs ----

    [Fact]
    public void J41_Dialogs()
    {
        WriteSave();
        Player player = null;
        ConversationProcessor cp = null;
        GameObject hud = null, panel = null, place = null;
        RatKingBehavior ratKing = null;
        var after = new List<string>();
        Host.Build(() =>
        {
            MakeUserData();
            MakeGameData();
            player = MakePlayer(new Vector3(-10, 0, 0));
            hud = Make("HUD");
            panel = Make("DialogPanel");
            panel.SetActive(false);
            cp = MakeProcessor(panel);

            // by place: the Rat King's greeting, pausing play
            place = Make("RatKingGreeting");
            place.transform.position = new Vector3(5, 0, 0);
            place.AddComponent<BoxCollider2D>().isTrigger = true;
            var byPlace = place.AddComponent<LocationBasedDialogTrigger>();
            byPlace.player = player;
            byPlace.conversationProcessor = cp;
            byPlace.dialogSource = new TextAsset("Gulgor: Who goes there?\nRat King: The king of the sewers.");
            byPlace.delay = 0.5f;
            AddContext(place, hud, panel);

            // by boss health: the Rat King taunts at 40 % without stopping play
            var boss = Make("RatKing");
            boss.AddComponent<Animator>().SetBool("started", true);
            ratKing = boss.AddComponent<RatKingBehavior>();
            ratKing.maxHealth = ratKing.currentHealth = 100;
            var byHealth = boss.AddComponent<BossHealthBasedTrigger>();
            byHealth.player = player;
            byHealth.conversationProcessor = cp;
            byHealth.dialogSource = new TextAsset("Rat King: You will drown down here!");
            byHealth.lowerHealthPercent = 0.25f;
            byHealth.upperHealthPercent = 0.5f;
            var done = new UnityEngine.Events.UnityEvent();
            done.AddListener(() => after.Add("taunt over"));
            byHealth.callBackOnAllLinesDelivered = new[] { done };
            AddContext(boss, null, panel);
        });
        Host.RunFrames(5);
        Assert.False(panel.activeSelf);

        // Gulgor walks into the place: after the delay play stops and the first line is Gulgor's, on the left.
        player.transform.position = new Vector3(5, 0, 0);
        Assert.True(Host.RunUntil(() => Time.timeScale == 0f, 2f));
        Assert.True(player.dialogAreOn);
        Assert.False(hud.activeSelf);
        Assert.True(panel.activeSelf);
        Assert.False(place.activeSelf);
        Assert.True(cp.leftSpeakerText.gameObject.activeSelf);
        Assert.False(cp.rightSpeakerText.gameObject.activeSelf);
        Assert.Equal(" Who goes there?", cp.leftSpeakerText.text);
        Assert.True(Playing(cp.leftSpeakerPortrait, "anim_Gulgor"));
        Host.RunSeconds(1f);
        Assert.Equal(0, cp.CurrentDisplayedLine);

        // A click shows the next line, on the right; the click after the last line ends the dialog.
        Click();
        Assert.False(cp.leftSpeakerText.gameObject.activeSelf);
        Assert.Equal(" The king of the sewers.", cp.rightSpeakerText.text);
        Assert.True(Playing(cp.rightSpeakerPortrait, "anim_Rat King"));
        Click();
        Assert.Equal(1f, Time.timeScale);
        Assert.False(player.dialogAreOn);
        Assert.True(hud.activeSelf);
        Assert.False(panel.activeSelf);
        Assert.Equal(0, cp.NumberOfLines);

        // The boss falls to 40 % of its health: its line shows while play goes on, and passes by itself.
        ratKing.CurrentHealth = 40;
        Assert.True(Host.RunUntil(() => panel.activeSelf, 1f));
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(" You will drown down here!", cp.rightSpeakerText.text);
        Thread.Sleep(3100);
        Host.RunFrames(2);
        Assert.Equal(new[] { "taunt over" }, after);
        Assert.False(panel.activeSelf);
        Assert.Empty(Host.Errors);
    }

    // ---- J42 story intro cutscene ----

    const string IntroLines = "Scientist1: It is awake.\nGulgor: Where am I?\nMayor: Seal the lab.";

    /// <summary>Loads the build list's intro scene and builds its cutscene objects into it.</summary>
    static CutSceneHandler BuildIntro()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene("scene_intro");
        Host.Frame();
        CutSceneHandler handler = null;
        Host.Build(() =>
        {
            MakeUserData();
            var canvas = Make("Canvas");
            var box = Make("DialogBox", canvas);
            var left = Make("LeftArea", box);
            Make("LeftText", left).AddComponent<Text>();
            var right = Make("RightArea", box);
            Make("RightText", right).AddComponent<Text>();

            var textHandler = Make("TextHandler");
            var speakers = textHandler.AddComponent<SpeakerChooser>();
            speakers.leftAnim = Make("GulgorPortrait", canvas).AddComponent<Animator>();
            speakers.rightAnim = Make("OtherPortrait", canvas).AddComponent<Animator>();
            speakers.leftAnim.SetStateLength("anim_Gulgor", 1f);
            foreach (var state in new[] { "anim_Scientist1", "anim_Mayor" }) speakers.rightAnim.SetStateLength(state, 1f);
            var import = textHandler.AddComponent<TextImport>();
            import.textFile = new TextAsset(IntroLines);
            import.leftArea = left;
            import.rightArea = right;

            var fader = Make("GameFader", canvas);
            fader.AddComponent<Image>().color = new Color(0, 0, 0, 0);

            var director = Make("CutScene");
            handler = director.AddComponent<CutSceneHandler>();
            handler.canvasGroup = canvas.AddComponent<CanvasGroup>();
            handler.actorObjects = Enumerable.Range(0, 6).Select(i => Make("Actor" + i).AddComponent<SpriteRenderer>()).ToArray();
            handler.dialogBox = box;
            handler.skipText = Make("Skip", canvas);
            handler.skipText.AddComponent<Button>();
            handler.gulgorObject = Make("Gulgor").AddComponent<Animator>();
            handler.duration = 2f;
            handler.fadeSpeed = 2f;
            handler.screenFader = fader.AddComponent<ScreenFader>();
        });
        return handler;
    }

    [Fact]
    public void J42_IntroCutscene()
    {
        var loaded = Register();
        var handler = BuildIntro();
        var right = GameObject.Find("RightArea");
        var speakers = Object.FindObjectsOfType<SpeakerChooser>().Single();

        // The actors fade in over the duration.
        Host.RunSeconds(1f);
        Assert.InRange(handler.actorObjects[5].color.a, 0.4f, 0.6f);
        Assert.False(handler.dialogBox.activeSelf);
        Host.RunSeconds(2.2f);
        Assert.Equal(1f, handler.actorObjects[0].color.a);
        Assert.True(handler.dialogBox.activeSelf);
        Assert.False(handler.skipText.activeSelf);
        Assert.True(handler.gulgorObject.GetBool("playThis"));

        // The first line is up; each click shows the next one, on its speaker's side.
        Assert.Equal("It is awake.", right.GetComponentInChildren<Text>().text);
        Assert.True(Playing(speakers.rightAnim, "anim_Scientist1"));
        Click();
        var left = GameObject.Find("LeftArea");
        Assert.False(right.activeSelf);
        Assert.Equal("Where am I?", left.GetComponentInChildren<Text>().text);
        Assert.True(Playing(speakers.leftAnim, "anim_Gulgor"));
        Click();
        Assert.Equal("Seal the lab.", right.GetComponentInChildren<Text>().text);
        Assert.True(Playing(speakers.rightAnim, "anim_Mayor"));

        // A click after the last line ends it: the screen goes black and the level loads through the loading screen.
        Click();
        var fader = GameObject.Find("GameFader").GetComponent<Image>();
        Assert.True(Host.RunUntil(() => loaded.Last() == "scene_level1", 5f));
        Assert.Equal(1f, fader.color.a);
        Assert.Equal(new[] { "scene_intro", Scenes.Loading, "scene_level1" }, loaded);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void IntroOffersSkipFromTheSecondNewGame()
    {
        WriteUserData(1);
        var loaded = Register();
        var handler = BuildIntro();
        Host.RunSeconds(3.5f);
        Assert.True(handler.skipText.activeSelf);

        handler.SkipThis();
        Assert.False(handler.skipText.GetComponent<Button>().interactable);
        Assert.True(Host.RunUntil(() => loaded.Last() == "scene_level1", 3f));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void EachNewGameIsCounted()
    {
        Register();
        BuildIntro();
        Host.RunSeconds(3.5f);
        Assert.Equal(1, Object.FindObjectsOfType<UserDataHandler>().Single().numberOfNewGame);
        UnityEngine.SceneManagement.SceneManager.LoadScene("scene_level1");
        Host.Frame();

        // The next new game reads the count the last scene wrote back.
        var handler = BuildIntro();
        Host.RunSeconds(3.5f);
        Assert.Equal(2, Object.FindObjectsOfType<UserDataHandler>().Single().numberOfNewGame);
        Assert.True(handler.skipText.activeSelf);
    }
}
