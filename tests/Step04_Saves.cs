/*
 * Checks saving and loading end to end: each test wires by hand the objects the save scripts look
 * up by tag or name, runs frames through Host, then reads the written files back. Slot saves are
 * expected in SavedGames as SaveGameN.json, with N taken from the PlayerPrefs save counter rather
 * than the slot, and picked-up items in Bulk; autosaves go to autosave_data.json and
 * autosave_item.json with btnIndex 0. Restart empties the world but keeps DataPath and
 * PlayerPrefs, so a later session sees an earlier one's files. Frames are run after building
 * wherever the scripts' start-up work must be done before the test acts.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class Step04_Saves : GameTest
{
    // ---- helpers: the objects the save scripts look up, wired as a scene holds them ----

    /// <summary>The object tagged GameDataHandler: GameData and GameDataHandler, the "game saved" label,
    /// the overwrite dialog.</summary>
    static GameDataHandler Handler(int mapNumber, bool inMainMenu = false)
    {
        var go = Make("GameDataHandler");
        // LevelData finds this object by the tag, so the level checks reach GameData only while it
        // is set.
        go.tag = "GameDataHandler";
        // Set right after AddComponent, before the scene starts up; with inMainMenu true, GameData
        // is expected to start from the defaults even when dataPath names a save on disk, as
        // GameData_FallsBackToTheDefaults checks.
        go.AddComponent<GameData>().inMainMenu = inMainMenu;
        var handler = go.AddComponent<GameDataHandler>();
        handler.currentMapNumber = mapNumber;
        handler.gameSaved = Make("GameSaved", go).AddComponent<Text>();
        // The Animator lets J02 read the play flag that a finished save is expected to set on the
        // label.
        handler.gameSaved.gameObject.AddComponent<Animator>();
        handler.overwriteConfirmation = Make("OverwriteConfirmation", go);
        // The dialog starts hidden; J03 expects a click on a filled slot to show it.
        handler.overwriteConfirmation.SetActive(false);
        return handler;
    }

    /// <summary>A slot button: Button, DataButton and two Text children (timestamp, play time).</summary>
    static DataButton Slot(int index, GameDataHandler handler, bool saving)
    {
        var go = Make("Slot" + index);
        var button = go.AddComponent<Button>();
        var slot = go.AddComponent<DataButton>();
        slot.buttonIndex = index;
        // Both paths start empty; the slot is expected to fill dataPath from a save already on
        // disk during start-up, as J03 checks after a restart.
        slot.dataPath = "";
        slot.invPath = "";
        // Load slots in the main menu get no handler and so no dialog.
        slot.overwriteConfirmation = handler == null ? null : handler.overwriteConfirmation;
        // Label reads the Text children by index, so Timestamp must stay first (index 0) and
        // PlayTime second (index 1); the slot object itself holds no Text.
        Make("Timestamp", go).AddComponent<Text>();
        Make("PlayTime", go).AddComponent<Text>();
        // One slot type serves both screens; only the listener decides whether a click saves or
        // loads.
        if (saving) button.onClick.AddListener(slot.Saved);
        else button.onClick.AddListener(slot.Load);
        return slot;
    }

    /// <summary>
    /// Index 0 gives the timestamp or Empty Slot, index 1 the play time or COMPLETED.
    /// </summary>
    static string Label(DataButton slot, int i) { return slot.GetComponentsInChildren<Text>()[i].text; }

    string Saved(string name) { return Path.Combine(DataPath, "SavedGames", name); }
    string Bulk(string name) { return Path.Combine(DataPath, "Bulk", name); }

    /// <summary>
    /// Save files go through FileReader's persistent-data loader, the counterpart of the
    /// Encryption.Encrypt writes in J06 and J07, and the text is then parsed as Data or ItemData.
    /// </summary>
    static Data ReadData(string path) { return JsonUtility.FromJson<Data>(FileReader.LoadTextFromPersistentData(path)); }
    static ItemData ReadItems(string path) { return JsonUtility.FromJson<ItemData>(FileReader.LoadTextFromPersistentData(path)); }

    /// <summary>A play session on map `map` that saves into slot `index` and records a picked-up item.</summary>
    void SaveInSession(int map, int index, float health)
    {
        GameDataHandler handler = null;
        DataButton slot = null;
        Host.Build(() => { handler = Handler(map); slot = Slot(index, handler, true); });
        // Frames run first so the handler and slot have started; the health is then set on the
        // live data and one item is queued, and the click writes both into the save.
        Host.RunFrames(2);
        var gameData = handler.GetComponent<GameData>();
        gameData.data.player_health = health;
        gameData.itemToBeProcessed.Add("crate_7");
        // On a fresh DataPath this click writes SaveGame0.json whatever the slot index, and raises
        // countOfSaves to 1.
        slot.GetComponent<Button>().onClick.Invoke();
        Assert.Empty(Host.Errors);
    }

    /// <summary>A restart of the game: the world is emptied, files and PlayerPrefs stay.</summary>
    void Restart() { Host.Reset(DataPath); }

    /// <summary>Build list: 0 main menu (or a first level), 1 loading screen, 2 a level.</summary>
    static void RegisterScenes(Action first)
    {
        // Build index 0 is scene_level0 built by Handler(0) when first is null, otherwise
        // scene_mainMenu built by first; for example, RegisterScenes(null) puts a level with map 0
        // at index 0.
        Host.AddScene(first == null ? "scene_level0" : "scene_mainMenu", first ?? (() => Handler(0)));
        Host.AddScene("scene_loadingScreen", () =>
        {
            var loading = Make("LoadingScreen").AddComponent<LoadingScript>();
            loading.image = Make("LoadingBar").AddComponent<Image>();
            loading.loadingBackground = loading.gameObject.AddComponent<Image>();
            loading.spriteToUse = new[] { new Sprite(), new Sprite(), new Sprite() };
        });
        // Index 2 is the level that J05 expects a map-2 slot to open, holding a handler for map 2.
        Host.AddScene("scene_level", () => Handler(2));
    }

    static GameData LevelData()
    {
        // Each call looks the object up anew, so it returns the handler of whichever scene is
        // loaded at that moment.
        return GameObject.FindGameObjectWithTag("GameDataHandler").GetComponent<GameData>();
    }

    static GameObject Player(Vector3 at)
    {
        var player = Make("Player_Gulgor");
        // Gravity off keeps the body where the test places it; the collider lets trigger boxes
        // notice when it is moved into them.
        player.AddComponent<Rigidbody2D>().gravityScale = 0f;
        player.AddComponent<BoxCollider2D>();
        player.transform.position = at;
        return player;
    }

    static GameObject TriggerBox(string name)
    {
        var go = Make(name);
        // Left at the origin; the tests move the player there to enter a box and out to x 10 to
        // leave it.
        go.AddComponent<BoxCollider2D>().isTrigger = true;
        return go;
    }


    /// <summary>A level as Player, Teleport and NextMapController look it up: the player (his own
    /// scripts idle unless `acts`), one section from x 0 to 10, camera, fader, sound handlers.</summary>
    static Player Level(bool acts)
    {
        // He starts at x 2 inside the section; the Player case expects this x in its autosave.
        var go = Player(new Vector3(2, 0, 0));
        Make("Top", go);
        go.AddComponent<Animator>(); go.AddComponent<SpriteRenderer>(); go.AddComponent<AnimationClass>();
        // PlayerMovement stays off, so only the test moves him.
        go.AddComponent<PlayerMovement>().enabled = false;
        var player = go.AddComponent<Player>();
        // Player runs only when acts is true; that case is expected to autosave within the first
        // two frames, while the others autosave only once the player reaches x 5.
        player.enabled = acts;
        player.numberOfLives = Make("Lives").AddComponent<Text>();
        player.gulgorShadow = Make("Shadow", go);
        Make("Stick", Make("DpadPanel"));
        Make("RespawnHandler");
        var user = Make("UserDataHandler");
        user.tag = "UserDataHandler";
        user.AddComponent<UserDataHandler>();
        Make("InventoryHandler").AddComponent<ConsumableItemButtonBehavior>().powerUpButtons = new GameObject[0];
        var section = Make("Level0");
        var limit = Make("StageLimit", section);
        var left = Make("LeftEnd", limit).transform;
        var right = Make("RightEnd", limit).transform;
        // The left end stays at the origin, so the section spans x 0 to 10.
        right.position = new Vector3(10, 0, 0);
        var levels = Make("LevelHandler");
        levels.tag = "levelHandler";
        var handler = levels.AddComponent<LevelHandler>();
        // A single section, the Level0 object that the Teleport case also names as its target
        // level.
        handler.levels = new[] { section };
        handler.targetsToTrack = new System.Collections.Generic.List<Transform>();
        handler.laboratoryLevel = -1;
        var cam = Make("Main Camera");
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        var follow = cam.AddComponent<FollowCamera>();
        // The camera follows the player, bounded by the two section ends.
        follow.target = go.transform; follow.leftEnd = left; follow.rightEnd = right;
        Make("GameFader").AddComponent<Image>().gameObject.AddComponent<ScreenFader>();
        Make("SoundEffectHandler").AddComponent<SoundEffectHandler>();
        Make("OptionSoundHandler").AddComponent<BackgroundHandler>();
        return player;
    }

    static Checkpoints Point(string name, float x)
    {
        var point = TriggerBox(name).AddComponent<Checkpoints>();
        point.transform.position = new Vector3(x, 0, 0);
        // Two points, at x and x + 1; for an Out point at 7 the Teleport case expects player_xPos
        // 8, the second point's x.
        point.points = new[] { Make("P0", point.gameObject).transform, Make("P1", point.gameObject).transform };
        point.points[0].position = new Vector3(x, 0, 0);
        point.points[1].position = new Vector3(x + 1, 0, 0);
        return point;
    }

    // ---- jobs ----

    [Fact]
    public void J02_SaveToSlot()
    {
        GameDataHandler handler = null;
        DataButton slot = null;
        GameObject player = null;
        Host.Build(() =>
        {
            handler = Handler(4);
            slot = Slot(1, handler, true);
            TriggerBox("SaveStation").AddComponent<DisketteHitBoxBehavior>().saveBtn = slot.GetComponent<Button>();
            // The player starts at x 10, outside the station at the origin, so moving him to the
            // origin is an entry.
            player = Player(new Vector3(10, 0, 0));
        });
        Host.RunFrames(2);
        Assert.Equal("Empty Slot", Label(slot, 0));

        // An entry in the station's first five seconds is ignored.
        player.transform.position = Vector3.zero;
        Host.RunFrames(2);
        // Two frames inside the five-second window still write no file.
        Assert.False(File.Exists(Saved("SaveGame0.json")));
        // Leaving again makes the next move a fresh entry.
        player.transform.position = new Vector3(10, 0, 0);
        Host.RunFrames(2);

        // Wall-clock sleep, not frames, carries the test past the five seconds.
        Thread.Sleep(5100);
        // Queued just before the entry, the item is expected in the slot's inventory file.
        handler.GetComponent<GameData>().itemToBeProcessed.Add("crate_7");
        player.transform.position = Vector3.zero;
        Host.RunFrames(2);
        Assert.Empty(Host.Errors);

        // Slot 1 but file 0: the first save on a fresh folder takes number 0 from the counter.
        var data = ReadData(Saved("SaveGame0.json"));
        Assert.Equal(1, data.btnIndex);
        Assert.Equal(4, data.currentMapNumber);
        // The file holds saveFromLab true, yet the live data is expected to have it false again
        // once the save is done.
        Assert.True(data.saveFromLab);
        Assert.Equal(Bulk("SaveGame_Objects0.json"), data.inventory_path);
        Assert.Equal(new[] { "crate_7" }, ReadItems(data.inventory_path).item_picked_up);
        // No health was set, so the default 100 is written.
        Assert.Equal(100f, data.player_health);
        Assert.Equal(data.timestamp, Label(slot, 0));
        // Play time in days, hours, minutes and seconds, all zero in a fresh session.
        Assert.Equal("[0d:0h:0m:0s]", Label(slot, 1));
        // The slot now points at its new file.
        Assert.Equal(Saved("SaveGame0.json"), slot.dataPath);
        Assert.Equal(1, PlayerPrefs.GetInt("countOfSaves"));
        Assert.True(handler.gameSaved.GetComponent<Animator>().GetBool("play"));
        Assert.False(handler.GetComponent<GameData>().data.saveFromLab);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void J03_OverwriteSlot()
    {
        // First session: slot 1 saves health 60 into SaveGame0.json and the counter goes to 1.
        SaveInSession(4, 1, 60f);
        Restart();

        GameDataHandler handler = null;
        DataButton slot = null;
        Host.Build(() => { handler = Handler(4); slot = Slot(1, handler, true); });
        Host.RunFrames(2);
        // After the restart the slot finds its old save by itself.
        Assert.Equal(Saved("SaveGame0.json"), slot.dataPath);

        // A filled slot opens the dialog and is locked while it is open.
        slot.GetComponent<Button>().onClick.Invoke();
        Host.RunFrames(1);
        Assert.True(handler.overwriteConfirmation.activeSelf);
        Assert.False(slot.GetComponent<Button>().interactable);
        // Nothing is written until the overwrite is confirmed.
        Assert.False(File.Exists(Saved("SaveGame1.json")));

        handler.GetComponent<GameData>().data.player_health = 30f;
        // Confirming is expected to delete the old pair and write SaveGame1.json with the current
        // health 30: the counter at 1 supplies the new number, then goes to 2.
        handler.OverwriteButton();

        Assert.False(File.Exists(Saved("SaveGame0.json")));
        Assert.False(File.Exists(Bulk("SaveGame_Objects0.json")));
        var data = ReadData(Saved("SaveGame1.json"));
        Assert.Equal(30f, data.player_health);
        Assert.Equal(1, data.btnIndex);
        Assert.Equal(Bulk("SaveGame_Objects1.json"), data.inventory_path);
        // The slot is expected to point at the new file.
        Assert.Equal(Saved("SaveGame1.json"), slot.dataPath);
        Assert.Equal(data.timestamp, Label(slot, 0));
        Assert.Equal(2, PlayerPrefs.GetInt("countOfSaves"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void J04_AutoSave()
    {
        GameDataHandler handler = null;
        GameObject player = null;
        Host.Build(() =>
        {
            handler = Handler(4);
            // The trigger needs no settings; an entry alone is expected to autosave.
            TriggerBox("AutoSavePoint").AddComponent<AutoSaveTrigger>();
            player = Player(new Vector3(10, 0, 0));
        });
        Host.RunFrames(2);
        handler.GetComponent<GameData>().data.player_health = 70f;
        // Moving the player onto the trigger at the origin starts the autosave.
        player.transform.position = Vector3.zero;
        Host.RunFrames(2);

        var data = ReadData(Saved("autosave_data.json"));
        Assert.Equal(70f, data.player_health);
        // btnIndex 0 marks an autosave, which belongs to no slot.
        Assert.Equal(0, data.btnIndex);
        Assert.Equal(4, data.currentMapNumber);
        Assert.Equal(Saved("autosave_data.json"), data.path);
        Assert.Equal(Bulk("autosave_item.json"), data.inventory_path);
        // No item was queued, so the inventory list is empty.
        Assert.Empty(ReadItems(data.inventory_path).item_picked_up);
        // An autosave leaves the slot counter alone.
        Assert.Equal(0, PlayerPrefs.GetInt("countOfSaves"));
        Assert.Empty(Host.Errors);
    }

    [Theory]
    [InlineData("Player")]
    [InlineData("Teleport")]
    [InlineData("NextMapController")]
    public void J04_AutoSave_ByPlayerTeleportAndNextMap(string caller)
    {
        GameDataHandler handler = null;
        Player player = null;
        // An empty scene under the loading screen's name, so loading it in this test builds
        // nothing.
        Host.AddScene("scene_loadingScreen", () => { });
        Host.Build(() =>
        {
            handler = Handler(0);
            player = Level(caller == "Player");
            if (caller == "Teleport")
            {
                var teleport = Make("Teleport").AddComponent<Teleport>();
                // Teleport case: an instant teleport with a 0.2 s fade, from a checkpoint at x 5
                // to one at x 7, within section Level0.
                teleport.teleportType = Teleport.TeleportType.INSTANT;
                teleport.fadeTimer = 0.2f;
                teleport.startPoint = Point("In", 5);
                teleport.endPoint = new[] { Point("Out", 7) };
                teleport.nextLevelTeleportManager = Make("Teleporters").AddComponent<TeleportManager>();
                teleport.nextLevelTeleportManager.targetLevel = GameObject.Find("Level0");
            }
            if (caller == "NextMapController")
            {
                var next = TriggerBox("Pipe").AddComponent<NextMapController>();
                // NextMapController case: a pipe at x 5 with a 0.2 s wait; desiredCurrentLevel is
                // expected in the autosave as player_currentLevel.
                next.transform.position = new Vector3(5, 0, 0);
                next.waitTime = 0.2f;
                next.nextLevelBuildIndex = 5;
                next.desiredCurrentLevel = 3;
            }
        });
        // Queued before the first frame, so whichever caller autosaves writes it.
        handler.GetComponent<GameData>().itemToBeProcessed.Add("crate_7");
        Host.RunFrames(2);
        // Only the Player case is expected to have autosaved by now; the other two wait for the
        // player.
        Assert.Equal(caller == "Player", File.Exists(Saved("autosave_data.json")));
        // x 5 is where the In checkpoint or the pipe stands.
        player.transform.position = new Vector3(5, 0, 0);
        // Three seconds leave room for the 0.2 s fade or wait before the save.
        Assert.True(Host.RunUntil(() => File.Exists(Saved("autosave_data.json")), 3f));
        Host.RunFrames(2);

        var data = ReadData(Saved("autosave_data.json"));
        Assert.Equal(Bulk("autosave_item.json"), data.inventory_path);
        Assert.Equal(new[] { "crate_7" }, ReadItems(data.inventory_path).item_picked_up);
        Assert.Equal(0, data.btnIndex);
        if (caller == "Player") Assert.Equal(2f, data.player_xPos);  // where he began
        if (caller == "Teleport") Assert.Equal(8f, data.player_xPos);  // the end point's arrival spot
        if (caller == "NextMapController") Assert.Equal(3, data.player_currentLevel);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void J05_LoadSlot()
    {
        // Map 2, slot 1, health 42, written as SaveGame0.json.
        SaveInSession(2, 1, 42f);
        // The autosave (index 0) is no slot's save.
        LevelData().GetComponent<GameDataHandler>().AutoSave();
        Restart();

        DataButton empty = null, filled = null;
        // Main menu at index 0, with a handler in menu mode and two load slots without a dialog.
        RegisterScenes(() =>
        {
            Handler(0, inMainMenu: true);
            empty = Slot(0, null, false);
            filled = Slot(1, null, false);
        });
        Host.LoadFirstScene();
        Host.RunFrames(1);
        Assert.Equal("Empty Slot", Label(empty, 0));
        // Slot 1 shows the timestamp of SaveGame0.json, and slot 0 stays empty despite the
        // autosave's btnIndex 0: the match goes by the index stored in the save, with autosaves
        // left out.
        Assert.Equal(ReadData(Saved("SaveGame0.json")).timestamp, Label(filled, 0));
        // Only the start is fixed, since the seconds depend on how long the first session ran.
        Assert.StartsWith("[0d:0h:0m:", Label(filled, 1));
        // The map number is read from the save into the slot.
        Assert.Equal(2, filled.currentMapNumber);

        // An empty slot loads nothing; the filled one opens its map with its save.
        empty.GetComponent<Button>().onClick.Invoke();
        Host.RunFrames(2);
        Assert.Equal("scene_mainMenu", SceneManager.GetActiveScene().name);
        filled.GetComponent<Button>().onClick.Invoke();
        // Map 2 is expected to open build index 2, scene_level, within five seconds.
        Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "scene_level", 5f));

        var gameData = LevelData();
        // The level loads the save instead of the defaults, with its health and its queued item.
        Assert.False(gameData.loadInResource);
        Assert.Equal(42f, gameData.data.player_health);
        Assert.Equal(new[] { "crate_7" }, gameData.itemToBeProcessed);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void J06_SaveMigration()
    {
        // A save from before inventory files: no inventory_path, an empty Bulk folder.
        Directory.CreateDirectory(Path.Combine(DataPath, "SavedGames"));
        Directory.CreateDirectory(Path.Combine(DataPath, "Bulk"));
        // The default save is the base; fields are then set so it looks like an old one.
        var old = JsonUtility.FromJson<Data>(FileReader.LoadTextFromResource("Default/data.json"));
        // Joined with a slash, the same form the migrated inventory_path is expected to take.
        old.path = DataPath + "/SavedGames/SaveGame3.json";
        // An empty inventory_path is what marks a save from before inventory files.
        old.inventory_path = "";
        old.btnIndex = 2;
        old.player_health = 25f;
        File.WriteAllBytes(old.path, Encryption.Encrypt(JsonUtility.ToJson(old)));

        // No frames run, so the reads below expect the migration to be done once the object is
        // built.
        Host.Build(() => Make("DataUpdater").AddComponent<DataUpdater>());

        var data = ReadData(Saved("SaveGame3.json"));
        // For example, SaveGame3.json migrates to Bulk/SaveGame3_Objects.json, a name unlike the
        // SaveGame_Objects3.json a slot save writes.
        Assert.Equal(DataPath + "/Bulk/SaveGame3_Objects.json", data.inventory_path);
        Assert.Equal(25f, data.player_health);
        var items = ReadItems(data.inventory_path);
        // The new inventory file starts with both lists empty.
        Assert.Empty(items.item_picked_up);
        Assert.Empty(items.not_spawnable);

        // The migrated save loads.
        PlayerPrefs.SetString("dataPath", old.path);
        // dataPath, set just above, tells the new GameData which save to load; loadInResource
        // false means it used that file and not the defaults.
        GameDataHandler handler = null;
        Host.Build(() => handler = Handler(4));
        Assert.False(handler.GetComponent<GameData>().loadInResource);
        Assert.Equal(25f, handler.GetComponent<GameData>().data.player_health);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void J07_PlayTime()
    {
        // A save played for 23h 59m 59s, loaded and played on for a second.
        Directory.CreateDirectory(Path.Combine(DataPath, "SavedGames"));
        Directory.CreateDirectory(Path.Combine(DataPath, "Bulk"));
        // A save at 23 h 59 m 59 s of play, with a default inventory file beside it.
        var old = JsonUtility.FromJson<Data>(FileReader.LoadTextFromResource("Default/data.json"));
        old.path = Saved("SaveGame9.json");
        old.inventory_path = Bulk("SaveGame_Objects9.json");
        old.playedHours = 23; old.playedMinutes = 59; old.playedSeconds = 59;
        File.WriteAllBytes(old.path, Encryption.Encrypt(JsonUtility.ToJson(old)));
        File.WriteAllBytes(old.inventory_path, Encryption.Encrypt(FileReader.LoadTextFromResource("Default/inventory.json")));
        // The handler is expected to load this save, so play time continues from it.
        PlayerPrefs.SetString("dataPath", old.path);

        GameDataHandler handler = null;
        DataButton slot = null;
        Host.Build(() =>
        {
            handler = Handler(4);
            slot = Slot(2, handler, true);
            Make("GameTimer").AddComponent<GameTimer>();
        });
        Host.RunFrames(2);
        // Just over a second of wall-clock time, enough to pass the full day.
        Thread.Sleep(1100);
        slot.GetComponent<Button>().onClick.Invoke();

        // Slot 2 writes SaveGame0.json, because the counter is 0 on this fresh folder.
        var data = ReadData(Saved("SaveGame0.json"));
        Assert.Equal(1, data.playedDays);
        Assert.Equal(0, data.playedHours);
        Assert.Equal(0, data.playedMinutes);
        // For example, 23:59:59 plus about 1.1 s passes 86,400,000 ms, exactly one day, which
        // rolls over to 1 d 0 h 0 m; the upper bound leaves 5 s of slack.
        Assert.InRange(data.playedTotalMilliseconds, 86400000.0, 86405000.0);
        Assert.StartsWith("[1d:0h:0m:", Label(slot, 1));
        Assert.Empty(Host.Errors);
    }

    // ---- rules the jobs rest on ----

    [Fact]
    public void AutoSave_ReplacesTheLastOne_WithPersistentDataAsWorkingFolder()
    {
        // With the working folder at persistent data the relative checks found the old pair,
        // deleted it and wrote no new one.
        string cwd = Environment.CurrentDirectory;
        try
        {
            // Relative paths now resolve into DataPath, the case the test name describes.
            Environment.CurrentDirectory = DataPath;
            GameDataHandler handler = null;
            Host.Build(() => handler = Handler(4));
            handler.AutoSave();
            handler.GetComponent<GameData>().data.player_health = 15f;
            // The second autosave must replace the first pair, carrying the new health 15, and
            // leave the item file in place.
            handler.AutoSave();

            Assert.Equal(15f, ReadData(Saved("autosave_data.json")).player_health);
            Assert.True(File.Exists(Bulk("autosave_item.json")));
        }
        finally { Environment.CurrentDirectory = cwd; }
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void SaveInTheEnding_IsLabelledCompleted_NowAndAfterARestart(bool overwrite)
    {
        // The overwrite case first fills slot 1, so the click below opens the dialog and
        // OverwriteButton finishes the save.
        if (overwrite) { SaveInSession(4, 1, 50f); Restart(); }
        GameDataHandler handler = null;
        DataButton slot = null;
        Host.Build(() => { handler = Handler(4); slot = Slot(1, handler, true); });
        // Set after building and before the frames run.
        handler.endingPart = true;
        Host.RunFrames(2);
        slot.GetComponent<Button>().onClick.Invoke();
        if (overwrite) handler.OverwriteButton();

        // The play-time label shows COMPLETED instead of a time, and the file carries
        // gameCompleted.
        Assert.Equal("COMPLETED", Label(slot, 1));
        Assert.True(ReadData(slot.dataPath).gameCompleted);

        Restart();
        // A load slot in a fresh main menu reads the flag back from the file.
        Host.Build(() => slot = Slot(1, Handler(0, inMainMenu: true), false));
        Host.RunFrames(1);
        Assert.True(slot.completedGame);
        Assert.Equal("COMPLETED", Label(slot, 1));
        Assert.Empty(Host.Errors);
    }

    [Theory]
    [InlineData("removed save")]
    [InlineData("no saves folder")]
    [InlineData("main menu")]
    public void GameData_FallsBackToTheDefaults(string situation)
    {
        SaveInSession(4, 1, 42f);
        string path = Saved("SaveGame0.json");
        // dataPath points at the save as it would after a load; each case still expects the
        // defaults.
        PlayerPrefs.SetString("dataPath", path);
        if (situation == "removed save") File.Delete(path);
        if (situation == "no saves folder") Directory.Delete(Path.Combine(DataPath, "SavedGames"), true);
        Restart();

        GameDataHandler handler = null;
        // In the main menu case the save still exists, yet the defaults are expected.
        Host.Build(() => handler = Handler(4, inMainMenu: situation == "main menu"));
        var gameData = handler.GetComponent<GameData>();

        Assert.True(gameData.loadInResource);
        // dataPath is expected to be cleared to the empty string.
        Assert.Equal("", PlayerPrefs.GetString("dataPath"));
        // Default values: health 100, three lives, no queued items.
        Assert.Equal(100f, gameData.data.player_health);
        Assert.Equal(3, gameData.data.player_numberOfLives);
        Assert.Empty(gameData.itemToBeProcessed);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void Continue_OpensTheAutosavedMapWithTheAutosave()
    {
        GameDataHandler handler = null;
        // An autosave of map 6 with health 33, followed by a fresh start through the real build
        // list.
        Host.Build(() => handler = Handler(6));
        handler.GetComponent<GameData>().data.player_health = 33f;
        handler.AutoSave();
        Restart();

        Scenes.Register();
        // A handler for map 6 is added when scene_level2 loads, so LevelData can find one there.
        Host.SceneLoaded += scene => { if (scene.name == "scene_level2") Host.Build(() => Handler(6)); };
        Host.LoadFirstScene();
        Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == Scenes.MainMenu, 10f));
        // Single expects exactly one GameButtons in the menu.
        UnityEngine.Object.FindObjectsOfType<GameButtons>().Single().ContinueFromLastSave();
        // Continuing from the map-6 autosave is expected to end at build index 6.
        Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().buildIndex == 6, 10f));

        Assert.False(LevelData().loadInResource);
        Assert.Equal(33f, LevelData().data.player_health);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void Restart_ReloadsTheSceneFromTheAutosave()
    {
        // Index 0 is scene_level0, with a handler for map 0.
        RegisterScenes(null);
        Host.LoadFirstScene();
        Host.Build(() =>
        {
            // The pause menu's ContextChanger, with a CanvasGroup to fade at speed 2 and no game
            // audio sources.
            var changer = Make("PauseMenu").AddComponent<ContextChanger>();
            changer.toFade = changer.gameObject.AddComponent<CanvasGroup>();
            changer.fadeSpeed = 2f;
            changer.gameAudioSources = new AudioSource[0];
        });
        Host.RunFrames(1);
        LevelData().data.player_health = 80f;
        LevelData().GetComponent<GameDataHandler>().AutoSave();
        // The autosave holds health 80 while the live value is then set to 5, so a reload showing
        // 80 can only come from the file.
        LevelData().data.player_health = 5f;

        UnityEngine.Object.FindObjectsOfType<ContextChanger>().Single().Restart();
        // The pause menu object is expected to vanish as the scene is left.
        Assert.True(Host.RunUntil(() => UnityEngine.Object.FindObjectsOfType<ContextChanger>().Length == 0, 5f));
        Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "scene_level0", 5f));

        Assert.False(LevelData().loadInResource);
        Assert.Equal(80f, LevelData().data.player_health);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void FirstLaunch_DataUpdaterThenASlotSave()
    {
        GameDataHandler handler = null;
        DataButton slot = null;
        Host.Build(() =>
        {
            // DataUpdater runs on a folder with no saves, in the same build as the handler; the
            // first slot save still goes to SaveGame0 with the counter at 1.
            Make("DataUpdater").AddComponent<DataUpdater>();
            handler = Handler(4);
            slot = Slot(1, handler, true);
        });
        Host.RunFrames(2);
        slot.GetComponent<Button>().onClick.Invoke();

        Assert.Equal(1, ReadData(Saved("SaveGame0.json")).btnIndex);
        Assert.Equal(1, PlayerPrefs.GetInt("countOfSaves"));
        Assert.Empty(Host.Errors);
    }
}
