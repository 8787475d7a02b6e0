/*
 * Builds small Unity scenes in code for each boss fight (Rat King, swarm, sludge worm, spider
 * queen, snake and the three golems) and drives each one through its encounter, AI, damage, death
 * and save steps. The tests call the methods that animation clip events would call, then advance
 * time with Host.RunFrames, RunSeconds or RunUntil. Shared builders create an encrypted save slot
 * and GameData, the Gulgor player with his own loops disabled, an axe HitBox that Swing switches
 * on for three frames, the follow camera, level sections and context changers. The instance fields
 * are filled by those builders inside Host.Build and read afterwards by the test bodies. Further
 * tests cover a reload with beaten bosses, the team teleporter during an encounter, the worm intro
 * and attacks, and the clip index each sound event plays. Every test ends by asserting that
 * Host.Errors is empty.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The instance fields are set by the builders that run inside each test's Host.Build call. The
/// static builders return what they create instead of storing it.
/// </summary>
public class Step08_BossesA : GameTest
{
    /// <summary>An encrypted save slot and inventory, selected in PlayerPrefs as a loaded slot is.</summary>
    void WriteSave(Action<Data> edit = null)
    {
        // Both files go in a SavedGames folder under DataPath. CreateDirectory does nothing when
        // the folder already exists, so the helper can run more than once.
        string dir = Path.Combine(DataPath, "SavedGames");
        Directory.CreateDirectory(dir);
        var items = new ItemData { item_picked_up = new string[0], not_spawnable = new string[0] };
        // inventory_path ties the slot to the inventory file written just below, so loading this
        // slot leads to that file.
        var data = new Data { completedScenes = new string[0], inventory_path = Path.Combine(dir, "slot0_inv"),
            boss_rat_health = 100, boss_swarm_health = 100, boss_worm_health = 100, boss_spider_health = 100, boss_snake_health = 100 };
        edit?.Invoke(data);
        // The inventory is written first, at the path stored in the slot data, with the same
        // JSON-then-Encrypt format as the slot itself.
        File.WriteAllBytes(data.inventory_path, Encryption.Encrypt(JsonUtility.ToJson(items)));
        string slot = Path.Combine(dir, "slot0");
        File.WriteAllBytes(slot, Encryption.Encrypt(JsonUtility.ToJson(data)));
        // Storing the slot path under "dataPath" is what selects slot0 as the loaded slot for code
        // that reads PlayerPrefs.
        PlayerPrefs.SetString("dataPath", slot);
    }

    /// <summary>
    /// Set by MakeGameData. Tests read gameData.data to check the boss health values and completed
    /// scenes the bosses write.
    /// </summary>
    GameData gameData;
    /// <summary>
    /// Set by MakeGulgor or MakePlayer. His health and position are what most assertions observe.
    /// </summary>
    Player player;
    /// <summary>
    /// Set by MakeGulgor. It stays inactive except during Swing.
    /// </summary>
    HitBox axe;
    /// <summary>
    /// Set by tests that check the camera's targets, its panning flag or its shake height.
    /// </summary>
    FollowCamera cam;

    /// <summary>Signed in, a save loaded, Gulgor at x, and his axe dealing the given damage.</summary>
    void MakeGulgor(float x, float damage)
    {
        // The kill assertions read Social.progress afterwards, and the reload test expects it to
        // stay empty while signed in.
        Social.SetSignedIn(true);
        WriteSave();
        MakeGameData();
        player = MakePlayer(x);
        axe = MakeWeapon(player, damage);
    }

    void MakeGameData()
    {
        // The tag is set so tag-based lookups find the object. GameDataHandler and GameData share
        // it, and the test keeps only GameData.
        var go = Make("GameDataHandler");
        go.tag = "GameDataHandler";
        go.AddComponent<GameDataHandler>();
        gameData = go.AddComponent<GameData>();
    }

    /// <summary>Gulgor as the boss scripts look him up (his Player and PlayerMovement loops off).</summary>
    static Player MakePlayer(float x = 0)
    {
        var go = Make("Player_Gulgor");
        go.tag = "Player";
        go.transform.position = new Vector3(x, 0, 0);
        // Kinematic, so physics never moves Gulgor. Tests set his position directly, and only the
        // scripts under test move him otherwise.
        go.AddComponent<Rigidbody2D>().isKinematic = true;
        go.AddComponent<BoxCollider2D>();
        // Top is the only one of these named objects that carries a collider. DpadPanel/Stick and
        // RespawnHandler are created empty.
        Make("Top", go).AddComponent<BoxCollider2D>();
        Make("Stick", Make("DpadPanel"));
        Make("RespawnHandler");
        var p = go.AddComponent<Player>();
        // Player is disabled so its own loops do not act. Health is still set to 100, so each boss
        // hit shows as a drop from 100.
        p.enabled = false;
        p.health = 100;
        // PlayerMovement is off too, but tests still read and set its fields, such as isHit and
        // isGrounded.
        go.AddComponent<PlayerMovement>().enabled = false;
        go.AddComponent<PlayerData>();
        // Any test that builds the player also gets this tagged UserDataHandler object.
        var u = Make("UserDataHandler");
        u.tag = "UserDataHandler";
        u.AddComponent<UserDataHandler>();
        return p;
    }

    /// <summary>A melee hit box under the player dealing the given damage, off until swung.</summary>
    static HitBox MakeWeapon(Player player, float damage)
    {
        var go = Make("AxeHitBox", player.gameObject);
        // A trigger collider, so the box reports overlaps with hostile bodies instead of pushing
        // them.
        go.AddComponent<BoxCollider2D>().isTrigger = true;
        var h = go.AddComponent<HitBox>();
        h.hitBoxType = HitBox.HitBoxType.PLAYER;
        // damage is a delegate that returns the captured value. MakeGulgor(0, 40), for instance,
        // makes each hit take 40, so a 100-health boss goes 100 → 60 → 20 → below zero over three
        // swings.
        h.damage = () => damage;
        // The box starts inactive and only Swing turns it on, so nothing is hit during setup or
        // between swings.
        go.SetActive(false);
        return h;
    }

    /// <summary>The box turns on at a point for a few frames, as an attack clip does.</summary>
    static void Swing(Component weapon, Vector3 at)
    {
        // The box is moved onto the target before it is activated, so its trigger overlaps that
        // body from the first frame it is on.
        weapon.transform.position = at;
        weapon.gameObject.SetActive(true);
        // Three frames give physics time to report the overlap. Turning the box off afterwards
        // lets the next Swing enter again and count as a separate hit.
        Host.RunFrames(3);
        weapon.gameObject.SetActive(false);
    }

    /// <summary>A body Gulgor's hit boxes damage: tagged "hostile", with a collider.</summary>
    static GameObject Hostile(string name, GameObject parent, float x, float y = 0)
    {
        var go = Make(name, parent);
        go.tag = "hostile";
        go.transform.position = new Vector3(x, y, 0);
        // A solid collider. Callers that need a trigger, such as the capture hit box in J25,
        // switch it afterwards.
        go.AddComponent<BoxCollider2D>();
        return go;
    }

    /// <summary>
    /// The centring object is named after the handler, e.g. "RatKingEncounter" gets
    /// "RatKingEncounterCentre" as newTarget. The tests expect
    /// TransferTargetFromPlayerToCenteringObject to make that object the camera's secondaryTarget.
    /// </summary>
    static RatKingEncounterCutsceneScripts Encounter(string name)
    {
        var h = Make(name).AddComponent<RatKingEncounterCutsceneScripts>();
        h.newTarget = Make(name + "Centre").transform;
        return h;
    }

    /// <summary>Turned to face +x about y only, upright.</summary>
    static void FacesRight(Transform t) { Assert.True(t.eulerAngles == new Vector3(0, 180, 0), t.eulerAngles.ToString()); }

    /// <summary>
    /// Matches the name an instantiated copy receives, the prefab name plus "(Clone)".
    /// Clones("SlimeEmitter") therefore finds "SlimeEmitter(Clone)" but never the prefab object
    /// itself, which is why Single works after one burst.
    /// </summary>
    static GameObject[] Clones(string prefab)
    {
        return UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).Where(g => g.name == prefab + "(Clone)").ToArray();
    }

    static FollowCamera MakeCamera(Transform target, string name = "Main Camera")
    {
        // Two arguments name the camera "LevelCamera" in the worm and golem tests. Every camera
        // gets the MainCamera tag either way.
        var go = Make(name);
        go.tag = "MainCamera";
        go.AddComponent<Camera>().orthographicSize = 5;
        var f = go.AddComponent<FollowCamera>();
        f.target = target;
        f.smooth = 0.1f;
        // Ends at x = -50 and 50 match the ±50 stage limits that MakeLevels places around Gulgor's
        // section.
        f.leftEnd = Make("LeftEnd").transform;
        f.leftEnd.position = new Vector3(-50, 0, 0);
        f.rightEnd = Make("RightEnd").transform;
        f.rightEnd.position = new Vector3(50, 0, 0);
        return f;
    }

    /// <summary>LevelHandler's sections with their stage limits; Gulgor is in section <paramref name="at"/>.</summary>
    static LevelHandler MakeLevels(int count, int at)
    {
        var go = Make("LevelHandler");
        go.tag = "levelHandler";
        var lh = go.AddComponent<LevelHandler>();
        // targetsToTrack starts as an empty list, not null.
        lh.targetsToTrack = new List<Transform>();
        // One child per section, each with a StageLimit that holds LeftEnd and RightEnd.
        lh.levels = Enumerable.Range(0, count).Select(i =>
        {
            var level = Make("Level" + i, go);
            var limit = Make("StageLimit", level);
            // MakeLevels(14, 13) puts level 13 at 0, with ends at -50 and 50. Level 2 goes to 1000
            // + 400 = 1400, with ends at 1350 and 1450, so no other section comes near Gulgor.
            float x = i == at ? 0 : 1000 + 200 * i;
            Make("LeftEnd", limit).transform.position = new Vector3(x - 50, 0, 0);
            Make("RightEnd", limit).transform.position = new Vector3(x + 50, 0, 0);
            return level;
        }).ToArray();
        return lh;
    }

    static ContextChanger MakeContext(GameObject go)
    {
        var c = go.AddComponent<ContextChanger>();
        // The chained assignment gives both lists one shared empty array. With no elements, there
        // is nothing to hide or show.
        c.widgetsToHide = c.widgetsToShow = new CanvasRenderer[0];
        c.canvasesToHide = c.canvasesToShow = new Canvas[0];
        return c;
    }

    /// <summary>A prefab stand-in the scripts clone.</summary>
    static GameObject Prefab(string name)
    {
        var go = Make(name);
        // The ParticleSystem lets a test read settings on the clone, as J23 does with the burst's
        // maxParticles.
        go.AddComponent<ParticleSystem>();
        return go;
    }

    [Fact]
    public void J22_RatKing()
    {
        // Locals are assigned inside the Build lambda and read after it returns.
        RatKingBehavior rat = null; RatKingEncounterCutsceneScripts encounter = null; TeamTeleporterController team = null;
        GameObject fight = null, centre = null; ConversationProcessor talk = null;
        Host.Build(() =>
        {
            // Gulgor stands at x=0 with a 40-damage axe. The rat is placed at x=8, to his right.
            MakeGulgor(0, 40);
            cam = MakeCamera(player.transform);
            team = Make("TeamTeleporter").AddComponent<TeamTeleporterController>();
            fight = Make("RatKingFight");
            fight.AddComponent<SceneCompletionMarker>();
            encounter = Encounter("RatKingEncounter");
            centre = encounter.newTarget.gameObject;
            var ratGo = Hostile("RatKing", fight, 8);
            ratGo.AddComponent<Animator>();
            rat = ratGo.AddComponent<RatKingBehavior>();
            // Both values are 100, so the 40-damage hits leave 60, then 20, then nothing.
            rat.maxHealth = rat.currentHealth = 100;
            rat.ratKingEncounterScripts = encounter;
            rat.fightScene = fight;
            rat.slimeEmitter = Prefab("SlimeEmitter");
            // The mid-fight dialog at 70-50 % health.
            MakeContext(ratGo);
            var dialog = ratGo.AddComponent<BossHealthBasedTrigger>();
            dialog.player = player;
            // After the first hit the rat has 60/100 = 0.6, inside the 0.7 to 0.5 window, so the
            // dialog is expected then. The next hit leaves 0.2, outside the window.
            dialog.upperHealthPercent = 0.7f; dialog.lowerHealthPercent = 0.5f;
            // The name before the colon picks the speaker. The text after it, " Squeak!" with its
            // leading space, is expected on the right speaker.
            dialog.dialogSource = new TextAsset("RatKing: Squeak!");
            dialog.conversationProcessor = talk = Make("Conversation").AddComponent<ConversationProcessor>();
            talk.leftSpeakerText = Make("LeftText").AddComponent<Text>(); talk.rightSpeakerText = Make("RightText").AddComponent<Text>();
            talk.leftSpeakerPortrait = Make("LeftFace").AddComponent<Animator>(); talk.rightSpeakerPortrait = Make("RightFace").AddComponent<Animator>();
            talk.skipButton = Make("Skip"); talk.continueButton = Make("Continue"); talk.pauseActive = Make("PauseMenu");
            talk.pauseActive.SetActive(false);
            talk.timerContinue = 3;
        });
        // Two frames let the components' start-up code run before any event is called.
        Host.RunFrames(2);
        var anim = rat.GetComponent<Animator>();

        // Encounter events: the camera frames the arena, teleporting is blocked, the fight starts.
        encounter.TransferTargetFromPlayerToCenteringObject();
        rat.SetStarted();
        // 0.3 s gives the camera and the teleporter controller time to react before the checks.
        Host.RunSeconds(0.3f);
        Assert.Same(centre.transform, cam.secondaryTarget);
        Assert.True(team.cantTeleport && encounter.encounter && anim.GetBool("started"));

        // The AI walks toward Gulgor (on its left) and faces him.
        anim.Play("RatKingWalk");
        Host.RunSeconds(1f);
        // The rat starts at x=8 and is expected near 5 after one second, so it moves about 3 u/s
        // toward Gulgor at 0. A y rotation of 180 is the pose facing him.
        Assert.InRange(rat.transform.position.x, 4.9f, 5.1f);
        Assert.Equal(180f, rat.transform.eulerAngles.y, 1);

        // Gulgor's axe lowers its health through IHealth; three hits kill it.
        Swing(axe, rat.transform.position);
        // 100 - 40 = 60 after one swing, read through CurrentHealth.
        Assert.Equal(60f, rat.CurrentHealth);
        // Eight frames for the health trigger to open the conversation with the rat's portrait.
        Host.RunFrames(8);
        Assert.Equal(" Squeak!", talk.rightSpeakerText.text);
        Assert.True(talk.rightSpeakerPortrait.GetCurrentAnimatorStateInfo(0).IsName("anim_RatKing"));
        Swing(axe, rat.transform.position);
        // 60 → 20 → -20: the third hit kills, so the death state and full achievement progress
        // follow.
        Swing(axe, rat.transform.position);
        Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("RatKingDeath"));
        Assert.Equal(100.0, Social.progress["ACHIEVEMENT_ID_RAT_KING"]);

        // Death clip events: slime, the camera returns, the arena closes and is marked done in the save.
        rat.ReleaseSlime();
        rat.DisableScene();
        // Four seconds for the camera to return and the arena to close.
        Host.RunSeconds(4f);
        Assert.Single(Clones("SlimeEmitter"));
        Assert.Null(cam.secondaryTarget);
        Assert.False(team.cantTeleport || cam.dramaticCameraPanning);
        Assert.False(fight.activeSelf);
        // The fight object's name is the key saved in completedScenes. The reload test uses the
        // same "RatKingFight" key and expects that scene hidden.
        Assert.Contains("RatKingFight", gameData.data.completedScenes);
        Assert.Empty(Host.Errors);
    }

    /// <summary>
    /// Runs twice: once with a story item to drop and once without.
    /// </summary>
    [Theory]
    [InlineData(true)]
    [InlineData(false)] // no story item to drop
    public void J23_Swarm(bool withItem)
    {
        SwarmBossHurtBox core = null; GameObject boss = null, rSwarm = null, item = null, emitterPos = null;
        RatKingEncounterCutsceneScripts encounter = null; Image meter = null; GameObject bar = null;
        Host.Build(() =>
        {
            // Gulgor stands at x=3, so a swarm circling 3 units from the origin passes through
            // him.
            MakeGulgor(3, 40);
            cam = MakeCamera(player.transform);
            encounter = Encounter("swarmBossEncounterHandler");
            Make("UpperShade").AddComponent<Image>();
            Make("LowerShade").AddComponent<Image>();
            var handler = Make("SwarmBossHandler");
            boss = Make("SwarmBoss", handler);
            var triadGo = Make("SwarmTriad", boss);
            triadGo.AddComponent<Animator>();
            var triad = triadGo.AddComponent<SwarmTriadBehavior>();
            // With distanceFromCenter 3, rSwarm is expected 3 units from the origin, where the
            // triad sits.
            triad.distanceFromCenter = 3;
            triad.c = Make("C", triadGo).AddComponent<SpriteRenderer>().transform;
            triad.r = Make("R", triadGo).transform; triad.g = Make("G", triadGo).transform; triad.b = Make("B", triadGo).transform;
            // Each swarm is a trigger that changes Gulgor's health and energy when touched.
            GameObject Swarm(string n)
            {
                var sw = Make(n, boss);
                sw.AddComponent<BoxCollider2D>().isTrigger = true;
                var e = sw.AddComponent<SwarmBossHealthEnergyEffect>();
                // Each contact changes health by -10 and energy by -5, so Gulgor at 100 is
                // expected to drop to 90 on the first contact.
                e.healthEffect = -10; e.energyEffect = -5;
                return sw;
            }
            rSwarm = Swarm("RSwarm");
            triad.rSwarm = rSwarm.transform; triad.gSwarm = Swarm("GSwarm").transform; triad.bSwarm = Swarm("BSwarm").transform;
            // The core sits at (0, 6) under the triad. The story item waits lower, at (0, 4).
            var coreGo = Hostile("SwarmCore", triadGo, 0, 6);
            coreGo.AddComponent<SpriteRenderer>();
            item = Make("OverrideChipIO");
            item.transform.position = new Vector3(0, 4, 0);
            item.AddComponent<AudioSource>();
            Make("Visual", item);
            item.AddComponent<StoryItem>().itemType = "OverrideChipIO";
            // The item starts inactive. After the kill it is expected active only when it was
            // assigned as storyItemToDrop.
            item.SetActive(false);
            core = coreGo.AddComponent<SwarmBossHurtBox>();
            // Core health 200 against a 40 axe means five hits to zero. After one hit the meter
            // reads 160/200 = 0.8.
            core.health = core.maxHealth = 200;
            core.cImage = Make("CoreImage", boss).AddComponent<SpriteRenderer>();
            core.rSwarm = rSwarm; core.gSwarm = triad.gSwarm.gameObject; core.bSwarm = triad.bSwarm.gameObject;
            // Without this line storyItemToDrop stays unassigned, which is the false case of the
            // theory.
            if (withItem) core.storyItemToDrop = item;
            core.slimeEmitter = Prefab("SlimeEmitter");
            core.bossHandler = handler;
            core.emitterPos = emitterPos = Make("EmitterPos");
            // 25 is checked later as the burst clone's maxParticles.
            core.maxSlimeTokenDrop = 25;
            var display = Make("BossHealthBar").AddComponent<BossHealthDisplayMeter>();
            bar = Make("Holder", display.gameObject);
            meter = Make("Meter", bar).AddComponent<Image>();
            display.healthBarHolder = bar; display.meter = meter; display.bossesInEndless = new[] { coreGo };
        });

        // The encounter's events: the camera frames the arena and the core becomes vulnerable.
        encounter.TransferTargetFromPlayerToCenteringObject();
        // The core is made damageable here, before any swing lands.
        core.SetCanBeDamagedToTrue();
        Host.RunFrames(2);
        Assert.Same(encounter.newTarget, cam.secondaryTarget);

        // AI: the triad circles the swarms; one reaching Gulgor drains him.
        Assert.Equal(3f, rSwarm.transform.position.magnitude, 2);
        // RunUntil's result is asserted, so the test fails if no swarm reaches Gulgor within 4 s.
        Assert.True(Host.RunUntil(() => player.health < 100, 4f));
        // Exactly one contact is expected by then: 100 - 10 = 90.
        Assert.Equal(90f, player.health);
        Assert.True(player.GetComponent<PlayerMovement>().isHit);

        // Gulgor's hits lower the core's health through IHealth; the bar and the save follow.
        Swing(axe, core.transform.position);
        Assert.Equal(160f, core.CurrentHealth);
        // fillAmount 160/200 = 0.8, and the save holds the same 160 in boss_swarm_health.
        Assert.Equal(0.8f, meter.fillAmount, 3);
        Assert.Equal(160f, gameData.data.boss_swarm_health);
        // Four more swings: 160 → 120 → 80 → 40 → 0.
        for (int i = 0; i < 4; i++) Swing(axe, core.transform.position);

        // Death: swarms gone, slime burst, the story item sinks with the core.
        Assert.Equal(0f, gameData.data.boss_swarm_health);
        Assert.Equal(100.0, Social.progress["ACHIEVEMENT_ID_PLACEHOLDER"]);
        Assert.False(rSwarm.activeSelf);
        // Exactly one burst copy, placed at the EmitterPos object.
        var burst = Clones("SlimeEmitter").Single().GetComponent<ParticleSystem>();
        Assert.Equal(25, burst.maxParticles);
        Assert.Equal(emitterPos.transform.position, burst.transform.position);
        // Whether the item is active matches the theory flag: dropped when assigned, untouched
        // otherwise.
        Assert.Equal(withItem, item.activeSelf);
        // Up to 10 s for the SwarmBoss object under the handler to deactivate after death.
        Assert.True(Host.RunUntil(() => !boss.activeSelf, 10f));
        Assert.Equal(withItem, item.GetComponent<StoryItem>().showItems);
        // The core ends at y 4, the item's height, when an item was given. Without one it stays at
        // its starting 6.
        Assert.Equal(withItem ? 4f : 6f, core.transform.position.y, 1);
        Assert.False(bar.activeSelf || cam.dramaticCameraPanning);
        Assert.Null(cam.secondaryTarget);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void J24_SludgeWorm()
    {
        SludgeWormBehavior worm = null;
        SludgeWormHurtBoxBehavior hurt = null; SludgeWormNextLevel next = null; GameObject emitter = null, pipe = null;
        TrapController traps = null; TrapHandler sting = null;
        Host.Build(() =>
        {
            // A 50-damage axe, so the 100-health worm needs two counted hits.
            MakeGulgor(0, 50);
            cam = MakeCamera(player.transform, "LevelCamera");
            // 14 sections with Gulgor in the last one, index 13, centred on 0.
            MakeLevels(14, 13);
            var nextGo = Make("SludgeWormNextLevel");
            MakeContext(nextGo);
            next = nextGo.AddComponent<SludgeWormNextLevel>();
            next.levelTeleporterArea = Make("Map2Pipe").AddComponent<Animator>().transform;
            next.earthquackSound = Make("Quake", nextGo).AddComponent<AudioSource>();
            pipe = Make("PipeEntry");
            // PipeEntry starts off and is expected active once the cutscene ends.
            pipe.SetActive(false);
            next.otherItemsToActivate = new[] { pipe };
            // Short timers keep the cutscene inside the test's waits: it starts within 5 s of
            // death and has frozen time 1.5 s later.
            next.cutsceneTimer = 1; next.waitTimer = 0.5f; next.showTimer = 0.5f;
            Encounter("wormEncounterHandler");
            var handler = Make("WormHandler");
            var wormGo = Make("SludgeWorm", handler);
            // The worm stands at x=6, and its hurt box is placed at the same x.
            wormGo.transform.position = new Vector3(6, 0, 0);
            wormGo.AddComponent<Animator>();
            var hurtBoxes = Make("HurtBoxes", wormGo);
            var hurtGo = Hostile("HurtBox", hurtBoxes, 6);
            worm = wormGo.AddComponent<SludgeWormBehavior>();
            worm.health = worm.maxHealth = 100;
            worm.hurtBoxes = hurtBoxes;
            worm.bossHandler = handler;
            worm.itemsToActivateOnDeath = new[] { Make("WormLoot") };
            worm.earthquackSound = Make("WormQuake", wormGo);
            worm.slimeEmitter = Prefab("SlimeEmitter");
            hurt = hurtGo.AddComponent<SludgeWormHurtBoxBehavior>();
            hurt.sludgeWormBehavior = worm;
            // The casts: a pooled boulder and the emitter that drops them.
            var boulder = Make("Boulder");
            // The pooled boulder waits inactive at x=20, away from everything, and the pooler
            // makes its copies from it.
            boulder.transform.position = new Vector3(20, 0, 0);
            foreach (var t in new[] { typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(Animator), typeof(PooledClone), typeof(SludgeWormCast) }) boulder.AddComponent(t);
            boulder.SetActive(false);
            emitter = Make("CastEmitter", wormGo);
            var pooler = emitter.AddComponent<ClonePooler>();
            pooler.original = boulder.GetComponent<PooledClone>();
            // 15 copies. The count is checked again after the cast to be unchanged.
            pooler.minimumCloneCount = 15;
            emitter.AddComponent<SludgeWormCastEmitterBehavior>();
            // The emitter stays off until the cast, and enabling it starts the drop.
            emitter.SetActive(false);
            worm.castEmitter = emitter;
            // A sting trap near Gulgor.
            traps = Make("Traps").AddComponent<TrapController>();
            traps.sludgeBehavior = worm;
            var stingGo = Make("Sting", traps.gameObject);
            // Sting at x=1 with requiredDistance 3: Gulgor at 0 is 1 away, in range.
            stingGo.transform.position = new Vector3(1, 0, 0);
            var trapBox = Make("StingHitBox", stingGo);
            trapBox.AddComponent<BoxCollider2D>().isTrigger = true;
            // Each hit from this trap takes 15, so 100 → 85.
            trapBox.AddComponent<TrapHitBox>().damage = 15;
            stingGo.AddComponent<Animator>().Play("Empty");
            sting = stingGo.AddComponent<TrapHandler>();
            sting.requiredDistance = 3;
            var sting2 = Make("Sting2", traps.gameObject);
            // The second sting at x=3 is in range of Gulgor at 0 or 2 and out of range at -1, 4
            // away.
            sting2.transform.position = new Vector3(3, 0, 0);
            // Unlike StingHitBox, this hit box gets no collider and no TrapHitBox.
            Make("Sting2HitBox", sting2);
            sting2.AddComponent<Animator>().Play("Empty");
            var second = sting2.AddComponent<TrapHandler>();
            second.requiredDistance = 3;
            traps.sting = new List<TrapHandler> { sting, second };
            // activeSting starts as an empty list, not null.
            traps.activeSting = new List<TrapHandler>();
            var bite = Make("WormBite", traps.gameObject);
            Make("BiteHitBox", bite);
            bite.AddComponent<Animator>().Play("Empty");
            traps.wormBite = new List<TrapHandler> { bite.AddComponent<TrapHandler>() };
        });

        // A sting in range attacks; its clip event arms the hit box.
        Assert.True(Host.RunUntil(() => traps.stingReleaseCount == 1 && sting.anim.GetBool("attack"), 1f));
        sting.anim.Play("Sling_attack");
        // The attack clip's event is called by hand once its state is playing, which arms the hit
        // box over Gulgor.
        sting.OnAttack();
        Host.RunFrames(2);
        // 100 - 15 = 85.
        Assert.Equal(85f, player.health);

        // Two stings take turns; once the second is out of range the first goes on alone, and
        // after ten releases the worm bite ambushes.
        player.transform.position = new Vector3(2, 0, 0);
        Assert.True(Host.RunUntil(() => traps.tempCount == 1, 2f));
        // At x=-1 the second sting is 4 away, beyond 3, while the first is 2 away and stays in
        // range.
        player.transform.position = new Vector3(-1, 0, 0);
        Host.RunFrames(2);
        sting.anim.Play("Empty");
        Assert.True(Host.RunUntil(() => traps.wormBite[0].anim.GetBool("attack"), 1f));
        // The bite's attack is expected once the release count stands at exactly 10.
        Assert.Equal(10, traps.stingReleaseCount);
        // Gulgor returns to the origin for the cast.
        player.transform.position = Vector3.zero;

        // The cast: 15 boulders and a camera shake; one hits Gulgor and returns itself; each boulder returns to the pool once.
        float camY = cam.transform.position.y;
        emitter.SetActive(true);
        Host.RunSeconds(0.3f);
        // After 0.3 s exactly one boulder copy is expected active.
        var boulderOut = Clones("Boulder").Single(b => b.activeSelf);
        // Placed 1 unit above Gulgor with zero velocity, so the next frames bring it onto him.
        boulderOut.transform.position = player.transform.position + Vector3.up;
        boulderOut.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        Host.RunFrames(2);
        Assert.False(boulderOut.activeSelf);
        // 85 - 10 = 75: a boulder deals 10 and then deactivates itself.
        Assert.Equal(75f, player.health);
        Host.RunSeconds(1.7f);
        // Mid-cast the camera is off its baseline height. Once the emitter switches itself off,
        // within 8 s, the camera is back at exactly that height.
        Assert.NotEqual(camY, cam.transform.position.y);
        Assert.True(Host.RunUntil(() => !emitter.activeSelf, 8f));
        Assert.Equal(camY, cam.transform.position.y);
        // Still 15 copies: the cast reused the pool instead of growing it.
        Assert.Equal(15, emitter.GetComponent<ClonePooler>().minimumCloneCount);

        // Hits count only after the start event.
        Swing(axe, hurt.transform.position);
        // Before SetCanBeDamagedToTrue the swing leaves health at 100.
        Assert.Equal(100f, worm.health);
        hurt.SetCanBeDamagedToTrue();
        Swing(axe, hurt.transform.position);
        // 100 - 50 = 50. One frame later the save holds the same value.
        Assert.Equal(50f, worm.health);
        Host.RunFrames(1);
        Assert.Equal(50f, gameData.data.boss_worm_health);
        // The loot stays off until death.
        Assert.False(worm.itemsToActivateOnDeath[0].activeSelf);
        // 50 - 50 = 0: the killing hit.
        Swing(axe, hurt.transform.position);

        // Death; four seconds on, the cutscene opens the pipe to map 2.
        Assert.Equal(0f, gameData.data.boss_worm_health);
        Assert.Equal(100.0, Social.progress["ACHIEVEMENT_ID_PLACEHOLDER"]);
        Assert.Single(Clones("SlimeEmitter"));
        Assert.True(worm.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Worm_Death"));
        Assert.True(worm.itemsToActivateOnDeath[0].activeSelf);
        Assert.False(traps.enabled);
        // RunUntil allows up to 5 s for startCutscene to be set.
        Assert.True(Host.RunUntil(() => next.startCutscene, 5f));
        Host.RunSeconds(1.5f);
        // Time is frozen at timeScale 0 while the camera targets the pipe.
        Assert.Equal(0f, Time.timeScale);
        Assert.Same(next.levelTeleporterArea, cam.target);
        // Starting the pipe clip at 95% brings its end within the 3 s wait.
        next.levelTeleporterArea.GetComponent<Animator>().Play("anim_pipe_map1tomap2_end", 0, 0.95f);
        Assert.True(Host.RunUntil(() => !next.gameObject.activeSelf, 3f));
        // Afterwards timeScale is back to 1, map 2 is unlocked in the save, PipeEntry is on and
        // the camera follows Gulgor again.
        Assert.Equal(1f, Time.timeScale);
        Assert.True(gameData.data.map2TeleporterUnlocked && pipe.activeSelf);
        Assert.Same(player.transform, cam.target);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void J25_SpiderQueen()
    {
        SpiderQueenBehavior queen = null; SpiderQueenCaptureWebBehavior web = null;
        GameObject room = null, wall = null, teleporter = null; Animator ladder = null;
        Host.Build(() =>
        {
            // A 50-damage axe, so each counted hit halves the 100-health queen.
            MakeGulgor(0, 50);
            room = Make("SpiderRoom");
            wall = Make("WebWall", room).AddComponent<Animator>().gameObject;
            wall.SetActive(false);
            // The queen stands at (4, -4) in the room.
            var q = Hostile("SpiderQueen", room, 4, -4);
            q.AddComponent<Animator>();
            queen = q.AddComponent<SpiderQueenBehavior>();
            queen.health = queen.maxHealth = 100;
            queen.slimeEmitter = Prefab("SlimeEmitter");
            queen.normalSpider = Prefab("Spider");
            queen.itemsToActivateDuringFight = new[] { wall };
            queen.mainObject = room;
            web = Make("CaptureWeb", room).AddComponent<SpiderQueenCaptureWebBehavior>();
            // The web is at (-3, 2). Gulgor is later expected pinned just below it.
            web.transform.position = new Vector3(-3, 2, 0);
            web.gameObject.AddComponent<Animator>();
            // The capture hit box is a trigger at x=-10, far from Gulgor's start.
            var capture = Hostile("CaptureHitBox", room, -10);
            capture.GetComponent<BoxCollider2D>().isTrigger = true;
            var c = capture.AddComponent<SpiderQueenCapureHitBoxBehavior>();
            c.spiderQueenWeb = web; c.spiderQueenBehavior = queen; c.spiderQueenAnimator = q.GetComponent<Animator>();
            var ladderGo = Make("SpiderLadder");
            Make("Ladder", ladderGo);
            ladder = ladderGo.AddComponent<Animator>();
            // The ladder's teleporter is created active, and after two frames it is expected off.
            ladderGo.AddComponent<SpiderQueenLadderController>().objectToBeActivated = teleporter = Make("LadderTeleporter");
        });
        var anim = queen.GetComponent<Animator>();
        Host.RunFrames(2);
        Assert.False(teleporter.activeSelf);

        // Hits before the fight starts are ignored; the start events raise the web walls.
        Swing(axe, queen.transform.position);
        Assert.Equal(100f, queen.health);
        queen.StartFight();
        // ActivateObjects turns on itemsToActivateDuringFight, here the web wall.
        queen.ActivateObjects();
        Assert.True(wall.activeSelf);

        // AI: idle starts moving, the walk closes in at 3 u/s, a summoned spider drops on Gulgor.
        anim.Play("SpiderQueen_Idle");
        // From idle, two frames are enough for the moving flag to be set.
        Host.RunFrames(2);
        Assert.True(anim.GetBool("moving"));
        anim.Play("SpiderQueen_Move");
        Host.RunSeconds(1f);
        // x goes from 4 to 1 in one second: 3 u/s toward Gulgor at 0.
        Assert.Equal(1f, queen.transform.position.x, 1);
        // Seeding Unity's Random makes the summon repeatable.
        UnityEngine.Random.InitState(1);
        queen.SummonSpiders();
        // Exactly one Spider copy, placed at Gulgor's position.
        Assert.Equal(player.transform.position, Clones("Spider").Single().transform.position);

        // Hits; the web capture pins Gulgor and drains 80 % of his health into the queen.
        Swing(axe, queen.transform.position);
        // 100 - 50 = 50, mirrored in boss_spider_health.
        Assert.Equal(50f, queen.health);
        Assert.Equal(50f, gameData.data.boss_spider_health);
        // Moving Gulgor to x=-10 puts him on the capture trigger.
        player.transform.position = new Vector3(-10, 0, 0);
        Host.RunFrames(1);
        Assert.True(web.GetComponent<Animator>().GetBool("active"));
        web.GetComponent<Animator>().Play("SpiderQueen_WebCapture");
        Host.RunSeconds(2.5f);
        // Over 2.5 s of capture Gulgor falls from 100 to 20, 80% of his health, and the queen
        // reads 100 again in the weave state.
        Assert.Equal(20f, player.health, 3);
        Assert.True(queen.health == 100f && anim.GetCurrentAnimatorStateInfo(0).IsName("SpiderQueen_Weave"));
        // Pinned 0.25 below the web at (-3, 2).
        Assert.Equal(new Vector3(-3, 1.75f, 0), player.transform.position);
        web.GetComponent<Animator>().Play("Idle");
        web.RellocateGulgor();
        // RellocateGulgor drops him to y = -6.
        Assert.Equal(-6f, player.transform.position.y);

        // Death: the walls fall, the room closes, the ladder comes down.
        Swing(axe, queen.transform.position);
        // Two more hits: 100 → 50 → 0.
        Swing(axe, queen.transform.position);
        Assert.Equal(0f, gameData.data.boss_spider_health);
        Assert.Equal(100.0, Social.progress["YOUR_ACHIEVEMENT_ID"]);
        Assert.Single(Clones("SlimeEmitter"));
        Assert.True(wall.GetComponent<Animator>().GetBool("done") && ladder.GetBool("play"));
        // Both clips start at 95%, so they end within three frames. The room then closes and the
        // teleporter turns on.
        wall.GetComponent<Animator>().Play("anim_webWall", 0, 0.95f);
        ladder.Play("anim_ladder_down", 0, 0.95f);
        Host.RunFrames(3);
        Assert.True(!room.activeSelf && teleporter.activeSelf);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void J26_Snake()
    {
        SnakeBossBehavior snake = null; SnakeBossHurtBox hurt = null;
        GameObject main = null, bite = null, ladder = null, floor = null, arena = null, head = null, limits = null, wall = null;
        Host.Build(() =>
        {
            // A 100-damage axe, so the snake's 200 health takes two hits.
            MakeGulgor(0, 100);
            floor = Make("BreakingFloor");
            // The breaking floor sits at the origin, on Gulgor, so its trigger sees him in the
            // first frames.
            floor.AddComponent<BoxCollider2D>().isTrigger = true;
            floor.AddComponent<Animator>(); floor.AddComponent<AudioSource>();
            var dp = floor.AddComponent<DestructiblePlatform>();
            dp.toBeDeactived = Make("WholeFloor");
            dp.toBeActivated = arena = Make("SnakePit");
            // The pit stays off until the floor breaks.
            arena.SetActive(false);
            main = Make("SnakeBoss").AddComponent<Animator>().gameObject;
            var body = Make("SnakeBody", main);
            // The body stands at x=5, and its hurt box is placed at the same x.
            body.transform.position = new Vector3(5, 0, 0);
            body.AddComponent<Animator>();
            Make("venomspray", body).AddComponent<Animator>();
            snake = body.AddComponent<SnakeBossBehavior>();
            snake.mainParentObject = main;
            main.AddComponent<SnakeBossAttackPatternBehavior>().snakeBossBehavior = snake;
            snake.slimeEmitter = Prefab("SlimeEmitter");
            hurt = Hostile("SnakeHurtBox", body, 5).AddComponent<SnakeBossHurtBox>();
            hurt.snakeBoss = snake;
            bite = Make("SnakeBite", body);
            bite.AddComponent<BoxCollider2D>().isTrigger = true;
            bite.AddComponent<SnakeBossHitBoxBehavior>();
            // The bite hit box stays off until Swing turns it on.
            bite.SetActive(false);
            ladder = Make("LadderUpStarterSnakeStone");
            var hd = Make("SnakeHead").AddComponent<SpriteRenderer>().gameObject.AddComponent<SnakeHeadDisplayControl>();
            head = hd.gameObject;
            hd.toBeDisabled = wall = Make("ArenaLimits");
            hd.originalLimits = limits = Make("OriginalLimits");
            // OriginalLimits starts off and ArenaLimits on. After death the test expects them
            // swapped and the head sprite shown.
            limits.SetActive(false);
        });
        var anim = snake.GetComponent<Animator>();
        var moves = main.GetComponent<Animator>();

        // Encounter: the floor under Gulgor breaks into the pit.
        Host.RunFrames(2);
        // The floor holds Gulgor in TRANSITIONING while it breaks.
        Assert.Equal(Player.PlayerStates.TRANSITIONING, player.pstate);
        Assert.True(floor.GetComponent<Animator>().GetBool("play"));
        // Jumping to 95% of the break clip lets it finish within two frames.
        floor.GetComponent<Animator>().Play("anim_destructiblePlatform", 0, 0.95f);
        Host.RunFrames(2);
        Assert.True(arena.activeSelf && !floor.activeSelf);
        Assert.Equal(Player.PlayerStates.DONETRANSITIONING, player.pstate);
        // The ladder, created active, is now hidden, and the head sprite is off during the fight.
        Assert.False(ladder.activeSelf || head.GetComponent<SpriteRenderer>().enabled);

        // Hits before the start event are ignored.
        Swing(axe, hurt.transform.position);
        // Setup never sets health. 200 is the value the test expects, unchanged by a swing that
        // lands before StartFight.
        Assert.Equal(200f, snake.health);
        snake.StartFight();

        // AI clip events: a random attack, a lunge, the mist; a bite hurts Gulgor.
        main.GetComponent<SnakeBossAttackPatternBehavior>().PlaySnakeBossAnimation("snake_boss_idle"); // a movement clip's event
        Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("snake_boss_idle"));
        // RandomAttack is called until the state leaves idle, at most 20 times. The next assert
        // requires that one of those calls did.
        for (int i = 0; i < 20 && anim.GetCurrentAnimatorStateInfo(0).IsName("snake_boss_idle"); i++) snake.RandomAttack();
        Assert.False(anim.GetCurrentAnimatorStateInfo(0).IsName("snake_boss_idle"));
        snake.MovementLungingAttack();
        // The lunge sets both move and horizontal on the parent's Animator.
        Assert.True(moves.GetBool("move") && moves.GetBool("horizontal"));
        snake.PlayMist();
        Assert.True(snake.transform.Find("venomspray").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("snake_boss_venom_mist"));
        // Swing accepts any Component, so the snake's bite uses it too, aimed at Gulgor.
        Swing(bite.GetComponent<SnakeBossHitBoxBehavior>(), player.transform.position);
        // 100 - 33 = 67: one bite deals 33.
        Assert.Equal(67f, player.health);

        // Hits; at zero it dies, the save holds 0 and the head shows.
        Swing(axe, hurt.transform.position);
        // 200 - 100 = 100, mirrored in the save.
        Assert.Equal(100f, snake.health);
        Assert.Equal(100f, gameData.data.boss_snake_health);
        Swing(axe, hurt.transform.position);
        // The second hit leaves 0, which is saved, reported and shown with the head.
        Assert.Equal(0f, gameData.data.boss_snake_health);
        Assert.Equal(100.0, Social.progress["ACHIEVEMENT_ID_PLACEHOLDER"]);
        Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("snake_boss_death") && moves.GetBool("dead"));
        Assert.True(head.GetComponent<SpriteRenderer>().enabled && limits.activeSelf && !wall.activeSelf);

        // The death clip's events: slime, then the ladder out replaces the boss.
        snake.ReleaseSlime();
        // The death clip's events are called in order: slime first, then the ladder that replaces
        // the boss.
        snake.EnableSnakeLadder();
        Host.RunFrames(2);
        Assert.Single(Clones("SlimeEmitter"));
        Assert.True(ladder.activeSelf && !main.activeSelf);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void J27_Golems()
    {
        ElderGolemBehavior elder = null; YoungerGolemBehavior younger = null; MergedGolemBehavior merged = null;
        ElderGolemWaveBehavior wave1 = null, wave2 = null; GameObject youngerTrigger = null, mergedTrigger = null, fight = null;
        // The local helper reads fight, so it may only be called after Build has assigned fight.
        GameObject Golem(string n, float x) { var g = Hostile(n, fight, x); g.AddComponent<Animator>(); return g; }
        Host.Build(() =>
        {
            MakeGulgor(0, 50);
            cam = MakeCamera(player.transform, "LevelCamera");
            // The camera starts at y 3, and every shake is expected to stay within 0.2 above that.
            cam.transform.position = new Vector3(0, 3, -10);
            fight = Make("GolemFight");
            fight.AddComponent<SceneCompletionMarker>();
            var dh = Make("DataHandler");
            dh.tag = "DataHandler";
            dh.AddComponent<DataHandler>();
            wave1 = Make("Wave1").AddComponent<Animator>().gameObject.AddComponent<ElderGolemWaveBehavior>();
            wave2 = Make("Wave2").AddComponent<Animator>().gameObject.AddComponent<ElderGolemWaveBehavior>();
            wave1.nextWave = wave2;
            // The elder starts at x=-6, left of Gulgor.
            elder = Golem("ElderGolem", -6).AddComponent<ElderGolemBehavior>();
            elder.currentHealth = elder.maxHealth = 100;
            elder.earthquakeSound = Make("Quake").AddComponent<AudioSource>().gameObject;
            elder.elderGolemWave = wave1;
            elder.olderGolemSceneHandler = Encounter("ElderEncounter");
            elder.youngerGolemSceneTrigger = youngerTrigger = Make("YoungerTrigger");
            // The reposition object starts off and is turned on by ActivateGulgorReposition.
            elder.gulgorReposition = Make("Reposition").AddComponent<EldgerGolemGulgorRepositionBehavior>().gameObject;
            elder.gulgorReposition.SetActive(false);
            // The younger golem starts at x=-3.
            younger = Golem("YoungerGolem", -3).AddComponent<YoungerGolemBehavior>();
            younger.currentHealth = younger.maxHealth = 100;
            younger.youngerGolemSceneHandler = Encounter("YoungerEncounter");
            younger.mergedGolemSceneTrigger = mergedTrigger = Make("MergedTrigger");
            // The merged golem starts at x=-20, but is expected to move to the elder's spot when
            // combining.
            merged = Golem("MergedGolem", -20).AddComponent<MergedGolemBehavior>();
            merged.currentHealth = merged.maxHealth = 100;
            merged.mergedSceneHandler = Encounter("MergedEncounter");
            merged.slimeEmitter = Prefab("SlimeEmitter");
            merged.golemTransforms = new[] { elder.transform, younger.transform };
            merged.fightScene = fight;
            younger.mergedGolem = merged.gameObject;
            // The triggers and the merged golem start off. Each death is expected to turn the next
            // one on.
            youngerTrigger.SetActive(false); mergedTrigger.SetActive(false); merged.gameObject.SetActive(false);
        });
        Host.RunFrames(2);
        var elderAnim = elder.GetComponent<Animator>();
        // The state machine behaviour is attached after the start-up frames, directly on the
        // Animator.
        elderAnim.AddBehaviour<ElderGolemStateMachineBehavior>();

        // Elder: its state machine walks it to Gulgor at 1 u/s, facing him upright.
        elder.olderGolemSceneHandler.TransferTargetFromPlayerToCenteringObject();
        // The swing lands before SetStarted, so health stays 100.
        Swing(axe, elder.transform.position);
        Assert.Equal(100f, elder.currentHealth);
        elder.SetStarted();
        // Each golem's shake lifts the camera from its own height, also on the golem's first enable.
        elder.StartCameraShake();
        Assert.InRange(cam.transform.position.y, 3f, 3.2f);
        elderAnim.Play("ElderGolem_Walk");
        Host.RunSeconds(1f);
        // x goes from -6 to -5 in one second, 1 u/s. Facing right means eulerAngles (0, 180, 0).
        Assert.Equal(-5f, elder.transform.position.x, 1);
        FacesRight(elder.transform);
        elder.ActivateGulgorReposition();
        Host.RunFrames(2);
        // While the reposition is active, Gulgor is expected to stand exactly on its object.
        Assert.Equal(elder.gulgorReposition.transform.position, player.transform.position);
        elder.DeactivateGulgorReposition();
        // Gulgor goes back to the origin so the later walks are measured from 0.
        player.transform.position = Vector3.zero;
        elder.ActivateWave();
        // ActivateWave flags wave1, and wave1.TriggerNextWave flags wave2, its nextWave.
        wave1.TriggerNextWave();
        Assert.True(wave1.GetComponent<Animator>().GetBool("wave") && wave2.GetComponent<Animator>().GetBool("wave"));
        elderAnim.Play("ElderGolem_Idle");
        Swing(axe, elder.transform.position);
        // Two 50 hits: 100 → 50 → 0, then the death state.
        Swing(axe, elder.transform.position);
        Assert.True(elderAnim.GetCurrentAnimatorStateInfo(0).IsName("ElderGolem_Death"));
        // Within 3 s the younger golem's trigger turns on and the panning has ended.
        Assert.True(Host.RunUntil(() => youngerTrigger.activeSelf, 3f));
        Assert.False(cam.dramaticCameraPanning);

        // Younger: its state machine walks it in at 2 u/s; its death brings the merged golem.
        var youngerAnim = younger.GetComponent<Animator>();
        youngerAnim.AddBehaviour<YoungerGolemStateMachineBehavior>();
        younger.youngerGolemSceneHandler.TransferTargetFromPlayerToCenteringObject();
        younger.SetStarted();
        younger.StartCameraShake();
        Assert.InRange(cam.transform.position.y, 3f, 3.2f);
        youngerAnim.Play("YoungerGolem_Walk");
        Host.RunSeconds(1f);
        // x goes from -3 to -1 in one second: 2 u/s.
        Assert.Equal(-1f, younger.transform.position.x, 1);
        FacesRight(younger.transform);
        youngerAnim.Play("YoungerGolem_Idle");
        Swing(axe, younger.transform.position);
        // 100 - 50 = 50, read through CurrentHealth.
        Assert.Equal(50f, younger.CurrentHealth);
        Swing(axe, younger.transform.position);
        // The second hit kills. Within 3 s the merged golem and its trigger are active.
        Assert.True(Host.RunUntil(() => merged.gameObject.activeSelf && mergedTrigger.activeSelf, 3f));

        // Merged: the two combine, it faces Gulgor, its death reports the achievement and saves the fight as won.
        var mergedAnim = merged.GetComponent<Animator>();
        mergedAnim.AddBehaviour<MergedGolemStateMachineBehavior>();
        merged.mergedSceneHandler.TransferTargetFromPlayerToCenteringObject();
        mergedAnim.Play("MergedGolem_Combining");
        // combined is set within 3 s. Both golems are then hidden and the merged one stands where
        // the elder was.
        Assert.True(Host.RunUntil(() => mergedAnim.GetBool("combined"), 3f));
        Assert.False(elder.gameObject.activeSelf || younger.gameObject.activeSelf);
        Assert.Equal(elder.transform.position, merged.transform.position);
        mergedAnim.Play("MergedGolem_Idle");
        Host.RunFrames(3);
        FacesRight(merged.transform);
        // This shake takes an argument, which the other golems' shakes do not.
        merged.StartCameraShake(0);
        Assert.InRange(cam.transform.position.y, 3f, 3.2f);
        merged.SetStarted();
        Swing(axe, merged.transform.position);
        // Two hits from 100 kill the merged golem once SetStarted has run.
        Swing(axe, merged.transform.position);
        Assert.True(mergedAnim.GetCurrentAnimatorStateInfo(0).IsName("MergedGolem_Death"));
        Assert.Equal(100.0, Social.progress["ACHIEVEMENT_ID_PLACEHOLDER"]);
        merged.ReleaseSlime();
        merged.DisableFightScene();
        // 2.5 s for the slime, the camera release and the fight scene to close.
        Host.RunSeconds(2.5f);
        Assert.Single(Clones("SlimeEmitter"));
        Assert.False(merged.gameObject.activeSelf || cam.dramaticCameraPanning || fight.activeSelf);
        Assert.Null(cam.secondaryTarget);
        // Only the fight's name is saved: the elder and younger deaths add no scene of their own.
        Assert.Equal(new[] { "GolemFight" }, gameData.data.completedScenes);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void BeatenBossesStayBeatenAfterReload()
    {
        // The save is written before anything is built. The Rat King is beaten through its scene
        // key and the other four bosses through 0 health.
        WriteSave(d => { d.completedScenes = new[] { "RatKingFight" }; d.boss_spider_health = 0; d.boss_snake_health = 0; d.boss_swarm_health = 0; d.boss_worm_health = 0; });
        Social.SetSignedIn(true);
        SludgeWormBehavior worm = null; GameObject swarm = null, wormCutscene = null;
        GameObject ratFight = null, spiderRoom = null, ladder = null, ladderTp = null, snakeMain = null, floor = null, pit = null, head = null;
        Host.Build(() =>
        {
            // GameData is built before the bosses, so the edited save is in place when they start.
            MakeGameData();
            player = MakePlayer(0);
            player.gameObject.AddComponent<Animator>();
            // isGrounded is what lets the worm intro start in the intro test, so here it shows
            // that the intro does not move him.
            player.GetComponent<PlayerMovement>().isGrounded = true;
            MakeCamera(player.transform);
            MakeLevels(14, 13);
            worm = MakeWorm();
            var intro = Make("WormIntro").AddComponent<SludgeWormIntroCutscene>();
            intro.sludgeWorm = worm;
            intro.targetPos = Make("ArenaSpot").transform;
            // The arena spot is at x=5. If the intro walked Gulgor in, his x would leave 0.
            intro.targetPos.position = new Vector3(5, 0, 0);
            // Looked up by name during setup for the later check that the pipe cutscene stays
            // hidden.
            wormCutscene = GameObject.Find("SludgeWormNextLevel");
            // The swarm core two levels under the boss, under its handler.
            swarm = Make("SwarmBossHandler");
            Encounter("swarmBossEncounterHandler");
            Make("UpperShade").AddComponent<Image>(); Make("LowerShade").AddComponent<Image>();
            // The core sits two levels under SwarmBossHandler, with SwarmBoss and SwarmTriad
            // between them.
            var triad = Make("SwarmTriad", Make("SwarmBoss", swarm));
            triad.AddComponent<Animator>(); triad.AddComponent<SwarmTriadBehavior>();
            var core = Make("SwarmCore", triad).AddComponent<SwarmBossHurtBox>();
            core.gameObject.AddComponent<SpriteRenderer>();
            core.bossHandler = swarm;
            ratFight = Make("RatKingFight");
            ratFight.AddComponent<SceneCompletionMarker>();
            spiderRoom = Make("SpiderRoom");
            var q = Make("SpiderQueen", spiderRoom);
            q.AddComponent<Animator>();
            q.AddComponent<SpiderQueenBehavior>().mainObject = spiderRoom;
            var lgo = Make("SpiderLadder");
            ladder = Make("Ladder", lgo);
            lgo.AddComponent<Animator>();
            var lc = lgo.AddComponent<SpiderQueenLadderController>();
            lc.objectToBeActivated = ladderTp = Make("LadderTeleporter");
            // endPosition (0, -8, 0) is expected as the ladder's local position right after load.
            lc.endPosition = new Vector3(0, -8, 0);
            // The teleporter starts off and is expected on, as after a won fight.
            ladderTp.SetActive(false);
            snakeMain = Make("SnakeBoss");
            snakeMain.AddComponent<Animator>();
            Make("SnakeBody", snakeMain).AddComponent<SnakeBossBehavior>().mainParentObject = snakeMain;
            floor = Make("BreakingFloor");
            floor.AddComponent<Animator>();
            var dp = floor.AddComponent<DestructiblePlatform>();
            dp.toBeDeactived = Make("WholeFloor");
            dp.toBeActivated = pit = Make("SnakePit");
            // The pit starts off and is expected on, with the breaking floor off, since the snake
            // is already beaten.
            pit.SetActive(false);
            var hd = Make("SnakeHead").AddComponent<SpriteRenderer>().gameObject.AddComponent<SnakeHeadDisplayControl>();
            head = hd.gameObject;
            hd.toBeDisabled = Make("ArenaLimits");
            hd.originalLimits = Make("OriginalLimits");
        });
        Host.RunFrames(2);
        // After two frames each beaten boss's scene object is off.
        Assert.False(ratFight.activeSelf || spiderRoom.activeSelf || snakeMain.activeSelf || floor.activeSelf);
        Assert.True(ladderTp.activeSelf && pit.activeSelf && head.GetComponent<SpriteRenderer>().enabled);
        Assert.Equal(new Vector3(0, -8, 0), ladder.transform.localPosition);
        // Swarm and worm stay hidden and at 0; no death reruns, no intro walk, no pipe cutscene.
        Host.RunSeconds(1f);
        Assert.False(swarm.activeSelf || worm.bossHandler.activeSelf || wormCutscene.activeSelf);
        Assert.True(gameData.data.boss_swarm_health == 0 && gameData.data.boss_worm_health == 0);
        // No achievement is reported for bosses already beaten.
        Assert.Empty(Social.progress);
        Assert.True(player.transform.position.x == 0 && player.pstate != Player.PlayerStates.TRANSITIONING);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TeamTeleporterIsBlockedDuringTheEncounter()
    {
        RatKingEncounterCutsceneScripts encounter = null; Teleport tp = null;
        Host.Build(() =>
        {
            MakeGulgor(0, 40);
            player.gameObject.AddComponent<Animator>(); player.gameObject.AddComponent<SpriteRenderer>(); player.gameObject.AddComponent<AnimationClass>();
            MakeCamera(player.transform);
            // Two sections with Gulgor in section 0. The pad's target is section 1.
            var levels = MakeLevels(2, 0);
            Make("GameFader").AddComponent<Image>().gameObject.AddComponent<ScreenFader>();
            Make("SoundEffectHandler").AddComponent<SoundEffectHandler>();
            Make("OptionSoundHandler").AddComponent<BackgroundHandler>();
            encounter = Encounter("RatKingEncounter");
            var team = Make("TeamTeleporter").AddComponent<TeamTeleporterController>();
            Checkpoints Point(string n, float x)
            {
                var cp = Make(n).AddComponent<Checkpoints>();
                cp.transform.position = new Vector3(x, 0, 0);
                cp.gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
                // Each checkpoint lists its own transform twice as its points.
                cp.points = new[] { cp.transform, cp.transform };
                return cp;
            }
            tp = Make("Telepad", team.gameObject).AddComponent<Teleport>();
            tp.teleportType = Teleport.TeleportType.INSTANT;
            // The pad's entry is at x=10 and its exit at x=30.
            tp.startPoint = Point("PadIn", 10);
            tp.endPoint = new[] { Point("PadOut", 30) };
            tp.fadeTimer = 0.2f;
            tp.nextLevelTeleportManager = Make("Level1Teleporters").AddComponent<TeleportManager>();
            tp.nextLevelTeleportManager.targetLevel = levels.levels[1];
            // The pad starts inactive and is turned on after the first frames.
            tp.gameObject.SetActive(false);
        });
        // The pad is off at load and turned on later, as its room's TeleportManager does.
        Host.RunFrames(2);
        tp.gameObject.SetActive(true);
        Host.RunFrames(2);

        // During the encounter the pad takes Gulgor nowhere; once it ends it does.
        encounter.TransferTargetFromPlayerToCenteringObject();
        // Standing on the pad during the encounter: after one second it has not started and Gulgor
        // is still at 10.
        player.transform.position = new Vector3(10, 0, 0);
        Host.RunSeconds(1f);
        Assert.False(tp.started);
        Assert.Equal(10f, player.transform.position.x);
        // Ending the panning abruptly lifts the block, and within 2 s Gulgor lands at x=30.
        encounter.SuddenTurnOffDramaticPanning();
        Assert.True(Host.RunUntil(() => player.transform.position.x == 30, 2f));
        Assert.Empty(Host.Errors);
    }

    /// <summary>The worm under its handler, with what its Awake looks up (besides camera and levels).</summary>
    static SludgeWormBehavior MakeWorm()
    {
        var nextGo = Make("SludgeWormNextLevel");
        MakeContext(nextGo);
        var next = nextGo.AddComponent<SludgeWormNextLevel>();
        next.levelTeleporterArea = Make("Map2Pipe").AddComponent<Animator>().transform;
        next.earthquackSound = Make("Quake", nextGo).AddComponent<AudioSource>();
        Encounter("wormEncounterHandler");
        var wormGo = Make("SludgeWorm", Make("WormHandler"));
        wormGo.AddComponent<Animator>();
        var worm = wormGo.AddComponent<SludgeWormBehavior>();
        worm.health = worm.maxHealth = 100;
        worm.bossHandler = wormGo.transform.parent.gameObject;
        worm.hurtBoxes = Make("HurtBoxes", wormGo);
        worm.itemsToActivateOnDeath = new[] { Make("WormLoot") };
        worm.earthquackSound = Make("WormQuake", wormGo);
        worm.slimeEmitter = Prefab("SlimeEmitter");
        return worm;
    }

    [Fact]
    public void SludgeWormIntroWalksGulgorInAndItsMouthAndVacuumHurtHim()
    {
        SludgeWormBehavior worm = null; SludgeWormIntroCutscene intro = null; GameObject vacuum = null;
        Host.Build(() =>
        {
            MakeGulgor(0, 50);
            player.gameObject.AddComponent<Animator>();
            // A move speed of 4 lets the intro walk cover the 2 units to the spot within the 1 s
            // wait below.
            player.moveSpeed = 4;
            MakeCamera(player.transform, "LevelCamera");
            MakeLevels(14, 13);
            worm = MakeWorm();
            intro = Make("WormIntro").AddComponent<SludgeWormIntroCutscene>();
            intro.sludgeWorm = worm;
            intro.targetPos = Make("ArenaSpot").transform;
            // The intro's target is x=2, two units right of Gulgor.
            intro.targetPos.position = new Vector3(2, 0, 0);
            // A 0.5 s wait before the walk starts.
            intro.waitTime = 0.5f;
            // The devour attack: a mouth under the smoke pool.
            var smoke = Make("Smoke");
            smoke.AddComponent<PooledClone>(); smoke.AddComponent<SpawnedBehavior>();
            smoke.SetActive(false);
            // The chained assignment makes this object the worm's DevourAttackPrototype. The worm
            // copies it, and the original stays inactive.
            var devour = worm.DevourAttackPrototype = Make("DevourAttack");
            devour.AddComponent<ClonePooler>().original = smoke.GetComponent<PooledClone>();
            var mouth = Make("Mouth", devour);
            mouth.AddComponent<BoxCollider2D>().isTrigger = true;
            mouth.AddComponent<SludgeWormMouthBehavior>();
            devour.SetActive(false);
            vacuum = Make("Vacuum");
            vacuum.transform.position = new Vector3(-10, 0, 0);
            // A collider 30 wide centred at -10 spans -25 to 5, covering Gulgor at 2.
            vacuum.AddComponent<BoxCollider2D>().size = new Vector2(30, 1);
            vacuum.AddComponent<SludgeWormVacuumBehavior>();
            vacuum.SetActive(false);
        });
        var gulgor = player.GetComponent<Animator>();

        // Intro: once grounded and the wait is over, Gulgor walks to the spot and is given back.
        player.GetComponent<PlayerMovement>().isGrounded = true;
        // 0.4 s is still inside the 0.5 s wait, so x has not changed.
        Host.RunSeconds(0.4f);
        Assert.Equal(0f, player.transform.position.x);
        // Eight more frames pass the wait, and Gulgor is then TRANSITIONING.
        Host.RunFrames(8);
        Assert.Equal(Player.PlayerStates.TRANSITIONING, player.pstate);
        Assert.True(Host.RunUntil(() => player.pstate == Player.PlayerStates.DONETRANSITIONING, 1f));
        // He stops between 2 and 2.1 and returns to the idle state.
        Assert.InRange(player.transform.position.x, 2f, 2.1f);
        Assert.True(gulgor.GetCurrentAnimatorStateInfo(0).IsName("gulgor_idle_"));

        // Devour: the mouth rises under Gulgor, bites once and leaves smoke on him for a moment.
        worm.InstantiateDevourAttack();
        var clone = Clones("DevourAttack").Single();
        // The copy rises from 10.5 below Gulgor, at his x.
        Assert.Equal(new Vector3(player.transform.position.x, -10.5f, 0), clone.transform.position);
        Host.RunFrames(2);
        // Moved onto Gulgor so the mouth's trigger reaches him.
        clone.transform.position = player.transform.position;
        Host.RunFrames(2);
        // 100 - 29 = 71: one bite deals 29.
        Assert.Equal(71f, player.health);
        // Exactly one active smoke copy, placed on Gulgor. Three frames later it is gone.
        var puff = Clones("Smoke").Single(s => s.activeSelf);
        Assert.Equal(player.transform.position, puff.transform.position);
        Host.RunFrames(3);
        Assert.False(puff.activeSelf);
        // The copy's own pooler holds one smoke copy.
        Assert.Equal(1, clone.GetComponent<ClonePooler>().minimumCloneCount);

        // Vacuum: pulls Gulgor toward 4 u right of it at 4 u/s and drains 10 health a second.
        clone.SetActive(false);
        vacuum.SetActive(true);
        Host.RunSeconds(1f);
        // The pull aims at -10 + 4 = -6. From 2 at 4 u/s, one second brings him to -2, short of
        // -6.
        Assert.Equal(-2f, player.transform.position.x, 1);
        // 71 - 10 = 61 after that second.
        Assert.Equal(61f, player.health, 0);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void BossSoundEventsPlayTheirClips()
    {
        // "Script:Method=clip index,...": each animation event on a fresh source.
        var table = new[] {
            "SwarmAudio:SwarmIdleSound=0,SwarmMoveSound=0,SwarmAttackSound=1",
            "WormAudio:StingSound=0,DiveUpSound=1,BiteSound=2,ReadySwirl=3,ActivateSwirl=4,WormBossDiveOrAppear=5,ThrownWormCast=6,WormDrool=7",
            "SpiderBossSounds:IdleSound=0,MovementSound=1,BitingSound=2,RappelingSound=3,SummonSound=4,WeaveSound=5,DeathSound=6",
            "SnakeBossSounds:IdleSound=0,TailWhipSound=1,BiteSound=2,SpraySound=3,ChargingSound=4,ChargeSound=5,StabSound=6,WindSound=7,SpitSound=8",
            "SnakeAudio:WalkingSound=0,TailWhipAttack=1,BiteAttack=2",
            "GolemSound:TransformingSound=0,WalkingSound=1,DeathSound=2,Idle=3,IsHitSound=4,PunchSound=5,KickSound=6",
            "BossGolemSounds:IdleSound=0,MoveSound=1,PunchSound=2,KickSound=3,DeathSound=4,hookSound=5,hammerSound=6,ThrowSound=7,CombiningSound=8,EatingSound=9",
            "BossGolemElementSounds:WaveSound=0" };
        MakePlayer();
        // Ten clips, clip0 to clip9, cover the highest index in the table, 9.
        var clips = Enumerable.Range(0, 10).Select(i => new AudioClip("clip" + i)).ToArray();
        foreach (var row in table)
        {
            // The script type is looked up by name in the assembly that defines Player. An unknown
            // name returns null and fails the test on type.Name.
            var type = typeof(Player).Assembly.GetType(row.Split(':')[0]);
            foreach (var ev in row.Split(':')[1].Split(','))
            {
                // A fresh object for every event, so one event's playback cannot count for
                // another.
                var go = Make(type.Name);
                var source = go.AddComponent<AudioSource>();
                go.AddComponent<Enemy>();
                var attack = go.AddComponent<EnemyAttack>();
                // The EnemyAttack component stays disabled, with playHittingSound set.
                attack.enabled = false;
                attack.playHittingSound = true;
                var script = go.AddComponent(type);
                // Single requires each sound script to have exactly one public AudioClip[] field,
                // and that field receives the shared clips.
                type.GetFields().Single(f => f.FieldType == typeof(AudioClip[])).SetValue(script, clips);
                // The event method is found by name and invoked with no arguments, as an animation
                // event without parameters would be.
                type.GetMethod(ev.Split('=')[0]).Invoke(script, null);
                // A clip counts as played if it went through exactly one one-shot, or else if it
                // is the source's current playing clip. Otherwise the result is null, which fails.
                var played = source.oneShots.Count > 0 ? source.oneShots.Single() : source.isPlaying ? source.clip : null;
                // "WormAudio:BiteSound=2", for instance, expects clips[2]. On failure the message
                // names the script and the event.
                Assert.True(played == clips[int.Parse(ev.Split('=')[1])], row.Split(':')[0] + "." + ev);
                // The object is switched off before the next event is tried.
                go.SetActive(false);
            }
        }

        // A falling cast plays its landing clip once, on touching the ground.
        GameObject cast = null;
        Host.Build(() =>
        {
            cast = Make("Boulder");
            // The cast starts at (20, 5), above the ground placed at (20, -1).
            cast.transform.position = new Vector3(20, 5, 0);
            cast.AddComponent<Animator>(); cast.AddComponent<AudioSource>();
            var check = Make("GroundCheck", cast);
            check.AddComponent<BoxCollider2D>().isTrigger = true;
            // A kinematic body on GroundCheck lets its trigger report contacts without falling.
            check.AddComponent<Rigidbody2D>().isKinematic = true;
            check.AddComponent<WormCastGroundChecker>();
            cast.AddComponent<WormCastAudio>().castClip = clips[0];
            Make("Ground").AddComponent<BoxCollider2D>().transform.position = new Vector3(20, -1, 0);
        });
        Host.RunFrames(2);
        // Lowered to y -0.5, so the check's box overlaps the ground's box.
        cast.transform.position = new Vector3(20, -0.5f, 0);
        Host.RunFrames(5);
        // Exactly one landing clip over five frames: it is not repeated while the check still
        // touches the ground.
        Assert.Equal(new[] { clips[0] }, cast.GetComponent<AudioSource>().oneShots);
        Assert.Empty(Host.Errors);
    }
}
