/*
 * Tests that drive whole scenes through area travel (ladders, portals, doors, holes, telepads,
 * laboratory pads, the pipe to the next map) and through scenery and puzzle scripts, then check
 * positions, player states, animator flags, fader alpha, saves and Host.Errors. BuildWorld is the
 * common start: it writes an encrypted save and then builds the player, level sections, camera,
 * fader and sound objects in one Host.Build, running the optional `more` callback last so a test's
 * extra objects can point at them. The fields below are filled during that build, so BuildWorld,
 * or a builder such as BuildBookshelf or BuildKartRoad that calls it, must run before any helper
 * that reads `levels` or `playerGo`. After building, each test advances time with Host.RunFrames,
 * RunSeconds or RunUntil and sets keys, inputs or positions between steps.
 */
using System.Collections.Generic;
using System.Linq;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test builds a fresh world, so the fields below describe only the world built by the latest
/// BuildWorld call, including one rebuilt by a scene load.
/// </summary>
public class Step10_World : GameTest
{
    /// <summary>
    /// Filled inside BuildWorld's build callback; tests and helpers read them only after that
    /// callback has run.
    /// </summary>
    GameObject playerGo;
    Player player;
    PlayerMovement movement;
    LevelHandler levels;
    GameData gameData;
    Image faderImage;
    SoundEffectHandler sounds;
    FollowCamera follow;

    /// <summary>
    /// Builds a point on the z = 0 plane with y defaulting to 0, so V(5) is (5, 0, 0); it is used
    /// both for positions and for speeds such as V(2), and Assert.Equal compares these vectors
    /// directly.
    /// </summary>
    static Vector3 V(float x, float y = 0) { return new Vector3(x, y, 0); }
    /// <summary>
    /// Checks only layer 0 of the player's Animator, matching the state by name, for example
    /// "climb" while a ladder or hole transition runs.
    /// </summary>
    bool Plays(string state) { return playerGo.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(state); }

    /// <summary>A save file at the level given, loaded by GameData through PlayerPrefs "dataPath".</summary>
    void WriteSave(int level)
    {
        // File.WriteAllBytes does not create folders, so both folders are made first;
        // Directory.CreateDirectory does nothing if they already exist.
        Directory.CreateDirectory(Path.Combine(DataPath, "SavedGames"));
        Directory.CreateDirectory(Path.Combine(DataPath, "Bulk"));
        // The item file sits in Bulk and the save in SavedGames as slot_data.json; later tests
        // look for autosave_data.json in the same SavedGames folder, which is why this name
        // differs from it.
        string items = Path.Combine(DataPath, "Bulk", "slot_item.json"), path = Path.Combine(DataPath, "SavedGames", "slot_data.json");
        // The save records both its own path and the item file's path, and `level` becomes the
        // section the player is loaded into, such as 13 for the pipe tests.
        var data = new Data { player_currentLevel = level, inventory_path = items, path = path, boss_worm_health = 100 };
        // The item file is written with empty arrays and encrypted the same way as the save, so
        // nothing counts as picked up or unspawnable.
        File.WriteAllBytes(items, Encryption.Encrypt(JsonUtility.ToJson(new ItemData { item_picked_up = new string[0], not_spawnable = new string[0] })));
        File.WriteAllBytes(path, Encryption.Encrypt(JsonUtility.ToJson(data)));
        // Written before any component exists; the J35 test later expects this key to point at
        // autosave_data.json once the pipe has saved.
        PlayerPrefs.SetString("dataPath", path);
    }

    /// <summary>Level sections side by side, 10 units wide each, with the player, camera, fader and sound handler.</summary>
    /// <param name="walk">PlayerMovement on, read from the keys, with its ground detector and the ground under both sections.</param>
    void BuildWorld(int sections = 2, float playerX = 2f, int savedLevel = 0, System.Action more = null, bool walk = false)
    {
        // The save exists before Host.Build so it is in place when GameData is added during the
        // build.
        WriteSave(savedLevel);
        // Everything goes into one build so all objects exist together; `more` runs at the end of
        // the same build and can use `levels`, `playerGo` and the other fields already set.
        Host.Build(() =>
        {
            var gdh = Make("GameDataHandler"); gdh.tag = "GameDataHandler";
            gameData = gdh.AddComponent<GameData>(); gdh.AddComponent<GameDataHandler>();

            // The "Player" tag is asserted again after transitions, to show that control was
            // handed back to him.
            playerGo = Make("Player_Gulgor"); playerGo.tag = "Player";
            playerGo.transform.position = V(playerX);
            // Kinematic so he stays exactly where the tests place him; BuildKartRoad turns this
            // off so the kart can jump and land.
            playerGo.AddComponent<Rigidbody2D>().isKinematic = true;
            playerGo.AddComponent<BoxCollider2D>();
            playerGo.AddComponent<SpriteRenderer>();
            playerGo.AddComponent<Animator>();
            // Player stays disabled; its state and health are set by hand right after the build.
            player = playerGo.AddComponent<Player>(); player.enabled = false;
            // With walk off, no keys are read, and tests set movement.currentInput, isGrounded or
            // the button flags directly instead.
            movement = playerGo.AddComponent<PlayerMovement>(); movement.enabled = walk;
            playerGo.AddComponent<AnimationClass>();
            // "Top" is a child with a disabled collider; it is present but takes part in no
            // contact.
            Make("Top", playerGo).AddComponent<BoxCollider2D>().enabled = false;
            if (walk)  // as Step06 builds him: the detector under his feet, the combo and form scripts PlayerMovement reads
            {
                // The feet trigger sits half a unit under his centre, 0.8 wide and 0.2 tall.
                var feet = Make("AlmostGrounded", playerGo); feet.transform.localPosition = V(0, -0.5f);
                var box = feet.AddComponent<BoxCollider2D>(); box.isTrigger = true; box.size = new Vector2(0.8f, 0.2f);
                feet.AddComponent<AlmostGroundedDetection>();
                // Combos and form change are present but disabled; the form change gets an empty
                // button array rather than none.
                var combos = playerGo.AddComponent<PlayerCombos>(); combos.hitBoxHolder = Make("HitBoxes", playerGo); combos.enabled = false;
                var change = playerGo.AddComponent<GulgorChange>(); change.changeButton = new Button[0]; change.enabled = false;
                // Two ground slabs, each 20 wide and centred at x 10, cover x 0 to 20, both
                // sections; the one at y -1 lies under his start, J34 expects him grounded on it,
                // and the one at y 4 lies under arrival points such as (16, 5) and (15, 5).
                foreach (var y in new[] { -1f, 4f })
                {
                    var ground = Make("Ground"); ground.tag = "platform"; ground.transform.position = V(10, y);
                    ground.AddComponent<BoxCollider2D>().size = new Vector2(20, 1);
                }
            }
            // The stick sits under DpadPanel with a Knob child, and its AnalogController is
            // disabled.
            var stick = Make("Stick", Make("DpadPanel")); Make("Knob", stick);
            stick.AddComponent<AnalogController>().enabled = false;
            // The respawn handler is disabled, with a DeathPanel attached.
            var respawn = Make("RespawnHandler").AddComponent<RespawnPlayer>();
            respawn.enabled = false; respawn.deathPanel = Make("DeathPanel");

            var lh = Make("LevelHandler"); lh.tag = "levelHandler";
            levels = lh.AddComponent<LevelHandler>();
            levels.targetsToTrack = new List<Transform>();
            // No section is the laboratory here; J36 sets this to 1.
            levels.laboratoryLevel = -1;
            levels.levels = new GameObject[sections];
            // Section i spans x = 10i to 10i + 10; with 14 sections, level 13 runs from 130 to
            // 140, which is where playerX 130 or 132 puts him. StageLimit is each level's child 0,
            // with LeftEnd as its child 0 and RightEnd as its child 1, which is what the
            // GetChild(0).GetChild(0) lookups in the tests rely on.
            for (int i = 0; i < sections; i++)
            {
                var level = levels.levels[i] = Make("Level" + i);
                var limit = Make("StageLimit", level);
                Make("LeftEnd", limit).transform.position = V(i * 10);
                Make("RightEnd", limit).transform.position = V(i * 10 + 10);
            }

            var cam = Make("Main Camera"); cam.tag = "MainCamera"; cam.AddComponent<Camera>();
            follow = cam.AddComponent<FollowCamera>();
            follow.target = playerGo.transform;
            // The camera starts bounded by level 0; after travel, tests assert that leftEnd has
            // switched to level 1's LeftEnd.
            follow.leftEnd = levels.levels[0].transform.GetChild(0).GetChild(0);
            follow.rightEnd = levels.levels[0].transform.GetChild(0).GetChild(1);

            var fader = Make("GameFader");
            // Black at alpha 0; tests treat alpha 1 as fully faded out and alpha 0 as faded back
            // in.
            faderImage = fader.AddComponent<Image>(); faderImage.color = new Color(0, 0, 0, 0);
            fader.AddComponent<ScreenFader>();
            var sfx = Make("SoundEffectHandler");
            sounds = sfx.AddComponent<SoundEffectHandler>();
            // The only AudioSource under the sound handler, so GetComponentInChildren in J34 finds
            // this one when it checks muting.
            Make("Jump", sfx).AddComponent<AudioSource>();
            Make("OptionSoundHandler").AddComponent<BackgroundHandler>();
            // Runs inside the same build, after every object above exists.
            more?.Invoke();
        });
        // Set after the build, once the disabled Player exists, so every test starts idle at full
        // health.
        player.pstate = Player.PlayerStates.IDLE;
        player.health = 100;
    }

    /// <summary>
    /// A trigger checkpoint at (x, y) with two points: points[0] at the trigger itself and
    /// points[1] at (x1, y1). Arrivals in the tests land on points[1]: LadderTop (15, 5, 16, 5)
    /// puts him at (16, 5), and Bottom (15, -5, 16, -5) puts him at x 16, y -5.
    /// </summary>
    static Checkpoints Point(string name, float x, float y, float x1, float y1)
    {
        var go = Make(name);
        go.transform.position = V(x, y);
        go.AddComponent<BoxCollider2D>().isTrigger = true;
        var cp = go.AddComponent<Checkpoints>();
        cp.points = new[] { Make("P0", go).transform, Make("P1", go).transform };
        cp.points[0].position = V(x, y);
        cp.points[1].position = V(x1, y1);
        return cp;
    }

    /// <summary>
    /// A ladder teleport from `start` to the checkpoints in `ends`, climbing on the way and idle on
    /// arrival, fading over 0.5 s at ladder speed 2, and turning on section 1. It also makes a new
    /// TeleportManager for levels[1] on each call, so it needs `levels` filled and must run inside
    /// a build callback or a later Host.Build.
    /// </summary>
    Teleport Ladder(Teleport.LadderOption option, Checkpoints start, params Checkpoints[] ends)
    {
        var go = Make("Ladder");
        var tp = go.AddComponent<Teleport>();
        tp.teleportType = Teleport.TeleportType.LADDER;
        tp.ladderOption = option;
        tp.startTeleportStance = Teleport.StartTeleportStance.CLIMBING;
        tp.endTeleportStance = Teleport.EndTeleportStance.IDLE;
        tp.nextLevelToBeActivated = 1;
        tp.fadeTimer = 0.5f;
        tp.ladderSpeed = 2;
        tp.startPoint = start;
        tp.endPoint = ends;
        // J34 adds a telepad to this manager's relatedTeleporters and expects it hidden until
        // section 1 becomes active.
        var manager = Make("Level1Teleporters").AddComponent<TeleportManager>();
        manager.targetLevel = levels.levels[1];
        tp.nextLevelTeleportManager = manager;
        return tp;
    }

    [Fact]
    public void J34_MoveBetweenAreas()
    {
        // Assigned inside the second build, because Ladder needs `levels`, which exists only once
        // BuildWorld has returned.
        Teleport ladder = null;
        BuildWorld(walk: true);
        // The bottom checkpoint is at (2, 0), where he already stands, and the top is at (15, 5),
        // with arrival at (16, 5).
        Host.Build(() => ladder = Ladder(Teleport.LadderOption.UP, Point("LadderBottom", 2, 0, 2, -1), Point("LadderTop", 15, 5, 16, 5)));
        var telepad = Make("Telepad"); ladder.nextLevelTeleportManager.relatedTeleporters.Add(telepad);
        Host.RunFrames(3);
        Assert.True(movement.isGrounded);
        // A second look after three frames, once he has also settled on the lower ground.
        Assert.False(telepad.activeSelf);  // its level is off

        // Keys are read here because walk is on, unlike the tests that set currentInput by hand.
        Input.SetKey(KeyCode.W, true);  // a tap: PlayerMovement records UP, the ladder reads it next frame
        Host.RunFrames(1);
        Input.SetKey(KeyCode.W, false);
        Host.RunFrames(1);
        // One frame after the tap he is already TRANSITIONING and playing the climb animation.
        Assert.Equal(Player.PlayerStates.TRANSITIONING, player.pstate);
        Assert.True(Plays("climb"));
        Host.RunFrames(5);
        // During the climb the jump sound source is muted; it is expected unmuted again one second
        // after arrival.
        Assert.True(sounds.GetComponentInChildren<AudioSource>().mute);

        // `started` going false marks the end of the climb; three more frames let arrival settle
        // before the checks.
        Assert.True(Host.RunUntil(() => !ladder.started, 3f));
        Host.RunFrames(3);
        Assert.Equal(Player.PlayerStates.IDLE, player.pstate);
        // Exactly points[1] of LadderTop, not the trigger's own position at (15, 5).
        Assert.Equal(V(16, 5), playerGo.transform.position);
        Assert.Equal("Player", playerGo.tag);
        // Travel swaps sections: 1 on, 0 off, the related telepad shown and the camera re-bounded
        // to section 1.
        Assert.True(levels.levels[1].activeSelf);
        Assert.False(levels.levels[0].activeSelf);
        Assert.True(telepad.activeSelf);
        Assert.Same(levels.levels[1].transform.GetChild(0).GetChild(0), follow.leftEnd);
        Host.RunSeconds(1f);
        // The 0.5 s fade plus one second leaves the fader fully clear.
        Assert.Equal(0f, faderImage.color.a);
        Assert.False(sounds.GetComponentInChildren<AudioSource>().mute);
        // A ladder arrival writes autosave_data.json with his x of 16 and level 1; J36 checks that
        // telepads write no such file.
        var save = JsonUtility.FromJson<Data>(Encryption.Decrypt(File.ReadAllBytes(Path.Combine(DataPath, "SavedGames", "autosave_data.json"))));
        Assert.Equal(16f, save.player_xPos);
        Assert.Equal(1, save.player_currentLevel);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void Ladder_BothWaysDownGoesToTheLowerEnd()
    {
        GameObject rat = null;
        // BOTHWAYS with one hole at (2, 0) and two ends, Top at (15, 5) and Bottom at (15, -5); a
        // rat body starts at x 2, overlapping the hole.
        BuildWorld(more: () => { Ladder(Teleport.LadderOption.BOTHWAYS, Point("Hole", 2, 0, 2, 1), Point("Top", 15, 5, 15, 5), Point("Bottom", 15, -5, 16, -5)); rat = Body("Rat", 2); });
        Host.RunFrames(2);
        rat.transform.position = V(30);  // a rat leaving the hole leaves him in it
        Host.RunFrames(2);
        // Set directly because walk is off in this test; DOWN must choose the lower end, Bottom.
        movement.currentInput = PlayerMovement.LastInput.DOWN;
        Assert.True(Host.RunUntil(() => player.pstate == Player.PlayerStates.DONETRANSITIONING, 3f));
        Assert.Equal(16f, playerGo.transform.position.x);
        // The y check uses one decimal place of precision.
        Assert.Equal(-5f, playerGo.transform.position.y, 1);
    }

    /// <summary>
    /// A trigger box `width` wide and 1 tall at (x, 0); with width 1 at x 5 it spans 4.5 to 5.5.
    /// </summary>
    static GameObject Zone(string name, float x, float width = 1f)
    {
        var go = Make(name);
        go.transform.position = V(x);
        var box = go.AddComponent<BoxCollider2D>();
        box.isTrigger = true; box.size = new Vector2(width, 1);
        return go;
    }

    /// <summary>
    /// A kinematic body with a collider and an optional tag; the relocator test gives its rat the
    /// "hostile" tag.
    /// </summary>
    static GameObject Body(string name, float x, string tag = "Untagged")
    {
        var go = Make(name); go.tag = tag;
        go.transform.position = V(x);
        go.AddComponent<Rigidbody2D>().isKinematic = true;
        go.AddComponent<BoxCollider2D>();
        return go;
    }

    [Fact]
    public void InstantTransport_MovesOnlyThePlayerInItsState()
    {
        BuildWorld(more: () =>
        {
            // The transport zone spans 4.5 to 5.5, with its target child at x 15; it accepts
            // WALKING or JUMPING, and a rat body starts inside it.
            var zone = Zone("Transport", 5);
            Make("Target", zone).transform.position = V(15);
            var transport = zone.AddComponent<InstantTransportBehavior>();
            transport.requiredState = Player.PlayerStates.WALKING;
            transport.orState = Player.PlayerStates.JUMPING;
            transport.shouldbeactivated = 1;
            Body("Rat", 5);
        });
        // JUMPING is an allowed state, but he stands at 2, outside the zone, so only the rat is in
        // it.
        player.pstate = Player.PlayerStates.JUMPING;
        Host.RunFrames(3);
        Assert.Equal(2f, playerGo.transform.position.x);  // a rat in the transport moves no one

        // DUCKING is neither allowed state, so standing inside the zone moves nothing.
        player.pstate = Player.PlayerStates.DUCKING;
        playerGo.transform.position = V(5);
        Host.RunFrames(3);
        Assert.Equal(5f, playerGo.transform.position.x);
        player.pstate = Player.PlayerStates.WALKING;  // the retry in Update takes him once he walks
        Host.RunFrames(2);
        Assert.Equal(15f, playerGo.transform.position.x);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void InstantTeleporterCutscene_WaitsOnEveryUse()
    {
        // The trigger is at 5 and the target at 8, with a 0.5 s wait and a rightward facing.
        InstantTeleporterCutscene cutscene = null;
        BuildWorld(more: () =>
        {
            var trigger = Zone("TeleTrigger", 5).AddComponent<InstantTeleporterTrigger>();
            cutscene = Make("TeleCutscene").AddComponent<InstantTeleporterCutscene>();
            cutscene.trigger = trigger;
            cutscene.targetPos = Make("TeleTarget").transform;
            cutscene.targetPos.position = V(8);
            cutscene.waitTime = 0.5f;
            cutscene.cutsceneFacing = InstantTeleporterCutscene.CutSceneFacing.RIGHT;
        });
        // Walk is off, so speed and grounding are set by hand.
        player.moveSpeed = 5;
        movement.isGrounded = true;
        // Two rounds show the cutscene runs again on a second use. In each round, 0.4 s is still
        // under the 0.5 s wait, so he must still be at 5; then the cutscene must end within 2 s
        // with him past 8 and in DONETRANSITIONING.
        for (int use = 0; use < 2; use++)
        {
            // Putting him back at 5 brings him into the trigger again for the next use.
            playerGo.transform.position = V(5);
            Host.RunSeconds(0.4f);
            Assert.Equal(5f, playerGo.transform.position.x);
            Assert.True(Host.RunUntil(() => !cutscene.playCutScene, 2f));
            Assert.True(playerGo.transform.position.x > 8f);
            Assert.Equal("Player", playerGo.tag);  // walked past the target: control goes back to him
            Assert.Equal(Player.PlayerStates.DONETRANSITIONING, player.pstate);
        }
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void Relocator_WaitsWhileEnemiesAreNear()
    {
        GameObject rat = null;
        BuildWorld(more: () =>
        {
            // The preventer zone is 8 wide at 5, so it spans 1 to 9 and covers both the player at
            // 2 and the rat at 7; moving the rat to 30 takes it out.
            Zone("RelocatePreventerOnEnemyProximity", 5, 8).AddComponent<RelocatePreventerOnEnemyProximity>();
            var zone = Zone("Hole", 2);
            var relocator = zone.AddComponent<Relocator>();
            relocator.requiredInput = PlayerMovement.LastInput.DOWN;
            // No delay, so the move happens within the three frames after the input is given and
            // the rat has left.
            relocator.delayBeforeActivationInSeconds = 0;
            relocator.canMoveUponArrival = true;
            relocator.targetLocation = Make("Below").transform;
            // Target at (12, -3), which the last assertion expects exactly.
            relocator.targetLocation.position = V(12, -3);
            rat = Body("Rat", 7, "hostile");
        });
        Host.RunFrames(3);
        Assert.Equal(2f, playerGo.transform.position.x);  // no input yet

        movement.currentInput = PlayerMovement.LastInput.DOWN;
        Host.RunFrames(3);
        Assert.Equal(2f, playerGo.transform.position.x);  // the rat is near

        rat.transform.position = V(30);
        Host.RunFrames(3);
        Assert.Equal(V(12, -3), playerGo.transform.position);
        Assert.Empty(Host.Errors);
    }

    /// <summary>
    /// Holds the key for one frame, releases it, then runs three frames so the effects of that
    /// input can play out before the next check.
    /// </summary>
    void Tap(KeyCode key)
    {
        Input.SetKey(key, true);
        Host.RunFrames(1);
        Input.SetKey(key, false);
        Host.RunFrames(3);
    }

    [Fact]
    public void Doors_NeedTheirInput()
    {
        SceneTransitionController door = null;
        Teleport portal = null;
        BuildWorld(walk: true, more: () =>
        {
            // Built with the ladder helper and then turned into a PORTAL needing UP and starting
            // idle; it goes from DoorIn at (2, 0) to DoorOut at (15, 5).
            portal = Ladder(Teleport.LadderOption.NONE, Point("DoorIn", 2, 0, 2, 0), Point("DoorOut", 15, 5, 15, 5));
            portal.teleportType = Teleport.TeleportType.PORTAL;
            portal.requiredInputForPortal = PlayerMovement.LastInput.UP;
            portal.startTeleportStance = Teleport.StartTeleportStance.IDLE;
            // The zone is made at x 15 and then moved to (15, 5), onto the portal's exit.
            door = Zone("Door", 15).AddComponent<SceneTransitionController>();
            door.transform.position = V(15, 5);
            door.typeOfTransport = SceneTransitionController.TYPEOFTRANSPORT.DOOR;
            // Layer 7 is the sorting order the player is expected to take when he goes through
            // this door.
            door.desiredLayer = 7;
        });
        Host.RunFrames(3);
        Tap(KeyCode.W);
        Assert.Equal(V(2), playerGo.transform.position);  // the portal is locked

        // Once openable, S still does nothing; only W, the required input, starts the portal.
        portal.doorIsOpenable = true;
        Tap(KeyCode.S);
        Assert.Equal(V(2), playerGo.transform.position);  // wrong input
        Tap(KeyCode.W);
        // `started` going false marks the end of the portal trip.
        Assert.True(Host.RunUntil(() => !portal.started, 3f));
        Host.RunFrames(3);
        Assert.Equal(V(15, 5), playerGo.transform.position);

        Tap(KeyCode.S);
        // He stands in the door at (15, 5); S leaves his sorting order at 0.
        Assert.Equal(0, playerGo.GetComponent<SpriteRenderer>().sortingOrder);  // the door wants up
        Tap(KeyCode.W);
        Assert.Equal(7, playerGo.GetComponent<SpriteRenderer>().sortingOrder);
        // W gives him sorting order 7 and the GOINGTHROUGH state.
        Assert.Equal(Player.PlayerStates.GOINGTHROUGH, player.pstate);

        // Added outside any build, after the world is running; he and the gate are both placed at
        // (18, 5).
        var gate = Zone("Portal", 18).AddComponent<SceneTransitionController>();  // needs no input and fades once
        gate.typeOfTransport = SceneTransitionController.TYPEOFTRANSPORT.PORTAL;
        gate.transform.position = playerGo.transform.position = V(18, 5);
        Host.RunSeconds(1f);
        // One second in, the fader is fully out at alpha 1.
        Assert.Equal(1f, faderImage.color.a);
        // Calling FadeOUT directly brings the fader back to 0 within a second while he still
        // stands in the gate.
        gate.fade.FadeOUT();  // as his arrival does, while he still stands in it
        Host.RunSeconds(1f);
        Assert.Equal(0f, faderImage.color.a);
        Assert.Empty(Host.Errors);
    }

    /// <summary>
    /// Adds one CollideExecuter of type T with its required input and zero delay; when
    /// `inTransition` is true it fires only while the player is transitioning, which is how the
    /// exit pieces wait for the hole's transition.
    /// </summary>
    static T Executer<T>(GameObject zone, PlayerMovement.LastInput input, bool inTransition = false) where T : CollideExecuter
    {
        var ce = zone.AddComponent<T>();
        ce.requiredInput = input; ce.requiresTransitioningState = inTransition;
        ce.delayBeforeActivationInSeconds = 0;
        return ce;
    }

    [Fact]
    public void CollideExecuters_TakeThePlayerThroughAHole()
    {
        Relocator hole = null; GameObject holeGo = null, below = null;
        BuildWorld(walk: true, more: () =>
        {
            // 40 wide at 0, so it spans -20 to 20; no body here is tagged hostile, so it never
            // holds the hole back.
            Zone("RelocatePreventerOnEnemyProximity", 0, 40).AddComponent<RelocatePreventerOnEnemyProximity>();
            // Every executer on the hole needs DOWN: a relocator first aimed at "Outside", plus an
            // "open" animation, an auto-move at (2, 0, 0), a fade-in and a hide.
            holeGo = Zone("Hole", 2); holeGo.AddComponent<Animator>();
            hole = Executer<Relocator>(holeGo, PlayerMovement.LastInput.DOWN);
            hole.targetLocation = Make("Outside").transform;
            below = Make("Below"); below.transform.position = V(12, 5);
            // The sign shares the hole's spot at x 2 and needs ANY input, so it fires as soon as
            // he is there and re-aims the hole at Below (12, 5).
            var changer = Executer<RelocatorTargetChanger>(Zone("HoleSign", 2), PlayerMovement.LastInput.ANY);
            changer.ownerOfTargetToBeReplaced = hole; changer.newTarget = below.transform;
            Executer<AnimationChanger>(holeGo, PlayerMovement.LastInput.DOWN).thisAnimation = "open";
            Executer<AutoMovementTrigger>(holeGo, PlayerMovement.LastInput.DOWN).speed = V(2);
            Executer<FadeInTrigger>(holeGo, PlayerMovement.LastInput.DOWN);
            Executer<VisibilityTrigger>(holeGo, PlayerMovement.LastInput.DOWN).makeVisible = false;

            // Exit pieces at (15, 5), each requiring the transitioning state: back to
            // DONETRANSITIONING with the idle animation, auto-move stopped, fade out, and
            // visibility restored with the default setting.
            var exit = Zone("HoleExit", 15);
            exit.transform.position = V(15, 5);
            var stop = Executer<AnimationChanger>(exit, PlayerMovement.LastInput.DOWN, true);
            stop.targetState = Player.PlayerStates.DONETRANSITIONING; stop.targetAnimation = "gulgor_idle_";
            Executer<AutoMovementTrigger>(exit, PlayerMovement.LastInput.DOWN, true).speed = Vector3.zero;
            Executer<FadeOutTrigger>(exit, PlayerMovement.LastInput.DOWN, true);
            Executer<VisibilityTrigger>(exit, PlayerMovement.LastInput.DOWN, true);
        });
        Host.RunFrames(3);
        Assert.Same(below.transform, hole.targetLocation);  // the sign fired on entry, with no input
        // The changed target is also stored by name in the game data, which the reload at the end
        // depends on.
        Assert.Equal("Below", gameData.data.teleporterOutside);
        Assert.Equal(V(2), playerGo.transform.position);

        Tap(KeyCode.S);
        Assert.Equal(Player.PlayerStates.TRANSITIONING, player.pstate);
        // After the S tap he is transitioning with the climb animation, the hole plays "open", his
        // sprite alpha is 0, and the fader has started.
        Assert.True(Plays("climb"));
        Assert.True(holeGo.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("open"));
        Assert.Equal(0f, playerGo.GetComponent<SpriteRenderer>().color.a);
        // Relocated to Below at x 12, then carried right by the auto-move, so he is just past 12
        // three frames later.
        Assert.InRange(playerGo.transform.position.x, 12.05f, 13f);  // carried on from Below
        Assert.True(faderImage.color.a > 0);

        Assert.True(Host.RunUntil(() => player.pstate == Player.PlayerStates.IDLE, 2f));
        // The exit box spans 14.5 to 15.5; with a unit-wide box of his own, a centre near 14 is
        // where his edge first reaches it, and the zero speed stops him there.
        Assert.InRange(playerGo.transform.position.x, 14f, 14.1f);  // stopped where the exit starts
        Assert.Equal(1f, playerGo.GetComponent<SpriteRenderer>().color.a);
        Host.RunSeconds(1f);
        Assert.Equal(0f, faderImage.color.a);

        // Hole2 has no target set; the loader fills it from the stored name, "Below".
        Relocator reloaded = null;  // the next scene load restores the changed target by name
        Host.Build(() => { reloaded = Zone("Hole2", 30).AddComponent<Relocator>(); reloaded.gameObject.AddComponent<RelocatorTargetLoader>(); });
        Host.RunFrames(1);
        Assert.Same(below.transform, reloaded.targetLocation);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TeleportController_HandsTelepadsToTheirPair()
    {
        TeleportController pads = null, next = null;
        InstantTransportBehavior padIn = null, padOut = null;
        BuildWorld(more: () =>
        {
            // A telepad zone at x, parented under `parent`, with a Target child at `to`; it fires
            // for the IDLE state, as both allowed states are IDLE.
            InstantTransportBehavior Pad(string name, float x, float to, GameObject parent)
            {
                var go = Zone(name, x); go.transform.parent = parent.transform;
                Make("Target", go).transform.position = V(to);
                var pad = go.AddComponent<InstantTransportBehavior>();
                pad.requiredState = pad.orState = Player.PlayerStates.IDLE; pad.shouldbeactivated = 1;
                return pad;
            }
            var a = Make("TelepadsA");
            // PadIn at 5 sends him to 17 and PadOut at 15 sends him to 3; PadOut starts hidden.
            padIn = Pad("PadIn", 5, 17, a); padOut = Pad("PadOut", 15, 3, a);
            padOut.gameObject.SetActive(false);  // the exit shows once the entry is used
            // Controller A is bounded by section 1's stage limit and starts active; B starts
            // inactive and is bounded by section 0's. Each lists the other as its pair.
            pads = a.AddComponent<TeleportController>();
            pads.stageLimit = levels.levels[1].transform.GetChild(0).gameObject;
            pads.thisActive = true;
            var b = Make("TelepadsB"); b.SetActive(false);
            next = b.AddComponent<TeleportController>();
            next.stageLimit = levels.levels[0].transform.GetChild(0).gameObject;
            pads.pairedController = new[] { next }; next.pairedController = new[] { pads };
            // PadB at 25 gives the inactive controller a pad of its own.
            Pad("PadB", 25, 25, b);
        });
        Host.RunFrames(2);
        // Two idle frames first, then he is placed on PadIn.
        playerGo.transform.position = V(5);
        Host.RunFrames(2);
        // PadIn moved him to 17, re-bounded the camera to section 1, showed PadOut and left
        // controller A active.
        Assert.Equal(17f, playerGo.transform.position.x);
        Assert.Same(levels.levels[1].transform.GetChild(0).GetChild(0), follow.leftEnd);
        Assert.True(padOut.gameObject.activeSelf);
        Assert.True(pads.gameObject.activeSelf);

        // PadOut sends him back to 3 and hands control to B: A is switched off while B is on with
        // thisActive set.
        playerGo.transform.position = V(15);
        Host.RunFrames(2);
        Assert.Equal(3f, playerGo.transform.position.x);
        Assert.False(pads.gameObject.activeSelf);  // handed over
        Assert.True(next.gameObject.activeSelf && next.thisActive);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TileGenerator_KeepsItsRulesAcrossTheTurnAtZero()
    {
        ConditionalTile edge = null, cap = null; TileGenerator tiles = null;
        BuildWorld(more: () =>
        {
            // Each test tile is turned by `turn` degrees about z, gets a new sprite, and has empty
            // top and right requirements and no alternate sprites.
            ConditionalTile Tile(string name, float turn)
            {
                var go = Make(name); go.transform.rotation = Quaternion.Euler(0, 0, turn);
                go.AddComponent<SpriteRenderer>().sprite = new Sprite();
                var t = go.AddComponent<ConditionalTile>();
                t.requiredTop = t.requiredRight = new ConditionalTile[0]; t.alternateSprites = new Sprite[0];
                return t;
            }
            // Euler angles come back in 0 to 360, so -0.3° reads as 359.7 while +0.3° reads as
            // 0.3; the two tiles are 0.6° apart, but their raw angles differ by 359.4.
            edge = Tile("EdgeTurnedBack", -0.3f);
            var edgeAhead = Tile("EdgeTurnedOn", 0.3f);
            edgeAhead.GetComponent<SpriteRenderer>().sprite = edge.Sprite;  // the same edge, 0.6° apart
            cap = Tile("Cap", 0);
            // The cap needs the forward-turned edge on its left, and the back-turned edge needs
            // the cap on its left; the row can only grow if the two edge turns are taken as the
            // same tile.
            cap.requiredLeft = new[] { edgeAhead }; edge.requiredLeft = new[] { cap };
            tiles = Make("Backdrop").AddComponent<TileGenerator>();
            tiles.gulgorTransform = playerGo.transform;
            tiles.conditionalTiles = new[] { edge, cap }; tiles.emptyConditionalTile = edge;
            // Both chances are 0, so no random start or alternate sprite changes the row; the row
            // is 2 tiles long, 1 high, with a spacing of 1.
            tiles.chanceToStartRuleBasedTiles = 0; tiles.chanceToUseAlternateSprite = 0;
            tiles.lengthByTileCount = 2; tiles.heightByTileCount = 1; tiles.posIntervals = 1;
        });
        Host.RunFrames(2);
        Assert.Empty(Host.Errors);
        Sprite At(int i) { return tiles.transform.GetChild(i).GetComponent<SpriteRenderer>().sprite; }
        // The starting row is edge then cap.
        Assert.Equal(new[] { edge.Sprite, cap.Sprite }, new[] { At(0), At(1) });

        // Moving him to 3 shifts the two columns by one tile.
        playerGo.transform.position = V(3);  // one tile on: the columns shift and a new edge follows the cap
        Host.RunFrames(1);
        Assert.Equal(new[] { cap.Sprite, edge.Sprite }, new[] { At(0), At(1) });
        // Child 1's angle of 359.7 is the -0.3° edge, the one listed in conditionalTiles, checked
        // to two decimal places.
        Assert.Equal(359.7f, tiles.transform.GetChild(1).rotation.eulerAngles.z, 2);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void J35_TravelToTheNextMap()
    {
        SludgeWormNextLevel cutscene = null;
        Animator pipeAnim = null;
        NextMapController nextMap = null;
        // Collects loaded scene names in order: the loading scene first, then the target map.
        var loaded = new List<string>();
        Scenes.Register();
        Host.SceneLoaded += scene => loaded.Add(scene.name);
        // Fourteen sections with him at 132, inside level 13 (130 to 140), matching the saved
        // level 13.
        BuildWorld(sections: 14, playerX: 132, savedLevel: 13, more: () =>
        {
            var pipe = Make("PipeMap1ToMap2");
            pipeAnim = pipe.AddComponent<Animator>();
            pipe.AddComponent<PipeChecker>();
            var pipeMouth = Zone("PipeMouth", 135);
            // The pipe mouth starts inactive and appears only as one of the cutscene's other items
            // to activate.
            pipeMouth.SetActive(false);
            nextMap = pipeMouth.AddComponent<NextMapController>();
            // Needs DOWN, waits 0.5 s and targets build index 6.
            nextMap.style = NextMapController.TeleporterStyle.WITH_INPUTS;
            nextMap.requiredInput = PlayerMovement.LastInput.DOWN;
            nextMap.waitTime = 0.5f;
            nextMap.nextLevelBuildIndex = 6;
            // The worm cutscene hides the HUD canvas and shows nothing; its earthquake source has
            // a 5 s clip.
            var worm = Make("WormDeathCutscene");
            var context = worm.AddComponent<ContextChanger>();
            context.widgetsToHide = context.widgetsToShow = new CanvasRenderer[0];
            context.canvasesToShow = new Canvas[0];
            context.canvasesToHide = new[] { Make("HUD").AddComponent<Canvas>() };
            cutscene = worm.AddComponent<SludgeWormNextLevel>();
            cutscene.levelTeleporterArea = pipe.transform;
            cutscene.cutsceneTimer = 1f; cutscene.waitTimer = 0.5f; cutscene.showTimer = 0.5f;
            cutscene.earthquackSound = Make("Earthquake").AddComponent<AudioSource>();
            cutscene.earthquackSound.clip = new AudioClip("earthquake", 5f);
            cutscene.otherItemsToActivate = new[] { pipeMouth };
        });
        Host.RunFrames(2);
        // Level 9 starts off.
        Assert.False(levels.levels[9].activeSelf);

        cutscene.startCutscene = true;  // the worm's death
        Host.RunFrames(10);
        // During the cutscene time is stopped and the HUD is hidden; GameObject.Find returns only
        // active objects, so a hidden HUD is not found.
        Assert.Equal(0f, Time.timeScale);
        Assert.False(GameObject.Find("HUD"));
        // While the cutscene runs, section 9 is on, the pipe's "down" flag is set and the quake
        // sound plays.
        Assert.True(levels.levels[9].activeSelf);  // kept on while the player stands in level 13
        Assert.True(pipeAnim.GetBool("down"));
        Assert.True(cutscene.earthquackSound.isPlaying);
        // The animator's transition once "down" is set; its clip runs on unscaled time to its end.
        pipeAnim.Play("anim_pipe_map1tomap2_end", 0, 0.95f);
        // Time scale returning to 1 marks the end of the cutscene; level 9 goes off again, the
        // mouth appears, the map 2 flag is set and the HUD is found again.
        Assert.True(Host.RunUntil(() => Time.timeScale == 1f, 3f));
        Host.RunFrames(2);
        Assert.False(levels.levels[9].activeSelf);
        Assert.True(Host.RunUntil(() => nextMap.gameObject.activeSelf, 1f));
        Assert.True(gameData.data.map2TeleporterUnlocked);
        Assert.True(GameObject.Find("HUD"));

        playerGo.transform.position = V(135);
        // Walk is off, so he is placed in the mouth at 135 and marked grounded by hand.
        movement.isGrounded = true;
        Host.RunFrames(5);
        Assert.Equal(Player.PlayerStates.IDLE, player.pstate);  // the pipe wants the down input
        movement.currentInput = PlayerMovement.LastInput.DOWN;
        // DOWN starts the trip; the first scene loaded must be the loading scene.
        Assert.True(Host.RunUntil(() => loaded.Count > 0, 2f));
        Assert.Equal(Scenes.Loading, loaded[0]);
        string autosave = Path.Combine(DataPath, "SavedGames", "autosave_data.json");
        // By then the save path key points at the autosave, and that file holds the unlock flag.
        Assert.Equal(autosave, PlayerPrefs.GetString("dataPath"));
        var save = JsonUtility.FromJson<Data>(Encryption.Decrypt(File.ReadAllBytes(autosave)));
        Assert.True(save.map2TeleporterUnlocked);
        // The second load, within 10 s, must be "scene_level2".
        Assert.True(Host.RunUntil(() => loaded.Count > 1, 10f));
        Assert.Equal("scene_level2", loaded[1]);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void J35_ReopenedPipeIsDownAndPointsTheWay()
    {
        GameObject pointer = null; Animator pipeAnim = null;
        // The same level 13 setup, but he starts at 130, outside the mouth at 135.
        BuildWorld(sections: 14, playerX: 130, savedLevel: 13, more: () =>
        {
            // The save written once the worm's cutscene unlocked map 2.
            string path = PlayerPrefs.GetString("dataPath");
            // Runs inside the build after WriteSave, so the key still names slot_data.json; the
            // flag is set before the pipe's scripts are added.
            var data = JsonUtility.FromJson<Data>(Encryption.Decrypt(File.ReadAllBytes(path)));
            data.map2TeleporterUnlocked = true;
            File.WriteAllBytes(path, Encryption.Encrypt(JsonUtility.ToJson(data)));
            var pipe = Make("PipeMap1ToMap2");
            pipeAnim = pipe.AddComponent<Animator>();
            pipe.AddComponent<PipeChecker>();
            pointer = Make("DownArrow");
            pointer.SetActive(false);
            Zone("PipeMouth", 135).AddComponent<PipeTrigger>().pointer = pointer;
        });
        Host.RunFrames(2);
        // With the flag saved, the pipe starts already down, in its end state.
        Assert.True(pipeAnim.GetBool("down"));
        Assert.True(pipeAnim.GetCurrentAnimatorStateInfo(0).IsName("anim_pipe_map1tomap2_end"));
        // The pointer shows only while he stands at the mouth at 135 and hides again when he goes
        // back to 130.
        Assert.False(pointer.activeSelf);
        playerGo.transform.position = V(135);
        Host.RunFrames(2);
        Assert.True(pointer.activeSelf);
        playerGo.transform.position = V(130);
        Host.RunFrames(2);
        Assert.False(pointer.activeSelf);
        Assert.Empty(Host.Errors);
    }

    /// <summary>
    /// Builds a laboratory pad at x: an Animator on the pad, a 4-wide detector child that drives
    /// that animator, an inactive Light child, and an instant telepad Teleport child from a
    /// checkpoint at x to one at endX that turns on section nextLevel. LaboratoryPad is added last,
    /// once all these children exist, and the method returns it.
    /// </summary>
    LaboratoryPad Pad(string name, float x, float endX, int nextLevel)
    {
        var pad = Make(name);
        pad.transform.position = V(x);
        var anim = pad.AddComponent<Animator>();
        var detector = Zone("Detector", x, 4);
        detector.transform.SetParent(pad.transform);
        detector.AddComponent<LaboratoryDetector>().animatorOfTeleporter = anim;
        Make("Light", pad).SetActive(false);
        var tp = Make("Teleport", pad).AddComponent<Teleport>();
        tp.teleportType = Teleport.TeleportType.INSTANT;
        tp.startTeleportStance = Teleport.StartTeleportStance.IDLE;
        tp.endTeleportStance = Teleport.EndTeleportStance.IDLE;
        tp.teleportIsTelepad = true;
        tp.fadeTimer = 0.3f;
        tp.nextLevelToBeActivated = nextLevel;
        tp.startPoint = Point(name + "In", x, 0, x, 0);
        // Both checkpoints of each point sit at one spot, so arrival is exactly endX.
        tp.endPoint = new[] { Point(name + "Out", endX, 0, endX, 0) };
        var manager = Make(name + "Teleporters").AddComponent<TeleportManager>();
        manager.targetLevel = levels.levels[nextLevel];
        tp.nextLevelTeleportManager = manager;
        return pad.AddComponent<LaboratoryPad>();
    }

    [Fact]
    public void J36_LaboratoryPads()
    {
        LaboratoryPad outside = null, central = null;
        LaboratoryPadManager manager = null;
        BuildWorld(more: () =>
        {
            // Section 1 is the laboratory, and the manager is found by its tag.
            levels.laboratoryLevel = 1;
            var m = Make("LabPadManager"); m.tag = "LaboratoryPadManager";
            manager = m.AddComponent<LaboratoryPadManager>();
            // The outside pad at 5 leads to 16.5 in section 1, and the central pad at 15 leads to
            // 6.5 in section 0; each is the other's partner.
            outside = Pad("OutsidePad", 5, 16.5f, 1);
            central = Pad("CentralPad", 15, 6.5f, 0);
            outside.partneredLabPad = central; central.partneredLabPad = outside;
            manager.outsideLabPad = new[] { outside };
            manager.centralLabPad = new[] { central };
        });
        // Read before any frame runs, to check that the laboratory visit count rises by one.
        int visits = gameData.data.player_numberEnterLaboratory;
        Host.RunFrames(3);
        // Before he steps on, the outside pad's teleport is off and the central pad is hidden.
        Assert.False(outside.teleport.enabled);
        Assert.False(central.gameObject.activeSelf);

        playerGo.transform.position = V(5);
        Host.RunFrames(2);
        Assert.True(central.gameObject.activeSelf);
        // Standing on the pad shows the central pad but does not yet enable the teleport.
        Assert.False(outside.teleport.enabled);  // not before the pad is up
        outside.teleportPadAnim.Play("up_teleport", 0, 1f);  // the animator's transitions on goUp
        central.teleportPadAnim.Play("up_teleport_pt2");
        Host.RunFrames(2);
        // Once both pad animations are in their up states, both teleports are enabled.
        Assert.True(outside.teleport.enabled);
        Assert.True(central.teleport.enabled);

        Assert.True(Host.RunUntil(() => player.pstate == Player.PlayerStates.DONETRANSITIONING, 3f));
        // Arrival is at the outside pad's end point, 16.5, and the manager's beginNow is set.
        Assert.Equal(16.5f, playerGo.transform.position.x);
        Assert.True(manager.beginNow);
        Assert.Equal(visits + 1, gameData.data.player_numberEnterLaboratory);
        Assert.False(File.Exists(Path.Combine(DataPath, "SavedGames", "autosave_data.json")));  // telepads do not save
        Assert.Empty(Host.Errors);
    }

    /// <summary>
    /// Set by BuildBookshelf and read by Drop and the bookshelf tests.
    /// </summary>
    BookshelfPuzzleActivator shelf;
    DraggableWidgetBehavior[] books;
    BookshelfSpotBehavior[] spots;
    Text bookText, resultText;

    /// <summary>Spots at x = 100, 200, 300 expecting books A, B, C, and a fourth at 400 meant to stay empty.</summary>
    void BuildBookshelf()
    {
        BuildWorld(more: () =>
        {
            var puzzle = Make("BookshelfPuzzle");
            puzzle.AddComponent<RectTransform>();
            var canvas = puzzle.AddComponent<Canvas>();
            books = new DraggableWidgetBehavior[3];
            for (int i = 0; i < 3; i++)
            {
                // Book names and texts take the letter A, B or C from the string by index.
                var book = Make("Book" + "ABC"[i], puzzle);
                book.AddComponent<RectTransform>().sizeDelta = new Vector2(80, 80);
                book.transform.position = V(100 + 100 * i, -300);
                books[i] = book.AddComponent<DraggableWidgetBehavior>();
                books[i].title = "Title" + "ABC"[i]; books[i].author = "Author" + "ABC"[i];
                books[i].mainCanvas = canvas;
            }
            spots = new BookshelfSpotBehavior[4];
            for (int i = 0; i < 4; i++)
            {
                var spot = Make("Spot" + i, puzzle);
                spot.AddComponent<RectTransform>().sizeDelta = new Vector2(80, 80);
                spot.transform.position = V(100 + 100 * i);
                spots[i] = spot.AddComponent<BookshelfSpotBehavior>();
                // Spot 3 expects no book.
                spots[i].expectedBook = i < 3 ? books[i] : null;
            }
            // The puzzle stays hidden until he enters the shelf zone.
            puzzle.SetActive(false);
            bookText = Make("BookDescriptionTextBox").AddComponent<Text>();
            resultText = Make("NothingSomethingHappened").AddComponent<Text>();
            // "pause" and "btnInventory" exist only so tests can watch "pause" being hidden while
            // the puzzle is open.
            Make("pause"); Make("btnInventory");
            var zone = Zone("Bookshelf", 5);
            zone.transform.position = V(5, -6);
            // The zone at (5, -6) is 14 tall, spanning y -13 to 1, so it covers him at y 0.
            zone.GetComponent<BoxCollider2D>().size = new Vector2(1, 14);
            shelf = zone.AddComponent<BookshelfPuzzleActivator>();
            shelf.bookshelfPuzzle = puzzle;
            shelf.doorToUnlock = Make("SecretDoor");
        });
    }

    /// <summary>
    /// Replays one drag in the pointer-down, begin, drag, end order, with the mouse at (100 + 100 *
    /// spot, 5); for spot 2 that is (300, 5), 5 above the spot's centre and inside its 80-high box.
    /// </summary>
    void Drop(int book, int spot)
    {
        var e = new UnityEngine.EventSystems.PointerEventData();
        books[book].OnPointerDown(e);
        books[book].OnBeginDrag(e);
        Input.mousePosition = V(100 + 100 * spot, 5);
        books[book].OnDrag(e);
        books[book].OnEndDrag(e);
    }

    [Fact]
    public void J37_BookshelfPuzzle()
    {
        BuildBookshelf();
        Host.RunFrames(2);
        // The secret door starts hidden.
        Assert.False(shelf.doorToUnlock.activeSelf);
        playerGo.transform.position = V(5);
        Host.RunFrames(2);
        Assert.True(shelf.bookshelfPuzzle.activeSelf);
        // Stepping into the zone at 5 opens the puzzle and hides "pause".
        Assert.False(GameObject.Find("pause"));

        // Dropping A on spot 3, which expects no book, shows A's title and author in the
        // description box.
        Drop(0, 3);
        Assert.Equal("TitleA\nby AuthorA", bookText.text);
        Drop(0, 0);  // from the spot meant to stay empty onto its own spot
        // With only A and B placed, the result text says nothing happened.
        Drop(1, 1);
        Assert.Equal("Nothing happened!", resultText.text);
        Drop(2, 2);
        // The third correct drop unlocks the door, sets the saved flag and leaves spot 3 empty.
        Assert.Equal("A door has been unlocked!", resultText.text);
        Assert.True(gameData.data.BookshelfPuzzleUnlocked);
        Assert.Null(spots[3].insertedBook);

        Host.RunFrames(30);
        Assert.False(shelf.doorToUnlock.activeSelf);  // the shelf is still rising
        // The door appears within 3 s, once the shelf has risen from -6 to about -4.
        Assert.True(Host.RunUntil(() => shelf.doorToUnlock.activeSelf, 3f));
        Assert.Equal(-4f, shelf.transform.position.y, 1);
        // Leaving the zone closes the puzzle and brings "pause" back.
        playerGo.transform.position = V(2);
        Host.RunFrames(2);
        Assert.False(shelf.bookshelfPuzzle.activeSelf);
        Assert.True(GameObject.Find("pause"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void Bookshelf_WrongOrderKeepsTheDoorShut_ASwapMendsIt()
    {
        BuildBookshelf();
        playerGo.transform.position = V(5);
        Host.RunFrames(2);
        // B on spot 0, A on spot 1, C on spot 2: every spot is filled, but not in order.
        Drop(1, 0); Drop(0, 1); Drop(2, 2);
        Assert.Equal("Nothing happened!", resultText.text);  // alternates with "Still seems to be out of order!"
        Assert.False(gameData.data.BookshelfPuzzleUnlocked);

        Drop(0, 0);  // A takes B's spot, B goes to A's old one
        Assert.Same(books[1], spots[1].insertedBook);
        // Spot 1 is at (200, 0), so B is expected exactly there after the swap.
        Assert.Equal(V(200), books[1].transform.position);
        Assert.True(gameData.data.BookshelfPuzzleUnlocked);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void Bookshelf_WorksWhenItsMapLoadsAgainAndItsPanelReopens()
    {
        BuildBookshelf();
        playerGo.transform.position = V(5);
        Host.RunFrames(2);
        // One book is placed before the reload, with the panel open.
        Drop(1, 0);

        // The map loads again in the same run (Continue, Restart): the open panel's spots go with the old scene.
        Host.AddScene("scene_level1", BuildBookshelf);
        UnityEngine.SceneManagement.SceneManager.LoadScene(0);
        Host.Frame();
        // Entering, leaving and entering again closes and reopens the panel in the reloaded scene.
        foreach (float x in new[] { 5f, 2f, 5f })
        {
            playerGo.transform.position = V(x);
            Host.RunFrames(2);
        }
        Assert.True(shelf.bookshelfPuzzle.activeSelf);
        // All three correct drops in the new scene must still unlock the door, with no errors.
        Drop(0, 0); Drop(1, 1); Drop(2, 2);
        Assert.Equal("A door has been unlocked!", resultText.text);
        Assert.Empty(Host.Errors);
    }

    /// <summary>
    /// Order matters: index 0 is the splash alone, and index 1 is the splash with him on board.
    /// </summary>
    AudioClip splashSound = new AudioClip("splash", 0.5f), splashWithPlayer = new AudioClip("splashGulgor", 0.5f);

    /// <summary>A box: body, floater, splash pool, sorting range.</summary>
    GameObject Box(string name, float x, float y, GameObject parent = null)
    {
        // The box is kinematic, drawn at sorting order 5, and has its own AudioSource; the tests
        // read its oneShots.
        var box = Make(name, parent); box.tag = "InteractiveBox";
        box.AddComponent<Rigidbody2D>().isKinematic = true;
        box.AddComponent<BoxCollider2D>();
        box.AddComponent<SpriteRenderer>().sortingOrder = 5;
        box.AddComponent<AudioSource>();
        box.AddComponent<LocationRestoreableInteractiveBoxBehavior>();
        var floater = Make("Floater", box);
        // The floater trigger sits 0.4 above the box's centre, and its splash effect lasts 0.5 s.
        floater.transform.localPosition = V(0, 0.4f);
        floater.AddComponent<BoxCollider2D>().isTrigger = true;
        floater.AddComponent<BoxController>().effectTimer = 0.5f;
        floater.AddComponent<ObjectBoxAudio>().boxSound = new[] { splashSound, splashWithPlayer };
        // The splash template is made at the root, not under the box, and serves as the pool's
        // original, with at least one clone.
        var splash = Make("Splash");
        splash.AddComponent<SpriteRenderer>();
        var pool = Make("SplashPool", box).AddComponent<ClonePooler>();
        pool.original = splash.AddComponent<PooledClone>();
        pool.minimumCloneCount = 1;
        var range = Make("SortRange", box);
        range.AddComponent<BoxCollider2D>().isTrigger = true;
        // A 2.5 by 1 trigger sets the box's sorting against nearby boxes.
        range.GetComponent<BoxCollider2D>().size = new Vector2(2.5f, 1);
        range.AddComponent<BoxSortingLayerController>();
        // Placed last, after all children exist, so the children move with it.
        box.transform.position = V(x, y);
        return box;
    }

    [Fact]
    public void J38_BoxesOnWater()
    {
        GameObject left = null, right = null;
        BuildWorld(more: () =>
        {
            // The river is 20 wide at (24, -1), spanning 14 to 34; the splash level is at y -0.5.
            // The right box starts already in the water.
            var river = Zone("River", 24, 20); river.tag = "Water";
            river.transform.position = V(24, -1);
            Make("SplashLevel", river).transform.position = V(24, -0.5f);
            left = Box("BoxLeft", 5, 0);
            right = Box("BoxRight", 21, -1);
        });
        var control = left.GetComponentInChildren<BoxController>();
        var audio = left.GetComponent<AudioSource>();
        Host.RunFrames(2);
        // No sound while the left box rests on land.
        Assert.Empty(audio.oneShots);
        left.transform.position = V(20, -1);  // pushed into the river
        Host.RunFrames(2);
        Assert.True(control.onWater);
        // Entering the water gives one splash sound and one clone at the box's x and the splash
        // level's y, (20, -0.5); the clone goes inactive within 1 s.
        Assert.Equal(new[] { splashSound }, audio.oneShots);
        var pool = left.GetComponentInChildren<ClonePooler>();
        var splash = Object.FindObjectsOfType<PooledClone>().Single(c => c.clonePooler == pool);
        Assert.Equal(V(20, -0.5f), splash.transform.position);
        Assert.True(Host.RunUntil(() => !splash.gameObject.activeSelf, 1f));
        // The two boxes end up in a sorting order where the left one is drawn below the right one.
        Assert.True(left.GetComponent<SpriteRenderer>().sortingOrder < right.GetComponent<SpriteRenderer>().sortingOrder);

        playerGo.transform.position = V(20);  // steps onto it
        Host.RunFrames(2);
        // Stepping onto the floating box sets resizePlayer and plays the second clip.
        Assert.True(movement.resizePlayer);
        Assert.Equal(new[] { splashSound, splashWithPlayer }, audio.oneShots);
        left.transform.position = V(22, -1);  // the box carries him
        // He moves with the box on the same frame, with no frame run, because he is its child; the
        // next line unparents him.
        Assert.Equal(22f, playerGo.transform.position.x, 3);
        playerGo.transform.SetParent(null);
        playerGo.transform.position = V(30, 3);
        Host.RunFrames(2);
        // Far from the box, resizePlayer is cleared.
        Assert.False(movement.resizePlayer);

        foreach (var x in new[] { 22f, 30f, 22f })  // on, off and on again while the splash runs
        {
            playerGo.transform.position = V(x);
            Host.RunFrames(2);
        }
        Host.RunSeconds(1f);
        // After a second no clone of this box's pool remains in the scene, even with repeated
        // boarding while a splash runs.
        Assert.DoesNotContain(Object.FindObjectsOfType<PooledClone>(), c => c.clonePooler == pool);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void Box_KeepsWhereItFloatedWhenItsSectionComesBack()
    {
        GameObject floating = null, onLand = null;
        BuildWorld(more: () =>
        {
            // A river 4 wide at 7, spanning 5 to 9, with its splash level at y 0.5; both boxes are
            // children of section 0.
            var river = Zone("River", 7, 4); river.tag = "Water";
            Make("SplashLevel", river).transform.position = V(7, 0.5f);
            floating = Box("BoxFloating", 3, 3, levels.levels[0]);
            onLand = Box("BoxOnLand", 1, 3, levels.levels[0]);
        });
        Host.RunFrames(2);
        // Moving the boxes changes where they are before the section is turned off.
        floating.transform.position = V(7);  // pushed into the river
        onLand.transform.position = V(2, 3);
        Host.RunFrames(2);
        playerGo.transform.position = V(15);
        Host.RunFrames(2);
        // At 15 he is in section 1, so section 0 is off.
        Assert.False(levels.levels[0].activeSelf);
        playerGo.transform.position = V(2);
        Host.RunFrames(2);
        // When section 0 comes back, the box in the water keeps its spot at (7, 0), while the box
        // on land is back at its start, (1, 3).
        Assert.Equal(V(7), floating.transform.position);
        Assert.Equal(V(1, 3), onLand.transform.position);
        Assert.Empty(Host.Errors);
    }

    KartGulgorController kartRoad;
    KartGulgor kart;

    /// <summary>A road to the left: lubricant at x = 12, kart start at 10, kart end at 0, on solid ground.</summary>
    void BuildKartRoad()
    {
        // He starts at 14, right of the lubricant; the start trigger at 10 and end trigger at 0
        // are children of the road.
        BuildWorld(playerX: 14, more: () =>
        {
            kart = playerGo.AddComponent<KartGulgor>();
            var road = Make("KartControl"); road.tag = "KartControl";
            var start = Zone("KartStart", 10); start.transform.SetParent(road.transform);
            start.AddComponent<KartTrigger>();
            var end = Zone("KartEnd", 0); end.transform.SetParent(road.transform);
            end.AddComponent<KartTrigger>();
            kartRoad = road.AddComponent<KartGulgorController>();
            kartRoad.invisibleWalls = Make("InvisibleWalls");
            Zone("Lubricant", 12).AddComponent<LubricantBehavior>().kartGulgorController = kartRoad;
            var ground = Make("Ground");
            ground.transform.position = V(0, -1);
            // Solid ground 60 wide at y -1, so the kart has something to land on.
            ground.AddComponent<BoxCollider2D>().size = new Vector2(60, 1);
        });
        // Dynamic after the build, so jumps rise and fall, with grounding and jump power set by
        // hand.
        playerGo.GetComponent<Rigidbody2D>().isKinematic = false;
        movement.isGrounded = true;
        player.jumpPower = 5;
    }

    [Fact]
    public void J39_KartRide()
    {
        BuildKartRoad();
        // Reaching the start trigger without passing the lubricant at 12 gives no kart.
        playerGo.transform.position = V(10);  // no lubricant yet: no kart
        Host.RunFrames(5);
        Assert.False(kartRoad.transformToKart);

        playerGo.transform.position = V(12);
        Host.RunFrames(2);
        // The lubricant sets canAccess, and returning to the start then turns him into the kart.
        Assert.True(kartRoad.canAccess);
        playerGo.transform.position = V(10);
        Host.RunFrames(3);
        Assert.True(kartRoad.transformToKart);
        // While karting, the invisible walls are off, the state is KARTING and the animator's
        // "kart" flag is set.
        Assert.False(kartRoad.invisibleWalls.activeSelf);
        Assert.Equal(Player.PlayerStates.KARTING, player.pstate);
        Assert.True(playerGo.GetComponent<Animator>().GetBool("kart"));

        // UP sets the kart's jump; ten frames later he is above 0.5.
        movement.currentInput = PlayerMovement.LastInput.UP;
        Host.RunFrames(1);
        Assert.True(kart.jump);
        Host.RunFrames(10);
        Assert.True(playerGo.transform.position.y > 0.5f);  // in the air over the road

        // The ride ends within 3 s with kartState NONE, walls back on and "kart" cleared.
        Assert.True(Host.RunUntil(() => kart.kartState == KartGulgor.KartState.NONE, 3f));
        Assert.Equal(Player.PlayerStates.DONETRANSITIONING, player.pstate);
        Assert.False(playerGo.GetComponent<Animator>().GetBool("kart"));
        Assert.True(kartRoad.invisibleWalls.activeSelf);
        // He stops at the end trigger at 0 and is back on the ground.
        Assert.InRange(playerGo.transform.position.x, 0f, 1f);  // at the end trigger
        Assert.InRange(playerGo.transform.position.y, -0.01f, 0.01f);  // back on the ground
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void Kart_SpeedDoesNotFollowTheFrameRate()
    {
        BuildKartRoad();
        playerGo.transform.position = V(12);
        Host.RunFrames(2);
        playerGo.transform.position = V(9.6f);
        // Frames of 1/30 s instead of the usual step.
        Host.FrameStep = 1f / 30;
        Assert.True(Host.RunUntil(() => kart.kartState == KartGulgor.KartState.START, 1f));
        float x = playerGo.transform.position.x;
        Host.RunSeconds(0.8f);
        // 0.8 s at 7.5 units a second is 6 units to the left, checked to one decimal place.
        Assert.Equal(6f, x - playerGo.transform.position.x, 1);  // 7.5 units a second, as at 60 fps
    }

    [Fact]
    public void J40_SceneryAndGimmicks()
    {
        ObjectivePointerControl pointer = null; Tiled2Unity.TileAnimator tile = null;
        MeshRenderer faded = null; PlayerAudio pAudio = null; Animator accent = null; GameObject rat = null;
        ProximityActivatedRendering nearWater = null, farWater = null;
        // Clip order is walk, jump, land, fall; the coin walk clip is expected to replace index 0.
        var clips = new[] { new AudioClip("walk", 1), new AudioClip("jump", 1), new AudioClip("land", 1), new AudioClip("fall", 1) };
        var coinWalk = new AudioClip("coinWalk", 1);
        BuildWorld(more: () =>
        {
            // The door is drawn at sorting order 12; the arrow above it is expected to take that
            // order.
            var door = Make("LabDoor"); door.AddComponent<SpriteRenderer>().sortingOrder = 12;
            var arrow = Make("Arrow", door); arrow.transform.position = V(0, 3);
            arrow.AddComponent<SpriteRenderer>();
            pointer = arrow.AddComponent<ObjectivePointerControl>();
            pointer.height = 0.5f; pointer.pointSpeed = 1;
            tile = Make("AnimatedTile").AddComponent<Tiled2Unity.TileAnimator>();
            tile.gameObject.AddComponent<MeshRenderer>();
            // Shown from 0.5 s to 0.75 s of each 1 s cycle: hidden at first, shown after 0.5 s,
            // hidden again at 0.8 s.
            tile.StartTime = 0.5f; tile.Duration = 0.25f; tile.TotalAnimationTime = 1;
            var layer = Make("FogLayer");
            faded = layer.AddComponent<MeshRenderer>();
            faded.material = new Material(Shader.Find("Tiled2Unity/Default"));
            // An initial opacity of 0.4 must end up as the material colour's alpha.
            layer.AddComponent<Tiled2Unity.TiledInitialShaderProperties>().InitialOpacity = 0.4f;
            var river = Make("River"); river.AddComponent<WaterStateHandler>();
            // Water at 4 and 40 with distances of 5 to 20; he stands at 2, so the first is 2 away
            // and the second 38.
            foreach (var x in new[] { 4f, 40f })
            {
                var water = Make("Water" + x, river); water.transform.position = V(x);
                water.AddComponent<SpriteRenderer>(); water.AddComponent<Animator>();
                var p = water.AddComponent<ProximityActivatedRendering>();
                p.minDistance = 5; p.maxDistance = 20;
                if (x == 4f) nearWater = p; else farWater = p;
            }
            playerGo.AddComponent<AudioSource>();
            // A copy is given, so `clips` stays as the reference to compare against.
            pAudio = playerGo.AddComponent<PlayerAudio>(); pAudio.playerClips = (AudioClip[])clips.Clone();
            var coins = Zone("CoinPile", 8).AddComponent<CoinPlatform>();
            coins.coinWalk = coinWalk; coins.coinJump = coinWalk; coins.coinFall = coinWalk;
            // The rat is a plain kinematic body with no tag.
            rat = Make("Rat"); rat.transform.position = V(20);
            rat.AddComponent<Rigidbody2D>().isKinematic = true; rat.AddComponent<BoxCollider2D>();
            accent = Make("Butterflies").AddComponent<Animator>();
            accent.gameObject.AddComponent<SpriteRenderer>();
            // FAST is expected to set the animator's "choose" to 2.
            accent.gameObject.AddComponent<AnimatedAccentsBehavior>().speedBehavior = AnimatedAccentsBehavior.SpeedBehavior.FAST;
        });
        // The near water's animation is started at 0.3, which the river's float time must exceed.
        nearWater.GetComponent<Animator>().Play("Water", 0, 0.3f);
        Host.RunFrames(2);
        Assert.Equal(12, pointer.GetComponent<SpriteRenderer>().sortingOrder);  // drawn on its door's layer
        Assert.Equal(0.4f, faded.material.GetColor("_Color").a);
        Assert.Equal(2, accent.GetInteger("choose"));
        Assert.True(nearWater.GetComponent<SpriteRenderer>().enabled);
        Assert.False(farWater.GetComponent<SpriteRenderer>().enabled);  // out of the camera's reach
        Assert.True(nearWater.GetComponentInParent<WaterStateHandler>().currentFloatTime > 0.3f);
        Assert.False(tile.GetComponent<MeshRenderer>().enabled);
        Host.RunSeconds(0.5f);
        Assert.True(tile.GetComponent<MeshRenderer>().enabled);
        Host.RunSeconds(0.3f);
        Assert.False(tile.GetComponent<MeshRenderer>().enabled);
        // By the time the tile has hidden again, the arrow has reached its apex.
        Assert.True(pointer.reachApex);

        // A rat crossing the coin floor leaves Gulgor's sounds alone; Gulgor on it gets the coin sounds.
        foreach (float x in new[] { 8f, 20f })
        {
            rat.transform.position = V(x);
            Host.RunFrames(2);
        }
        // After the rat crosses the coin floor, his clips are unchanged.
        Assert.Equal(clips, pAudio.playerClips);
        playerGo.transform.position = V(8);
        Host.RunFrames(3);
        // On the coin pile at 8 he gets the coin walk clip; leaving it restores the original
        // clips.
        Assert.Same(coinWalk, pAudio.playerClips[0]);
        playerGo.transform.position = V(2);
        Host.RunFrames(2);
        Assert.Equal(clips, pAudio.playerClips);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void J40_SmallSceneryScripts()
    {
        Transform gear = null, boss = null, centre = null, cloud = null, backdrop = null;
        Animator crack = null, doorAnim = null, holeAnim = null;
        SpriteRenderer bush = null;
        GameObject attackUi = null, hud = null, dialog = null, revealed = null;
        GameObject[] hidden = null;
        ObjectRevealerAndHider revealer = null;
        BuildWorld(more: () =>
        {
            gear = Make("Gear").AddComponent<RevolvingBehavior>().transform;
            crack = Make("NewCrack").AddComponent<Animator>();
            crack.gameObject.AddComponent<MakingNewCrackBehavior>();
            bush = Make("Bush").AddComponent<SpriteRenderer>();
            // The bush at 20 is 18 from him at 2.
            bush.transform.position = V(20);
            bush.gameObject.AddComponent<TransformBasedSpriteDeactivator>().referenceTarget = playerGo.transform;
            cloud = Make("Cloud").transform; cloud.position = V(-5, 3);
            var keep = cloud.gameObject.AddComponent<MaintainMinimalDistanceWithObjectX>();
            // The cloud starts 7 behind him, may fall at most 12 behind, and comes back 8 ahead of
            // him.
            keep.target = playerGo.transform; keep.maximumDistance = 12; keep.relativeRelocatePointX = 8;
            backdrop = Make("Backdrop").transform; backdrop.position = V(0, 2);
            var snap = backdrop.gameObject.AddComponent<FollowObjectX>();
            // The backdrop follows him on a 10-unit grid.
            snap.target = playerGo.transform; snap.interval = 10;
            boss = Make("Boss").transform; boss.position = V(12);
            centre = Make("CameraCentre").transform; centre.position = V(0, 1);
            var rough = centre.gameObject.AddComponent<RoughCenterBetweenPrimaryAndSecondaryTargets>();
            // The centre starts at (0, 1), with the boss at 12, him at 2 and a threshold of 3.
            rough.primaryTarget = playerGo.transform; rough.secondaryTarget = boss; rough.thresholdDistanceFromPrimaryTarget = 3;
            revealer = Make("Revealer").AddComponent<ObjectRevealerAndHider>();
            hidden = revealer.toHide = new[] { Make("Rubble"), Make("Sign") };
            revealed = revealer.toReveal = Make("Passage"); revealed.SetActive(false);
            attackUi = Make("AttackButtons");
            Zone("NoWeapons", 5).AddComponent<WeaponsDisablingArea>().attackInterface = attackUi;
            var door = Zone("Door", 8);
            doorAnim = door.AddComponent<Animator>(); door.AddComponent<DoorAnimation>();
            var toDoor = door.AddComponent<SceneTransitionController>();
            toDoor.typeOfTransport = SceneTransitionController.TYPEOFTRANSPORT.DOOR;
            toDoor.doorAnim = door.GetComponent<DoorAnimation>(); toDoor.desiredLayer = 7;
            var hole = Zone("Hole", 11);
            holeAnim = hole.AddComponent<Animator>(); hole.AddComponent<HoleController>();
            var toHole = hole.AddComponent<SceneTransitionController>();
            toHole.ladderDirection = SceneTransitionController.LADDERDIRECTION.DOWN;
            // The door and hole each pair a SceneTransitionController with their own animation
            // script; the hole goes down.
            toHole.hole = hole.GetComponent<HoleController>();
            // An invisible wall that stops him with a line of dialog; its end gives play back.
            hud = Make("HUD"); hud.AddComponent<Canvas>();
            dialog = Make("WallDialog"); dialog.AddComponent<Canvas>();
            var wall = Make("InvisibleWall"); wall.transform.position = V(14.8f);
            wall.AddComponent<BoxCollider2D>();
            // Touching the wall hides the HUD and shows the dialog; the text's own changer below
            // swaps them back.
            Context(wall, hud, dialog);
            wall.AddComponent<InviWallController>().dialogCanvas = dialog.GetComponent<Canvas>();
            var text = Make("WallText", dialog);
            var import = text.AddComponent<TextImport>();
            import.textFile = new TextAsset("Gulgor: Not this way.");
            // Left and right text areas each get a Text child, and the speaker chooser gets one
            // portrait animator per side.
            Make("Text", import.leftArea = Make("LeftArea", text)).AddComponent<Text>();
            Make("Text", import.rightArea = Make("RightArea", text)).AddComponent<Text>();
            var speakers = text.AddComponent<SpeakerChooser>();
            speakers.leftAnim = Make("LeftPortrait", text).AddComponent<Animator>();
            speakers.rightAnim = Make("RightPortrait", text).AddComponent<Animator>();
            Context(text, dialog, hud);
            text.AddComponent<InvisibleWallPause>();
        });
        Host.RunFrames(2);
        Assert.True(crack.GetCurrentAnimatorStateInfo(0).IsName("crack_bloom"));
        Assert.False(bush.enabled);  // 18 away, past its 11
        // The dialog starts hidden.
        Assert.False(dialog.activeSelf);

        // The gear turns 50° a second clockwise; the camera centre eases from the player toward
        // the boss at a unit a second, up to 3.
        float turn = gear.rotation.eulerAngles.z;
        Host.RunSeconds(1f);
        Assert.Equal(turn - 50f, gear.rotation.eulerAngles.z, 1);
        Assert.Equal(3f, centre.position.x, 1);
        Assert.Equal(1f, centre.position.y);
        Host.RunSeconds(3.1f);
        Assert.Equal(5f, centre.position.x, 3);
        Assert.True(crack.GetCurrentAnimatorStateInfo(0).IsName("cracks"));
        // At 4 the boss is 2 from him, within the threshold of 3, so the centre goes to the
        // midpoint, (2 + 4) / 2 = 3.
        boss.position = V(4);  // nearer than the allowance: the midpoint
        Host.RunFrames(1);
        Assert.Equal(3f, centre.position.x, 3);

        // One call hides both objects and reveals the passage.
        revealer.HideAndReveal();
        Assert.True(revealed.activeSelf && !hidden[0].activeSelf && !hidden[1].activeSelf);

        playerGo.transform.position = V(5);
        Host.RunFrames(2);
        // At 5 the attack buttons are hidden; at 8 they are back.
        Assert.False(attackUi.activeSelf);
        playerGo.transform.position = V(8);
        Host.RunFrames(2);
        Assert.True(attackUi.activeSelf);
        // At the door, jump works as up: the door opens and he takes sorting order 7.
        movement.jumpButton = true;  // up at the door
        Host.RunFrames(2);
        movement.jumpButton = false;
        Assert.True(doorAnim.GetBool("open"));
        Assert.Equal(7, playerGo.GetComponent<SpriteRenderer>().sortingOrder);

        playerGo.transform.position = V(11);
        Host.RunFrames(2);
        // At the hole, down sets goDown and hides his sprite; a second later the fader's canvas
        // alpha is past 0.5.
        movement.downButton = true;  // down at the hole
        Host.RunFrames(2);
        movement.downButton = false;
        Assert.True(holeAnim.GetBool("goDown"));
        Assert.False(playerGo.GetComponent<SpriteRenderer>().enabled);
        Host.RunSeconds(1f);
        // Read through the canvas renderer's alpha, not the image colour.
        Assert.True(faderImage.canvasRenderer.GetAlpha() > 0.5f);

        // At 14 he touches the wall at 14.8: time stops, the dialog opens and the HUD hides.
        playerGo.transform.position = V(14);
        Host.RunFrames(2);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(player.dialogAreOn);
        Assert.True(dialog.activeSelf);
        Assert.False(hud.activeSelf);
        Host.RunFrames(2);
        // The click is held one frame; afterwards time, the HUD and dialogAreOn are restored.
        Input.SetKey(KeyCode.Mouse0, true);  // a click past the last line
        Host.RunFrames(1);
        Input.SetKey(KeyCode.Mouse0, false);
        Host.RunFrames(1);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(player.dialogAreOn);
        Assert.False(dialog.activeSelf);
        Assert.True(hud.activeSelf);

        // Left 13 behind when he reached the door (8), the cloud came back 8 ahead of him; the
        // bush is near enough to show; the backdrop keeps to the 10-unit grid.
        Assert.Equal(16f, cloud.position.x, 3);
        Assert.True(bush.enabled);
        // 14 on the 10-unit grid gives 10.
        Assert.Equal(10f, backdrop.position.x, 3);
        Assert.Empty(Host.Errors);
    }

    /// <summary>
    /// Adds one ContextChanger that hides `hide`'s Canvas and shows `show`'s, with no widgets to
    /// change; both objects must already have a Canvas.
    /// </summary>
    static void Context(GameObject go, GameObject hide, GameObject show)
    {
        var c = go.AddComponent<ContextChanger>();
        c.widgetsToHide = c.widgetsToShow = new CanvasRenderer[0];
        c.canvasesToHide = new[] { hide.GetComponent<Canvas>() };
        c.canvasesToShow = new[] { show.GetComponent<Canvas>() };
    }
}
