/*
 * Story tests for dialogs, cutscenes, the tutorial, the ending and credits, endless mode and the
 * trailer, each built from scene objects made in code with the names, tags and fields the game
 * scripts look up. Static helpers write the encrypted save, slot and user files, then make the
 * world handlers, the player, conversation processors, context changers and trigger zones. Each
 * fact builds its scene inside Host.Build, then drives time with frames, seconds or RunUntil,
 * simulates mouse clicks, and asserts on time scale, active objects, texts and animator states.
 * Static fields of game classes persist between facts, so the facts that read them reset them
 * first.
 */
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
        // The save and inventory files go under persistentDataPath, in the same SavedGames and
        // Bulk folders the loader reads; CreateDirectory does nothing if the folder already
        // exists.
        string root = Application.persistentDataPath;
        Directory.CreateDirectory(root + "/SavedGames");
        Directory.CreateDirectory(root + "/Bulk");
        // The inventory path is set before the edit callback runs, so a caller may override it;
        // the callback's other edits are serialized into the save below.
        var data = new Data { inventory_path = root + "/Bulk/SaveGame_Objects0.json" };
        edit?.Invoke(data);
        // Empty arrays rather than nulls give the inventory JSON two empty lists to read back.
        var items = new ItemData { item_picked_up = new string[0], not_spawnable = new string[0] };
        File.WriteAllBytes(data.inventory_path, Encryption.Encrypt(JsonUtility.ToJson(items)));
        // Both files are written encrypted, the same way the game writes them, so the game's
        // readers decrypt them normally.
        File.WriteAllBytes(root + "/SavedGames/SaveGame0.json", Encryption.Encrypt(JsonUtility.ToJson(data)));
        // Pointing "dataPath" at slot 0 and setting the save count to 1 makes the scene load this
        // slot as the current save.
        PlayerPrefs.SetString("dataPath", root + "/SavedGames/SaveGame0.json");
        PlayerPrefs.SetInt("countOfSaves", 1);
    }

    /// <summary>
    /// The new-game count written here is what later scenes read; 2 or more makes the dialog skip
    /// button appear, as DialogTextsMayEndWithANewline checks.
    /// </summary>
    static void WriteUserData(int numberOfNewGame)
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllBytes(Application.persistentDataPath + "/UserData.json",
            Encryption.Encrypt(JsonUtility.ToJson(new UserData { numberOfNewGame = numberOfNewGame })));
    }

    /// <summary>
    /// The tag matters more than the name, since the scripts find this handler by tag.
    /// </summary>
    static UserDataHandler MakeUserData() => new GameObject("UserDataHandler") { tag = "UserDataHandler" }.AddComponent<UserDataHandler>();

    /// <summary>
    /// Most scenes need both the user-data handler and the game-data handler present before other
    /// scripts wake.
    /// </summary>
    static void MakeWorld()
    {
        MakeUserData();
        MakeGameData();
    }

    /// <summary>
    /// GameData is added before GameDataHandler, so the data component already exists on the object
    /// when the handler is added.
    /// </summary>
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
        // The name is the one the scripts look up to find the player.
        var go = new GameObject("Player_Gulgor");
        go.transform.position = at;
        // A kinematic body is not moved by physics, but its collider still raises trigger events
        // when a test places it inside a zone.
        go.AddComponent<Rigidbody2D>().isKinematic = true;
        go.AddComponent<BoxCollider2D>().size = new Vector2(1, 2);
        var player = go.AddComponent<Player>();
        // Disabled so its own update does not run; these tests only move its transform and read
        // its dialog flag.
        player.enabled = false;
        return player;
    }

    static ConversationProcessor MakeProcessor(GameObject panel)
    {
        // The processor sits under the panel it drives, so a test can reach that panel through
        // cp.transform.parent.
        var go = Make("ConversationProcessor", panel);
        var cp = go.AddComponent<ConversationProcessor>();
        cp.leftSpeakerText = Add<Text>("LeftText", go);
        cp.leftSpeakerPortrait = Add<Animator>("LeftPortrait", go);
        cp.rightSpeakerText = Add<Text>("RightText", go);
        cp.rightSpeakerPortrait = Add<Animator>("RightPortrait", go);
        // Skip and continue are plain objects; the tests check whether the skip object is active
        // and call SkipButton directly.
        cp.skipButton = Make("Skip", go); cp.continueButton = Make("Continue", go);
        // The pause panel starts inactive, as it would during play.
        cp.pauseActive = Off("PausePanel");
        return cp;
    }

    /// <summary>Swaps the HUD for the dialog panel.</summary>
    static ContextChanger AddContext(GameObject go, GameObject hud, GameObject panel)
    {
        // The widget to hide is the HUD and the widget to show is the panel; either object's
        // existing CanvasRenderer is reused, and one is added only if it is missing.
        var context = go.AddComponent<ContextChanger>();
        // A null HUD gives an empty hide list, for triggers such as the boss taunt that keep the
        // HUD on screen.
        context.widgetsToHide = hud == null ? new CanvasRenderer[0] : new[] { hud.GetComponent<CanvasRenderer>() ?? hud.AddComponent<CanvasRenderer>() };
        context.widgetsToShow = new[] { panel.GetComponent<CanvasRenderer>() ?? panel.AddComponent<CanvasRenderer>() };
        // Both canvas lists are empty arrays, not null, so code that loops over them finds nothing
        // to do.
        context.canvasesToHide = context.canvasesToShow = new Canvas[0];
        return context;
    }

    /// <summary>
    /// A trigger zone at (x, y); moving the player's transform onto x puts the player inside it,
    /// which is how every place-based trigger here is fired.
    /// </summary>
    static GameObject Zone(string name, float x, float y = 0)
    {
        var go = Make(name);
        go.transform.position = new Vector3(x, y, 0);
        go.AddComponent<BoxCollider2D>().isTrigger = true;
        return go;
    }

    /// <summary>
    /// Creates a named child object and returns the component added to it, for one-line setup of
    /// texts, images, canvases and handlers.
    /// </summary>
    static T Add<T>(string name, GameObject parent = null) where T : Component => Make(name, parent).AddComponent<T>();

    /// <summary>
    /// Objects that must start hidden, such as dialog panels, are made inactive before any trigger
    /// can show them.
    /// </summary>
    static GameObject Off(string name, GameObject parent = null)
    {
        var go = Make(name, parent);
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// Every place dialog gets its lines from a TextAsset built from a string of "Speaker: text"
    /// lines, plus a context change that swaps the HUD for the panel.
    /// </summary>
    static LocationBasedDialogTrigger PlaceDialog(GameObject go, Player player, ConversationProcessor cp, string lines, float delay, GameObject hud, GameObject panel)
    {
        var trigger = go.AddComponent<LocationBasedDialogTrigger>();
        trigger.player = player; trigger.conversationProcessor = cp;
        trigger.dialogSource = new TextAsset(lines); trigger.delay = delay;
        AddContext(go, hud, panel);
        return trigger;
    }

    /// <summary>The build list, with the names of the scenes loaded from here on.</summary>
    static List<string> Register()
    {
        // Call this before loading scenes, because only scenes loaded after the handler is
        // attached are recorded; facts then check loaded.Last() or the whole list.
        var loaded = new List<string>();
        Scenes.Register();
        Host.SceneLoaded += scene => loaded.Add(scene.name);
        return loaded;
    }

    /// <summary>
    /// Mouse down for one frame and up for the next, so a script sees the press and the release on
    /// separate frames.
    /// </summary>
    static void Click()
    {
        Input.SetKey(KeyCode.Mouse0, true);
        Host.Frame();
        Input.SetKey(KeyCode.Mouse0, false);
        Host.Frame();
    }

    /// <summary>
    /// Checks only layer 0, the one layer the animators here use.
    /// </summary>
    static bool Playing(Animator a, string state) => a.GetCurrentAnimatorStateInfo(0).IsName(state);

    // ---- J41 dialogs ----

    [Fact]
    public void J41_Dialogs()
    {
        // A default save is written first, since the world handlers built below load it.
        WriteSave();
        Player player = null;
        ConversationProcessor cp = null;
        GameObject hud = null, panel = null, place = null, thing = null;
        RatKingBehavior ratKing = null;
        Canvas note = null;
        var after = new List<string>();
        Host.Build(() =>
        {
            MakeWorld();
            player = MakePlayer(new Vector3(-10, 0, 0));
            hud = Make("HUD");
            cp = MakeProcessor(panel = Off("DialogPanel"));
            // by time: a remark half a second in
            var inGameUI = new GameObject("Canvas_InGameUI") { tag = "Canvas_InGameUI" };
            // The in-game UI needs four children and a ContextChanger on the fourth, laid out as
            // the scripts look them up.
            for (int i = 0; i < 4; i++) Make("Widget" + i, inGameUI);
            inGameUI.transform.GetChild(3).gameObject.AddComponent<ContextChanger>();
            new GameObject("Disabler") { tag = "disabler" }.AddComponent<ButtonDisabler>();
            var remark = Make("LabRemark");
            remark.AddComponent<TutorialTriggerController>();
            remark.AddComponent<ObjectUniqueID>().uniqueID = "lab_remark";
            var byTime = remark.AddComponent<TimeBasedDialogTrigger>();
            byTime.conversationProcessor = cp; byTime.timeInSeconds = 0.5f;
            byTime.dialogSource = new TextAsset("Gulgor: Rats everywhere.");
            AddContext(remark, hud, panel);
            // by place: an object that shows its note when reached
            var byObject = (thing = Zone("Note", 8)).AddComponent<ObjectTrigger>();
            byObject.dialogCanvas = note = Add<Canvas>("NoteCanvas");
            AddContext(thing, hud, note.gameObject);
            // by place: the Rat King's greeting, pausing play
            PlaceDialog(place = Zone("RatKingGreeting", 5), player, cp, "Gulgor: Who goes there?\nRat King: The king of the sewers.", 0.5f, hud, panel);

            // by boss health: the Rat King taunts at 40 % without stopping play
            var boss = Make("RatKing");
            // The boss animator is set to "started" so the boss counts as in its fight before its
            // health changes.
            boss.AddComponent<Animator>().SetBool("started", true);
            ratKing = boss.AddComponent<RatKingBehavior>();
            ratKing.maxHealth = ratKing.currentHealth = 100;
            var byHealth = boss.AddComponent<BossHealthBasedTrigger>();
            byHealth.player = player; byHealth.conversationProcessor = cp;
            byHealth.dialogSource = new TextAsset("Rat King: You will drown down here!");
            // The taunt band is 25 % to 50 %; with a maximum of 100, setting health to 40 gives
            // 0.4, which falls inside it.
            byHealth.lowerHealthPercent = 0.25f; byHealth.upperHealthPercent = 0.5f;
            var done = new UnityEngine.Events.UnityEvent();
            done.AddListener(() => after.Add("taunt over"));
            // The callback only records a string, which the fact checks once the taunt has passed.
            byHealth.callBackOnAllLinesDelivered = new[] { done };
            // No HUD is passed, so the taunt shows its panel without hiding anything.
            AddContext(boss, null, panel);
        });
        // The remark has a 0.5 s timer; a time scale of 0 within 1 s means it opened and paused
        // play.
        Assert.True(Host.RunUntil(() => Time.timeScale == 0f, 1f));
        // The processor keeps the space after the speaker's colon, so the expected texts here
        // start with a space, unlike the TextImport texts in J42 and J43.
        Assert.Equal(" Rats everywhere.", cp.leftSpeakerText.text);
        Click();
        // A single click past the only line ends the remark and resumes play.
        Assert.Equal(1f, Time.timeScale);
        // The remark's unique ID is queued in the game data's list of items to process.
        Assert.Contains("lab_remark", Object.FindObjectsOfType<GameData>().Single().itemToBeProcessed);

        // Gulgor walks into the place: after the delay play stops and the first line is Gulgor's, on the left.
        player.transform.position = new Vector3(5, 0, 0);
        // The greeting has a 0.5 s delay, so RunUntil is given 2 s to see play pause.
        Assert.True(Host.RunUntil(() => Time.timeScale == 0f, 2f));
        Assert.True(player.dialogAreOn && panel.activeSelf && !hud.activeSelf);
        // The first speaker is Gulgor, so only the left side is shown and the right text object
        // stays inactive.
        Assert.False(cp.rightSpeakerText.gameObject.activeSelf);
        Assert.Equal(" Who goes there?", cp.leftSpeakerText.text);

        // A click shows the next line, on the right; the click after the last line ends the dialog.
        Click();
        // The speaker change hides the left text and shows the right one, with the portrait
        // animator set to the speaker's state.
        Assert.False(cp.leftSpeakerText.gameObject.activeSelf);
        Assert.Equal(" The king of the sewers.", cp.rightSpeakerText.text);
        Assert.True(Playing(cp.rightSpeakerPortrait, "anim_Rat King"));
        Click();
        Assert.Equal(1f, Time.timeScale);
        // Ending the dialog clears the player's dialog flag and swaps the panel back for the HUD.
        Assert.True(!player.dialogAreOn && hud.activeSelf && !panel.activeSelf);

        // The boss falls to 40 % of its health: its line shows while play goes on, and passes by itself.
        ratKing.CurrentHealth = 40;
        // The health trigger reacts on a later frame, so the panel is waited for rather than
        // checked at once.
        Assert.True(Host.RunUntil(() => panel.activeSelf, 1f));
        // Unlike the other dialogs, the taunt leaves the time scale at 1.
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(" You will drown down here!", cp.rightSpeakerText.text);
        // This is a real wall-clock wait of just over three seconds, not advanced game frames; the
        // two frames after it let the taunt notice the time, close, and call back.
        Thread.Sleep(3100);
        Host.RunFrames(2);
        Assert.Equal(new[] { "taunt over" }, after);
        Assert.False(panel.activeSelf);

        // Reaching the object stops play for its note; the object stays, but only its collider is off.
        player.transform.position = new Vector3(8, 0, 0);
        // The note is reached at x = 8 and pauses play like the dialogs.
        Assert.True(Host.RunUntil(() => Time.timeScale == 0f, 1f));
        Assert.True(note.gameObject.activeSelf && thing.activeSelf && player.dialogAreOn);
        // The zone object stays active, but its collider is turned off, so walking back through it
        // will not raise another trigger.
        Assert.False(thing.GetComponent<Collider2D>().enabled);
        Assert.Empty(Host.Errors);
    }

    // ---- J42 story intro cutscene ----

    const string IntroLines = "Scientist1: It is awake.\nGulgor: Where am I?\nMayor: Seal the lab.";

    /// <summary>Loads the build list's intro scene and builds its cutscene objects into it.</summary>
    static CutSceneHandler BuildIntro()
    {
        // The scene is loaded by name from the registered build list, and a frame is run so the
        // load finishes before Build adds objects into the new scene.
        UnityEngine.SceneManagement.SceneManager.LoadScene("scene_intro");
        Host.Frame();
        CutSceneHandler handler = null;
        Host.Build(() =>
        {
            MakeUserData();
            var canvas = Make("Canvas");
            var box = Make("DialogBox", canvas);
            // The text handler and its speaker areas go under the dialog box the cutscene shows.
            var speakers = Lines(Make("TextHandler"), box, IntroLines);
            // Portrait states get a one-second length; Gulgor's lines are on the left, the
            // scientist's and mayor's on the right.
            speakers.leftAnim.SetStateLength("anim_Gulgor", 1f);
            foreach (var state in new[] { "anim_Scientist1", "anim_Mayor" }) speakers.rightAnim.SetStateLength(state, 1f);

            var fader = Make("GameFader", canvas);
            // The fader starts fully transparent black; the fact later expects an alpha of 1 once
            // the last line is clicked.
            fader.AddComponent<Image>().color = new Color(0, 0, 0, 0);
            handler = Add<CutSceneHandler>("CutScene");
            handler.canvasGroup = canvas.AddComponent<CanvasGroup>();
            // Six actor sprites; the fact checks the last one mid-fade and the first one at the
            // end.
            handler.actorObjects = Enumerable.Range(0, 6).Select(i => Add<SpriteRenderer>("Actor" + i)).ToArray();
            handler.dialogBox = box;
            handler.skipText = Make("Skip", canvas);
            handler.skipText.AddComponent<Button>();
            handler.gulgorObject = Add<Animator>("Gulgor");
            // Duration and fade speed are both 2 s, so after 1 s an actor's alpha is expected near
            // 0.5, which is checked with a 0.4 to 0.6 range.
            handler.duration = handler.fadeSpeed = 2f;
            handler.screenFader = fader.AddComponent<ScreenFader>();
        });
        return handler;
    }

    /// <summary>
    /// The intro runs with a user-data handler but no saved user file, so no skip is offered in
    /// this run.
    /// </summary>
    [Fact]
    public void J42_IntroCutscene()
    {
        // Register comes first so the loading screen and the level both appear in the list.
        var loaded = Register();
        var handler = BuildIntro();
        // GameObject.Find returns only active objects, so the right area is looked up now, while
        // it shows the first line, and the left area only after the click shows it.
        var right = GameObject.Find("RightArea");
        var speakers = Object.FindObjectsOfType<SpeakerChooser>().Single();

        // The actors fade in over the duration.
        Host.RunSeconds(1f);
        // One second into a two-second fade.
        Assert.InRange(handler.actorObjects[5].color.a, 0.4f, 0.6f);
        // 1 s plus 2.2 s is past the 2 s duration, so every actor is expected fully opaque, the
        // dialog box shown and Gulgor told to play.
        Host.RunSeconds(2.2f);
        Assert.Equal(1f, handler.actorObjects[0].color.a);
        Assert.True(handler.dialogBox.activeSelf);
        // No skip is offered, since this is the first new game.
        Assert.False(handler.skipText.activeSelf);
        Assert.True(handler.gulgorObject.GetBool("playThis"));

        // The first line is up; each click shows the next one, on its speaker's side.
        Assert.Equal("It is awake.", right.GetComponentInChildren<Text>().text);
        Assert.True(Playing(speakers.rightAnim, "anim_Scientist1"));
        Click();
        // The left area is active only now, so Find can reach it.
        var left = GameObject.Find("LeftArea");
        Assert.False(right.activeSelf);
        Assert.Equal("Where am I?", left.GetComponentInChildren<Text>().text);
        Assert.True(Playing(speakers.leftAnim, "anim_Gulgor"));
        Click();
        Assert.Equal("Seal the lab.", right.GetComponentInChildren<Text>().text);
        Assert.True(Playing(speakers.rightAnim, "anim_Mayor"));

        // A click after the last line ends it: the screen goes black and the level loads through the loading screen.
        Click();
        // The fader is found by name, as the cutscene's ScreenFader sits on it.
        var fader = GameObject.Find("GameFader").GetComponent<Image>();
        Assert.True(Host.RunUntil(() => loaded.Last() == "scene_level1", 5f));
        Assert.Equal(1f, fader.color.a);
        // The second-to-last scene loaded is the loading screen, so the level is reached through
        // it.
        Assert.Equal(Scenes.Loading, loaded[loaded.Count - 2]);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void SkipIsOfferedFromTheSecondNewGame()
    {
        // Two intro runs in one fact, with the level loaded between them.
        var loaded = Register();
        var handler = BuildIntro();
        // By 3.5 s the fade is over and the skip decision has been made; on the first new game it
        // stays hidden.
        Host.RunSeconds(3.5f);
        Assert.False(handler.skipText.activeSelf);
        // Loading the level is what writes the new-game count back to the user data.
        UnityEngine.SceneManagement.SceneManager.LoadScene("scene_level1");
        Host.Frame();

        // The next new game reads the count the last scene wrote back.
        handler = BuildIntro();
        // The second intro's user-data handler reads the count of 2, so skip is now shown.
        Host.RunSeconds(3.5f);
        Assert.Equal(2, Object.FindObjectsOfType<UserDataHandler>().Single().numberOfNewGame);
        Assert.True(handler.skipText.activeSelf);
        // SkipThis is called directly instead of clicking, and the level is expected within 3 s.
        handler.SkipThis();
        Assert.True(Host.RunUntil(() => loaded.Last() == "scene_level1", 3f));
        Assert.Empty(Host.Errors);
    }

    // ---- J43 tutorial ----

    /// <summary>Click-through lines on go, shown in left and right areas under areas.</summary>
    static SpeakerChooser Lines(GameObject go, GameObject areas, string lines)
    {
        // TextImport reads the lines, while SpeakerChooser drives the left and right portraits;
        // both sit on the same object.
        var import = go.AddComponent<TextImport>();
        import.textFile = new TextAsset(lines);
        // Each area gets a child Text, which the facts read with GetComponentInChildren.
        Add<Text>("Text", import.leftArea = Make("LeftArea", areas));
        Add<Text>("Text", import.rightArea = Make("RightArea", areas));
        var speakers = go.AddComponent<SpeakerChooser>();
        speakers.leftAnim = Add<Animator>("LeftPortrait", areas);
        speakers.rightAnim = Add<Animator>("RightPortrait", areas);
        return speakers;
    }

    /// <summary>A tutorial text handler inside its dialog canvas; when its text is done it hands play back to the HUD.</summary>
    static GameObject TutorialText(Canvas canvas, string lines, TriggerHandler triggers, GameObject hud)
    {
        // The text object is a child of its canvas, so it shows and hides with that canvas.
        var go = Make(canvas.name + "Text", canvas.gameObject);
        Lines(go, go, lines);
        // Reversed from the place dialogs: this change hides the dialog canvas and shows the HUD,
        // handing play back when the text ends.
        AddContext(go, canvas.gameObject, hud);
        // The unpauser moves the trigger handler on; DialogTextsMayEndWithANewline passes null
        // here, as it has no handler.
        go.AddComponent<PostDialogUnpauser>().handler = triggers;
        return go;
    }

    [Fact]
    public void J43_Tutorial()
    {
        // The save is written before Build so the world loads a slot with no tutorial progress.
        WriteSave();
        Player player = null;
        TriggerHandler triggers = null;
        TutorialPlayerController gate = null;
        GameObject hud = null, inputs = null, jump = null, note = null, wall = null, glow = null;
        Canvas intro = null, jumpCanvas = null;
        ConversationProcessor cp = null;
        Host.Build(() =>
        {
            MakeWorld();
            player = MakePlayer(new Vector3(-10, 0, 0));
            hud = Make("HUD");
            inputs = Make("Canvas_PlayerInputs");
            Add<GameTutorial>("GameTutorial");
            gate = Add<TutorialPlayerController>("TutorialPlayerController");
            // Move, attack and switch controls each have their own object, so a fact can check
            // which one is active.
            gate.movementControls = Make("MoveStick", inputs);
            gate.attackControls = Make("AttackPad", inputs);
            gate.switchControls = Make("SwitchPad", inputs);

            // the tutorial's dialogs, in order (index 0 is the dummy)
            triggers = Add<TriggerHandler>("TriggerHandler");
            intro = Add<Canvas>("IntroCanvas");
            jumpCanvas = Add<Canvas>("JumpCanvas");
            // Index 0 is a placeholder, so trigger number n uses entry n; with currentTrigger at
            // 1, the intro is next.
            triggers.textHandlerAvailable = new[]
            {
                Make("Dummy"),
                TutorialText(intro, "Scientist1: Can you hear me?\nGulgor: Loud and clear.", triggers, hud),
                TutorialText(jumpCanvas, "Scientist2: Jump over that pipe.", triggers, hud),
            };
            // Each finished tutorial dialog is expected to add one to this, reaching 2 and then 3
            // below.
            triggers.currentTrigger = 1;

            var first = Make("FirstTutorial");
            first.AddComponent<FirstTutorialTrigger>().cutsceneDialog = intro;
            AddContext(first, hud, intro.gameObject);

            // The jump zone at x = 5 waits 0.2 s before showing its canvas.
            var jumpTrigger = (jump = Zone("JumpTutorial", 5)).AddComponent<TutorialTrigger>();
            jumpTrigger.dialogCanvas = jumpCanvas; jumpTrigger.startDisplayTimer = 0.2f;
            jumpTrigger.triggerType = TutorialTrigger.TriggerType.POSITION;
            AddContext(jump, hud, jumpCanvas.gameObject);

            var story = Add<TutorialStoryController>("Story");
            story.trigHandler = triggers;
            story.storyGameObjects = new[] { note = Make("LabNote") };
            // Three invisible walls; the fact checks only the first is hidden once the intro is
            // done.
            story.inviWall = new[] { wall = Make("Wall1"), Make("Wall2"), Make("Wall3") };

            var pad = Make("AttackHighlight", inputs);
            glow = Add<Image>("Glow", pad).gameObject;
            var weapon = pad.AddComponent<TutorialWeapon>();
            weapon.wPad = new[] { Add<Image>("AttackButton", inputs), Add<Image>("SwitchButton", inputs) };
            // The highlight is tied to the jump tutorial, so the attack pad glows when that dialog
            // opens and fades after the one-second timer.
            weapon.concernedTutorials = new[] { jump, Make("SwitchTutorial") };
            weapon.disappearTimer = 1f;

            // walking on unlocks the movement controls as the next dialog starts
            var panel = Off("DialogPanel");
            cp = MakeProcessor(panel);
            var move = Zone("MoveTutorial", 10);
            var unlock = move.AddComponent<TutorialTriggerController>();
            // Reaching x = 10 turns on only the movement controls, 0.2 s in, while its dialog
            // starts.
            unlock.shouldActivateControls = true; unlock.waitTime = 0.2f;
            unlock.controllersToBeOn = TutorialPlayerController.Controllers.MOVEMENT;
            PlaceDialog(move, player, cp, "Gulgor: I can walk!", 0.5f, hud, panel);
        });
        // After two frames nothing is unlocked yet: no note, no movement controls.
        Host.RunFrames(2);
        Assert.False(note.activeSelf || gate.movementControls.activeSelf);
        // The input canvas is expected to be switched back on by the next frame.
        inputs.SetActive(false);
        Host.Frame();
        Assert.True(inputs.activeSelf);

        // One second in, the first tutorial dialog stops play; clicks read it through and hand play back.
        Host.RunSeconds(1f);
        // The first tutorial dialog pauses play one second in.
        Assert.Equal(0f, Time.timeScale);
        Assert.True(intro.gameObject.activeSelf && !hud.activeSelf);
        var introText = triggers.textHandlerAvailable[1];
        // Both area lookups go through the text handler's transform, because Transform.Find also
        // finds inactive children.
        Assert.Equal("Can you hear me?", introText.transform.Find("RightArea").GetComponentInChildren<Text>().text);
        Click();
        Assert.Equal("Loud and clear.", introText.transform.Find("LeftArea").GetComponentInChildren<Text>().text);
        Click();
        // The extra frame lets the unpauser run before the checks.
        Host.Frame();
        Assert.Equal(1f, Time.timeScale);
        Assert.True(hud.activeSelf && !intro.gameObject.activeSelf);
        Assert.Equal(2, triggers.currentTrigger);
        // The finished intro shows the lab note and takes down the first wall.
        Assert.True(note.activeSelf && !wall.activeSelf);

        // At the pipe the next dialog shows, and the attack pad is highlighted for a while.
        player.transform.position = new Vector3(5, 0, 0);
        Assert.True(Host.RunUntil(() => Time.timeScale == 0f, 1f));
        // The jump zone object turns itself off once its dialog opens.
        Assert.True(jumpCanvas.gameObject.activeSelf && !jump.activeSelf);
        Host.Frame();
        // The glow shows one frame later.
        Assert.True(glow.activeSelf);
        Click();
        Host.Frame();
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(3, triggers.currentTrigger);
        // 1.2 s is past the one-second disappear timer.
        Host.RunSeconds(1.2f);
        Assert.False(glow.activeSelf);

        // Further on, the movement controls come on as that dialog opens.
        player.transform.position = new Vector3(10, 0, 0);
        Assert.True(Host.RunUntil(() => Time.timeScale == 0f, 1f));
        // Only the movement controls are allowed; the attack controls stay off.
        Assert.Equal(TutorialPlayerController.Controllers.MOVEMENT, gate.controllers);
        Assert.True(gate.movementControls.activeSelf && !gate.attackControls.activeSelf);
        Click();
        Assert.Equal(1f, Time.timeScale);
        Assert.Empty(Host.Errors);
    }

    // ---- J44 ending, credits, post-credits save ----

    static void BuildEnding()
    {
        // Built when scene_ending loads; the background music source must not start playing by
        // itself.
        MakeUserData();
        Add<AudioSource>("backgroundMusic").playOnAwake = false;
        var ending = Add<EndingSequenceController>("EndingSequence");
        ending.bgmMusic = new AudioClip("ending_theme", 120f);
        // Music starts after one second; the fact checks at 1.2 s.
        ending.musicDelay = 1f; ending.creditsNumber = 9;
        ending.faderImage = Add<Image>("Fader");
        ending.faderImage.color = new Color(0, 0, 0, 0);

        var elements = Add<EndingCutsceneElementsBehavior>("EndingElements");
        elements.conversationProcessor = MakeProcessor(Make("EndingDialog"));
        // One dialog with two lines, so two clicks end it.
        elements.EndingDialogTexts = new[] { new TextAsset("Gulgor: It is over.\nMayor: The city is clean again.") };
        // The dialog's end callback starts the fade to the credits.
        var toCredits = new UnityEngine.Events.UnityEvent();
        toCredits.AddListener(ending.StartFadeToCredits);
        elements.callBacks = new[] { toCredits };
    }

    static void BuildCredits()
    {
        // Built when scene_credits loads.
        MakeUserData();
        // The camera rolls through the staff zones; its kinematic body and box collider are what
        // touch their triggers.
        var camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.transform.position = new Vector3(0, -6, 0);
        camera.AddComponent<Camera>();
        camera.AddComponent<Rigidbody2D>().isKinematic = true;
        var lens = camera.AddComponent<BoxCollider2D>();
        var roll = camera.AddComponent<CreditsRollCameraBehavior>();
        roll.audiosSource = camera.AddComponent<AudioSource>();
        roll.audiosSource.clip = new AudioClip("credits_theme", 120f);

        var staff = Add<Text>("StaffText");
        var black = Add<Image>("BlackFade");
        black.color = new Color(0, 0, 0, 0);
        // Two staff zones on the camera's row at y = -6; only the one past x = 5 loads the intro
        // when reached.
        foreach (var (name, x) in new[] { ("Music by The Sewer Band", 3f), ("Back to the start", 6f) })
        {
            var changer = Zone(name, x, -6).AddComponent<StaffRollTextChangerBehavior>();
            // The change reacts only to the camera's collider.
            changer.targetCollider = lens; changer.text = staff; changer.loadIntro = x > 5;
            changer.blackFade = black; changer.audioSource = roll.audiosSource;
        }

        // The save screen shows the squid eyes first, then the save panel.
        var screen = Make("DisplaySaveScreen");
        var display = screen.AddComponent<DisplaySaveController>();
        display.eyeDisplay = Off("SquidEyes", screen);
        display.eyeDisplay.AddComponent<Animator>().SetStateLength("squid_eyes", 2f);
        display.saveDisplay = Off("SavePanel", screen);
        display.waitTime = 0.5f;

        // This handler runs in ending mode, which marks saves made here as completed.
        var handlerObject = new GameObject("GameDataHandler") { tag = "GameDataHandler" };
        handlerObject.AddComponent<GameData>();
        var handler = handlerObject.AddComponent<GameDataHandler>();
        handler.endingPart = true;
        handler.gameSaved = Add<Text>("GameSaved", screen);
        handler.gameSaved.gameObject.AddComponent<Animator>();
        // The slot gets a button and two labels, Timestamp then PlayTime, in that order.
        var slot = Make("Slot0", display.saveDisplay);
        slot.AddComponent<Button>();
        foreach (var label in new[] { "Timestamp", "PlayTime" }) Add<Text>(label, slot);
        slot.AddComponent<DataButton>().dataPath = "";

        // The poem text shows pages that ButtonBack moves through.
        Add<Text>("Poem").gameObject.AddComponent<PrimalPurgePoemTextBehavior>();
    }

    [Fact]
    public void J44_EndingCreditsAndSave()
    {
        // 42 played minutes go into the save, to be checked in the new save the credits make.
        WriteSave(d => d.playedMinutes = 42);
        // A static flag kept from earlier facts is reset before the ending begins.
        DisplaySaveController.endingSequence = false;
        // Register comes first, so the list records only the loading screen and the ending.
        var loaded = Register();
        // Scene objects are built as each scene loads, ending first, then credits.
        Host.SceneLoaded += scene => { if (scene.name == "scene_ending") Host.Build(BuildEnding); };
        Host.SceneLoaded += scene => { if (scene.name == "scene_credits") Host.Build(BuildCredits); };

        // The last boss falls: the level fades out and the ending loads through the loading screen.
        Host.Build(() => Add<CanvasGroup>("Canvas_InGameUI"));
        // A pause button with the in-game UI as its fade target; ReturnToMainMenu(true) starts the
        // fade that ends the level.
        var pause = Add<ContextChanger>("PauseButton");
        pause.toFade = GameObject.Find("Canvas_InGameUI").GetComponent<CanvasGroup>();
        pause.gameAudioSources = new AudioSource[0]; pause.fadeSpeed = 2f;
        pause.ReturnToMainMenu(true);
        Assert.True(Host.RunUntil(() => loaded.LastOrDefault() == "scene_ending", 3f));
        // The list holds exactly these two names, so no other scene was loaded on the way.
        Assert.Equal(new[] { Scenes.Loading, "scene_ending" }, loaded);
        // The ending is expected to be active at this build index.
        Assert.Equal(10, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);

        // The ending music starts after its delay, at the player's volume; an animation event opens the last dialog.
        var music = GameObject.Find("backgroundMusic").GetComponent<AudioSource>();
        // 1.2 s is past the one-second delay.
        Host.RunSeconds(1.2f);
        Assert.True(music.isPlaying);
        var elements = Object.FindObjectsOfType<EndingCutsceneElementsBehavior>().Single();
        // The animation event is called directly with index 0.
        elements.DeliverEndingDialog(0);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(" It is over.", elements.conversationProcessor.leftSpeakerText.text);
        Click();
        Click();
        // After the second click the processor's object is hidden and play resumes.
        Assert.False(elements.conversationProcessor.gameObject.activeSelf);
        Assert.Equal(1f, Time.timeScale);

        // The closing callbacks fade to black and roll the credits.
        elements.CallEndCallBacks();
        // The fade is expected to be half done at 2.5 s.
        Host.RunSeconds(2.5f);
        Assert.InRange(GameObject.Find("Fader").GetComponent<Image>().color.a, 0.4f, 0.6f);
        Assert.True(Host.RunUntil(() => loaded.Last() == "scene_credits", 5f));
        // The credits set this flag, which stops the save screen from showing too early.
        Assert.True(DisplaySaveController.endingSequence);

        // The camera rolls right past the staff names; at the end the screen fades and the save prompt shows.
        var poem = Object.FindObjectsOfType<PrimalPurgePoemTextBehavior>().Single();
        // After 2.5 s the camera is between x = 3.5 and 4, past the first staff zone at x = 3, so
        // its name is showing, but short of the intro zone at x = 6.
        Host.RunSeconds(2.5f);
        Assert.InRange(Camera.main.transform.position.x, 3.5f, 4f);
        Assert.Equal("Music by The Sewer Band", GameObject.Find("StaffText").GetComponent<Text>().text);
        Assert.Equal("Primal Purge", poem.GetComponent<Text>().text);
        // From the title, going back brings up a page that starts with this line.
        poem.ButtonBack();
        Assert.StartsWith("poured by his brother Cain", poem.GetComponent<Text>().text);

        var eyes = GameObject.Find("DisplaySaveScreen").transform.Find("SquidEyes").gameObject;
        // The eyes show once the credits reach the end, which clears the flag.
        Assert.True(Host.RunUntil(() => eyes.activeSelf, 10f));
        Assert.False(DisplaySaveController.endingSequence);
        // Played by hand, with a two-second length; the panel should follow within 3 s.
        eyes.GetComponent<Animator>().Play("squid_eyes");
        var panel = GameObject.Find("DisplaySaveScreen").transform.Find("SavePanel").gameObject;
        Assert.True(Host.RunUntil(() => panel.activeSelf, 3f));
        Assert.False(eyes.activeSelf);

        // A save made there is marked completed; then the game returns to the logo.
        var slot = GameObject.Find("Slot0");
        // Saved writes SaveGame1.json next to WriteSave's SaveGame0.json, and the fact reads it
        // back.
        slot.GetComponent<DataButton>().Saved();
        var saved = JsonUtility.FromJson<Data>(FileReader.LoadTextFromPersistentData(Application.persistentDataPath + "/SavedGames/SaveGame1.json"));
        Assert.True(saved.gameCompleted);
        Assert.Equal(42, saved.playedMinutes);
        // Index 1 is the PlayTime label, which shows COMPLETED for a finished game.
        Assert.Equal("COMPLETED", slot.GetComponentsInChildren<Text>()[1].text);
        // Called directly, as the save screen would once the save is done.
        Object.FindObjectsOfType<DisplaySaveController>().Single().StartCoroutineToMain();
        Assert.True(Host.RunUntil(() => loaded.Last() == Scenes.Logo, 2f));
        Assert.Empty(Host.Errors);
    }

    // ---- J45 endless mode ----

    [Fact]
    public void J45_EndlessMode()
    {
        // The fixed seed makes the choice between enemy and item the same each run.
        Random.InitState(45);
        // The static enemy count persists between facts, so it is reset first.
        RandomRamblingsTimelyTrigger.enemiesPresent = 0;
        RandomEnemySpawner spawner = null;
        RandomTileGenerator tiles = null;
        GameObject sewer = null, park = null, arena = null, trivia = null;
        RatKingBehavior boss = null;
        Host.Build(() =>
        {
            // Prototypes sit under an inactive parent, so they take no part in the scene
            // themselves.
            var prefabs = Off("Prefabs");
            var rat = Make("Rat", prefabs);
            rat.AddComponent<RandomRamblingsEnemyCounterBehavior>();
            // The spawner is named like the player, since that name is what other scripts look up.
            spawner = Add<RandomEnemySpawner>("Player_Gulgor");
            spawner.spawnPoints = new[] { Make("SpawnAhead", spawner.gameObject).transform };
            spawner.spawnPoints[0].localPosition = new Vector3(8, 0, 0);
            spawner.enemyPrototypes = new[] { rat };
            spawner.itemPrototypes = new[] { Make("Condom", prefabs) };

            tiles = Add<RandomTileGenerator>("TileGenerators");
            tiles.tileGeneratorObjects = new[] { sewer = Make("Sewer"), park = Off("Park") };
            // The scenery switch timer is 0.5 s; the fact waits 0.6 s of real time.
            tiles.changeSceneTimeInSeconds = 0.5;

            var follow = (arena = Off("BossArena")).AddComponent<FollowObjectXOnEnable>();
            // The arena follows the spawner six units ahead.
            follow.target = spawner.transform; follow.offset = 6; follow.tileGenerator = tiles;
            var ratKing = Make("RatKing", Off("RatKingRoom"));
            ratKing.AddComponent<Animator>();
            boss = ratKing.AddComponent<RatKingBehavior>();
            boss.maxHealth = boss.currentHealth = 100;
            // The boss list is checked for the first living one, whose room is opened.
            follow.bosses = new MonoBehaviour[] { boss };

            var triviaText = Add<Text>("TriviaText");
            var triviaShow = Add<RandomTrivia>("TriviaPanel");
            triviaShow.source = new TextAsset("Rats can swim for three days.\nSlime is mostly water.");
            triviaShow.targetText = triviaText;
            trivia = triviaText.gameObject;
            // The trivia canvas is its text's CanvasRenderer; the text starts hidden.
            triviaShow.targetCanvas = trivia.AddComponent<CanvasRenderer>();
            trivia.SetActive(false);
        });

        // Each 10 units run brings an enemy or an item ahead; an enemy counts while it lives.
        GameObject enemy = null;
        Host.Frame();
        // Each pass moves 10.5 units, so every frame crosses a 10-unit mark and spawns something;
        // the loop stops at the first enemy.
        while (RandomRamblingsTimelyTrigger.enemiesPresent == 0)
        {
            spawner.transform.position += new Vector3(10.5f, 0, 0);
            Host.Frame();
            // The last SelfDestructUponThreshold found is taken as the latest spawn.
            enemy = Object.FindObjectsOfType<SelfDestructUponThreshold>().Last().gameObject;
        }
        Assert.StartsWith("Rat", enemy.name);
        // Spawned at the spawn point's x, eight units ahead of the runner, and at y = -9.
        Assert.Equal(new Vector3(spawner.transform.position.x + 8, -9, 0), enemy.transform.position);
        // Moving 25 units up leaves the enemy far below, so it should self-destruct and lower the
        // count.
        spawner.transform.position += new Vector3(0, 25, 0);
        Host.RunFrames(2);
        Assert.True(enemy == null);
        Assert.Equal(0, RandomRamblingsTimelyTrigger.enemiesPresent);

        // The scenery switches on its timer.
        bool wasPark = park.activeSelf;
        // Real time, not game time; the switch goes whichever way the current state points.
        Thread.Sleep(600);
        Host.Frame();
        Assert.True(park.activeSelf != wasPark && sewer.activeSelf == wasPark);

        // A boss arena follows the runner, pauses spawning and scenery, and opens the first living boss's room.
        arena.SetActive(true);
        // Enabling the arena moves it to the spawner's x plus 6 and pauses spawning and scenery.
        Assert.Equal(spawner.transform.position.x + 6, arena.transform.position.x);
        Assert.False(spawner.enabled || tiles.enabled);
        Assert.True(boss.transform.parent.gameObject.activeSelf);
        arena.SetActive(false);
        // Disabling the arena turns both back on.
        Assert.True(spawner.enabled && tiles.enabled);

        // Trivia comes up now and then and goes after seven seconds.
        Assert.True(Host.RunUntil(() => trivia.activeSelf, 200f));
        // Trivia appears at a random time, so up to 200 s are allowed, and it should be gone by
        // 7.2 s.
        Host.RunSeconds(7.2f);
        Assert.False(trivia.activeSelf);
        Assert.Empty(Host.Errors);
    }

    // ---- J46 trailer cutscene ----

    [Fact]
    public void J46_Trailer()
    {
        // The trailer is driven by hand, with states played as the animator controllers would play
        // them.
        TrailerHandler trailer = null;
        FollowCamera cam = null;
        Animator holder = null, hero = null, trash = null, golem = null;
        TrailerTrash bag = null;
        Host.Build(() =>
        {
            var camera = new GameObject("Main Camera") { tag = "MainCamera" };
            camera.AddComponent<Camera>();
            cam = camera.AddComponent<FollowCamera>();
            // Camera ends at ±100 keep the trailer's moves within bounds.
            cam.smooth = 0.1f;
            (cam.leftEnd = Make("LeftEnd").transform).position = new Vector3(-100, 0, 0);
            (cam.rightEnd = Make("RightEnd").transform).position = new Vector3(100, 0, 0);
            trailer = Add<TrailerHandler>("Trailer");
            holder = trailer.gulgorHolderAnimator = Add<Animator>("GulgorHolder");
            var gulgor = Make("Gulgor", holder.gameObject);
            hero = gulgor.AddComponent<Animator>();
            gulgor.AddComponent<SpriteRenderer>();
            cam.target = trailer.originalTarget = gulgor.transform;
            trailer.mainCamTarget = Make("MainCamTarget").transform;
            trailer.powerupTarget = Make("Powerups").transform;
            var box = Make("TrashBox");
            box.transform.position = new Vector3(12, 0, 0);
            trash = box.AddComponent<Animator>();
            // The box shake is three seconds long, then open, opened, explode and disappear
            // follow.
            trash.SetStateLength("trailer_boxShake", 3f);
            trailer.trashArea = box.transform;
            golem = (trailer.replacementGolem = Off("Golem")).AddComponent<Animator>();
            trailer.gulgorAndGolemFight = Off("Fight");
            trailer.fightGulgor = Make("FightGulgor", trailer.gulgorAndGolemFight).transform;
            trailer.fightGolem = Make("FightGolem", trailer.gulgorAndGolemFight).transform;

            // The bag is a child of the box and moves to its target once the box disappears.
            var bagObject = Make("TrashBag", box);
            bagObject.AddComponent<Animator>();
            bagObject.AddComponent<SpriteRenderer>();
            bag = bagObject.AddComponent<TrailerTrash>();
            (bag.targetPos = Make("BagTarget").transform).position = new Vector3(14, -3, 0);
            // The box's controller owns the bag.
            box.AddComponent<TrailerTrashController>().trashControl = new[] { bag };
        });
        // The controllers' transitions are played here, as the engine would.
        holder.Play("g_move_holder");
        Assert.True(Host.RunUntil(() => Playing(holder, "g_looktrash"), 5f));
        // The first pan aims at the powerups as the secondary target.
        Assert.True(cam.dramaticCameraPanning);
        Assert.Same(trailer.powerupTarget, cam.secondaryTarget);
        Assert.True(Host.RunUntil(() => Playing(hero, "g_walk1_trailer"), 5f));
        Assert.True(Playing(holder, "g_move2_trailer"));
        Assert.True(Host.RunUntil(() => trash.GetBool("shake"), 5f));
        // The camera's secondary target moves on to the trash box.
        Assert.Same(trailer.trashArea, cam.secondaryTarget);
        trash.Play("trailer_boxShake");
        // Waits until the open state has played through once.
        Assert.True(Host.RunUntil(() => Playing(trash, "trailer_boxOpen") && trash.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f, 5f));
        trash.Play("trailer_boxOpened");
        Assert.True(Host.RunUntil(() => Playing(holder, "g_move4"), 2f));
        Assert.True(Host.RunUntil(() => Playing(trash, "trailer_boxExplode"), 2f));
        // Disappear(0) is called as an animation event would, and the golem shows when it ends.
        trash.GetComponent<TrailerTrashController>().Disappear(0);
        Assert.True(Host.RunUntil(() => trash.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f, 2f));
        Assert.True(trailer.replacementGolem.activeSelf);
        Assert.True(bag.GetComponent<Animator>().GetBool("play"));
        trash.Play("trailer_boxDisappear");

        // The end of the box starts the golem fight once.
        int starts = 0;
        // 360 frames; the trigger is reset after each read, so a second set would be counted too,
        // and the fact expects exactly one start.
        for (int i = 0; i < 360; i++)
        {
            Host.Frame();
            if (golem.GetBool("start")) { starts++; golem.ResetTrigger("start"); }
        }
        Assert.Equal(1, starts);
        Assert.True(Playing(hero, "g_idle_trailer 0"));
        Assert.True(trailer.gulgorAndGolemFight.activeSelf);
        // The holder and powerups are turned off when the fight starts.
        Assert.False(holder.gameObject.activeSelf || trailer.powerupTarget.gameObject.activeSelf);
        Assert.Same(trailer.fightGulgor, cam.target);
        Assert.Same(trailer.fightGolem, cam.secondaryTarget);
        // The bag's alpha is driven below zero.
        Assert.True(bag.GetComponent<SpriteRenderer>().color.a < 0f);
        // The bag has reached its target.
        Assert.Equal(new Vector3(14, -3, 0), bag.transform.position);
        Assert.Empty(Host.Errors);
    }

    // ---- rules the jobs rest on ----

    [Fact]
    public void RamblingsPickEveryDialog()
    {
        // The save is written before Build, as the world handlers load it.
        WriteSave();
        // A fixed seed makes the picks the same on every run.
        Random.InitState(11);
        RandomRamblingsTimelyTrigger.enemiesPresent = 0;
        Player player = null;
        ConversationProcessor cp = null;
        Host.Build(() =>
        {
            MakeWorld();
            player = MakePlayer(Vector3.zero);
            new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            // The level handler has no levels and is disabled; it only needs to exist for the
            // first four runs.
            var level = new GameObject("LevelHandler") { tag = "levelHandler" }.AddComponent<LevelHandler>();
            level.levels = new GameObject[0];
            level.targetsToTrack = new List<Transform>();
            level.enabled = false;
            // The player's context hides nothing and shows a panel.
            AddContext(player.gameObject, null, Make("Panel"));
            cp = MakeProcessor(Make("Canvas"));
        });
        // Eight runs with two sources; the fact expects both lines heard.
        var heard = new HashSet<string>();
        for (int i = 0; i < 8; i++)
        {
            // The last four ramble in a scene without a level handler.
            if (i == 4) { Object.Destroy(GameObject.FindWithTag("levelHandler")); Host.Frame(); }
            // A fresh rambling each run, with up to 300 s for its timer.
            var rambling = player.gameObject.AddComponent<RandomRamblingsTimelyTrigger>();
            rambling.conversationProcessor = cp;
            rambling.dialogSources = new[] { new TextAsset("Gulgor: Smells like home."), new TextAsset("Gulgor: I miss the lab.") };
            Assert.True(Host.RunUntil(() => cp.NumberOfLines > 0, 300f));
            // The line text is recorded; the set holds each line at most once.
            heard.Add(cp.leftSpeakerText.text);
            Object.Destroy(rambling);
            // Skipping clears the dialog so the next run starts fresh.
            cp.SkipButton();
        }
        Assert.Equal(2, heard.Count);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void DialogTextsMayEndWithANewline()
    {
        // The user data holds a new-game count of 2, so skip is offered.
        WriteSave();
        WriteUserData(2);
        Player player = null;
        ConversationProcessor cp = null;
        GameObject intro = null;
        Host.Build(() =>
        {
            MakeWorld();
            player = MakePlayer(Vector3.zero);
            var hud = Make("HUD");
            cp = MakeProcessor(Off("Panel"));
            // CRLF endings and a blank line between lines; the processor is expected to count two
            // lines.
            PlaceDialog(Zone("Talk", 3), player, cp, "Gulgor: Hello.\r\n\r\nRat King: Squeak.\r\n", 0f, hud, cp.transform.parent.gameObject);
            // No trigger handler is given, as nothing moves on after this intro.
            intro = TutorialText(Add<Canvas>("IntroCanvas"), "Mayor: Welcome.\n\nGulgor: Hi.\n", null, hud);
        });
        Host.Frame();
        // The first line is shown from the first frame.
        Assert.Equal("Welcome.", intro.transform.Find("RightArea").GetComponentInChildren<Text>().text);
        // A blank line between two lines is skipped.
        Assert.Equal(2, intro.GetComponent<TextImport>().lastText);

        // Skipping is offered from the second new game; it ends the dialog at once.
        player.transform.position = new Vector3(3, 0, 0);
        // A delay of zero; the dialog opens as soon as the player reaches x = 3.
        Assert.True(Host.RunUntil(() => Time.timeScale == 0f, 1f));
        Assert.Equal(2, cp.NumberOfLines);
        Assert.True(cp.skipButton.activeSelf);
        cp.SkipButton();
        // Skip ends it at once: play resumes and the player's flag is cleared.
        Assert.True(Time.timeScale == 1f && !player.dialogAreOn);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void LevelUpTutorialShowsOnceFromTheSecondOpening()
    {
        // The save starts with the level-up tutorial not done.
        WriteSave();
        GameObject tree = null, hint = null;
        ConversationProcessor cp = null;
        Host.Build(() =>
        {
            MakeWorld();
            cp = MakeProcessor(Off("Panel"));
            tree = Make("SkillTree");
            var tutorial = tree.AddComponent<LevelUpSystemTutorial>();
            tutorial.tutorialElements = new[] { hint = Off("Hint") };
            tutorial.conversationProcessor = cp; tutorial.dialogSource = new TextAsset("Scientist1: Spend slime to grow.");
            // The tree's context shows the processor's panel.
            AddContext(tree, null, cp.transform.parent.gameObject);
        });
        // At the first opening, when the scene builds, no hint shows.
        Host.Frame();
        Assert.False(hint.activeSelf);
        // Turning the tree off and on counts as the second opening, which shows the hint and the
        // line and marks the tutorial done.
        tree.SetActive(false);
        tree.SetActive(true);
        Assert.True(hint.activeSelf);
        Assert.Equal(" Spend slime to grow.", cp.rightSpeakerText.text);
        Assert.True(Object.FindObjectsOfType<GameData>().Single().data.levelUpSystemTutorialDone);
        // A third opening shows nothing, since the save flag is now set.
        tree.SetActive(false);
        tree.SetActive(true);
        Assert.False(hint.activeSelf);
        Assert.Empty(Host.Errors);
    }
}
