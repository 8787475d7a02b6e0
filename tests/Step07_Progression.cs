/*
 * Drives a level's progression systems through whole scenes: foes that fight and die, slime-token
 * drops and pickups, skill-tree flasks and valves, the power-up inventory, story items and the
 * in-game store. Private helpers build each scene piece the way a level holds it: handlers,
 * Gulgor, foes, token pools, and prefabs under an inactive holder. Each test writes an encrypted
 * save before building its scene. Scenes are built either once through Host.Build or as a
 * reloadable "level" through Level. Only the second kind can use SaveAndReload, which autosaves
 * and rebuilds the scene from that autosave. A reload makes new scene objects, so Gulgor, Data and
 * Tree() look them up on every use, while UnlockableSkill's static state carries over.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class Step07_Progression : GameTest
{
    public Step07_Progression()
    {
        // containersStartingCount is static, so it is reset here; xUnit constructs a fresh
        // instance of this class for every test, so this runs before each one.
        SlimeFilledBehavior.containersStartingCount = -1;
    }

    // ---------- scene pieces, built as a level holds them ----------

    /// <summary>A save the level loads: data and inventory files, encrypted, and PlayerPrefs pointing at them.</summary>
    string WriteSave(Data data, ItemData items = null)
    {
        // Both folders are created first because File.WriteAllBytes does not create missing
        // directories; the save goes in SavedGames and its inventory in Bulk.
        Directory.CreateDirectory(DataPath + "/SavedGames");
        Directory.CreateDirectory(DataPath + "/Bulk");
        string path = DataPath + "/SavedGames/SaveGame0.json";
        // inventory_path is set before the data is serialized further down, so the saved data file
        // records where its inventory lives.
        data.inventory_path = DataPath + "/Bulk/SaveGame_Objects0.json";
        // When no items are passed, an inventory with empty picked-up and not-spawnable lists is
        // written, so nothing starts out picked up or dead.
        items = items ?? new ItemData { item_picked_up = new string[0], not_spawnable = new string[0] };
        File.WriteAllBytes(data.inventory_path, Encryption.Encrypt(JsonUtility.ToJson(items)));
        File.WriteAllBytes(path, Encryption.Encrypt(JsonUtility.ToJson(data)));
        // The "dataPath" preference names the save to load; SaveAndReload later points it at the
        // autosave instead.
        PlayerPrefs.SetString("dataPath", path);
        return path;
    }

    /// <summary>
    /// Full health and energy and three lives. points fills totalAquiredPoints, the slime the skill
    /// tree and the store spend: NewData(150) leaves 50 after the 100-point axeChop1 flask.
    /// </summary>
    static Data NewData(float points = 0) => new Data { player_health = 100, player_energy = 100, player_numberOfLives = 3, totalAquiredPoints = points };

    /// <summary>The level's handlers: game data (loads the save), inventory, user data.</summary>
    static void MakeHandlers()
    {
        // Tags are set because objects here are looked up by tag, as the Data property and
        // SaveAndReload do with "GameDataHandler".
        var gd = Make("GameDataHandler"); gd.tag = "GameDataHandler";
        gd.AddComponent<GameData>(); gd.AddComponent<GameDataHandler>();
        var inv = Make("InventoryHandler").AddComponent<ConsumableItemButtonBehavior>();
        // Empty arrays give the inventory no buttons or panels; J19 puts in its own.
        inv.powerUpButtons = new GameObject[0]; inv.explanationPanels = new GameObject[0];
        var ud = Make("UserDataHandler"); ud.tag = "UserDataHandler"; ud.AddComponent<UserDataHandler>();
    }

    /// <summary>Gulgor as foes and pickups read him; his movement script is off (Step 6 runs it), its
    /// recorded state (grounded, facing, last input) set by the test.</summary>
    static Player MakePlayer(Vector3 at)
    {
        Make("stick", Make("DpadPanel"));
        Make("RespawnHandler");
        var p = Make("Player_Gulgor"); p.tag = "Player";
        // Eight plain parts fill child indices 0 to 7, so the Shadow made below lands at index 8
        // and MeleeHitBox at 9; J16_HitEffectsEyesAndGlow reads child 8 by index.
        for (int i = 0; i < 8; i++) Make("part" + i, p);
        var top = p.transform.GetChild(0).gameObject.AddComponent<BoxCollider2D>(); top.isTrigger = true; top.size = new Vector2(0.1f, 0.1f);
        // Kinematic, so physics forces do not move Gulgor and the tests place him by setting
        // transform.position.
        var rb = p.AddComponent<Rigidbody2D>(); rb.isKinematic = true;
        p.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 1f);
        p.AddComponent<Animator>(); p.AddComponent<SpriteRenderer>();
        var player = p.AddComponent<Player>();
        player.numberOfLives = Make("Lives").AddComponent<Text>();
        player.gulgorShadow = Make("Shadow", p);
        // Movement is disabled, so isGrounded and facingRight keep these values, and tests write
        // currentInput and lastHorizontalPos by hand.
        var pm = p.AddComponent<PlayerMovement>(); pm.enabled = false; pm.isGrounded = true; pm.facingRight = true;
        p.AddComponent<PlayerData>();
        var hit = Make("MeleeHitBox", p);
        // A 3 by 1 trigger centred on Gulgor, reaching 1.5 to either side: enough for a foe placed
        // at x 1 or one that has closed in below x 1.6.
        var hc = hit.AddComponent<BoxCollider2D>(); hc.isTrigger = true; hc.size = new Vector2(3f, 1f);
        hit.AddComponent<HitBox>().hitBoxType = HitBox.HitBoxType.PLAYER;
        // Left inactive so it deals no damage until Swing switches it on.
        hit.SetActive(false);
        p.transform.position = at;
        return player;
    }

    /// <summary>Swings Gulgor's melee hitbox once, as his attack animation does.</summary>
    static void Swing(Player player, float damage)
    {
        var hb = player.transform.Find("MeleeHitBox").GetComponent<HitBox>();
        // damage is a delegate; the lambda captures this swing's value.
        hb.damage = () => damage;
        // Armed before activation, so the box is already attacking on its first active frame.
        hb.initiateAttack = true;
        hb.gameObject.SetActive(true);
        // Three frames is the whole window for the hit; afterwards the box is switched off and
        // disarmed so later frames deal nothing more.
        Host.RunFrames(3);
        hb.gameObject.SetActive(false);
        hb.initiateAttack = false;
    }

    /// <summary>The drop emitter a dying foe copies (inactive, as a prefab).</summary>
    static GameObject MakeEmitterPrefab(bool withTokens)
    {
        var em = Prefab("SlimeEmitter");
        // Half a second of emission; J17 waits 1.2 s after the kill so the emitter has finished
        // before Gulgor walks over the tokens.
        em.AddComponent<ParticleSystem>().duration = 0.5f;
        if (withTokens)
        {
            var audio = Prefab("SlimeTokenAudio");
            audio.AddComponent<AudioSource>();
            var sta = audio.AddComponent<SlimeTokenAudio>();
            // J17 expects exactly one one-shot on this source, even though two tokens are picked
            // up together.
            sta.tokenClip = new AudioClip("token", 0.2f); sta.slimePickUpBehavior = new SlimeTokenPickupBehavior[0];
            // Only the token variant gets SlimeTokenBehavior, which J17 looks up to feed collision
            // events; the plain variant is particles only.
            em.AddComponent<SlimeTokenBehavior>().tokenAudio = audio;
        }
        return em;
    }

    /// <summary>
    /// Builds a pool of slime tokens: each token is a gravity-free body with a child "pickup"
    /// trigger holding SlimeTokenPickupBehavior. minimumCloneCount starts at count, and J17 shows
    /// it dropping as clones are taken out (3 to 1 after two tokens) and rising again as they
    /// return (back to 3).
    /// </summary>
    static ClonePooler MakeTokenPool(int count)
    {
        var token = Prefab("SlimeToken");
        token.AddComponent<PooledClone>(); token.AddComponent<SpriteRenderer>();
        token.AddComponent<Rigidbody2D>().gravityScale = 0;
        var pick = Make("pickup", token);
        pick.AddComponent<CircleCollider2D>().isTrigger = true;
        // pickupSize 2 is what each token adds: J17 starts at 10 points and ends at 14 after two
        // pickups.
        pick.AddComponent<SlimeTokenPickupBehavior>().pickupSize = 2;
        var pooler = Make("SlimeTokenPickupPooler").AddComponent<ClonePooler>();
        pooler.original = token.GetComponent<PooledClone>(); pooler.minimumCloneCount = count;
        return pooler;
    }

    /// <summary>
    /// Builds a walking foe with 30 health that starts idle. Its Detect trigger of radius 3 lets it
    /// notice Gulgor at the origin from x 2.5. The SpawnableUniqueID id is what the game data's
    /// notSpawnable list records on death, and maxSlimeTokenDrop 3 becomes the drop's maxParticles.
    /// </summary>
    static GameObject MakeEnemy(string id, Vector3 at, EnemyAttack.EnemyAttackPattern pattern, GameObject emitter)
    {
        var e = Make("Enemy_" + id); e.tag = "hostile";
        var en = e.AddComponent<Enemy>();
        en.eType = Enemy.EnemyType.WALKING; en.eState = Enemy.EnemyState.IDLE;
        // 30 health takes two 20-point swings: 30 − 20 = 10 after the first, dead after the
        // second.
        en.health = 30; en.moveSpeed = 2; en.moveSpeedModifier = 1; en.gapClose = 1f; en.distanceToPrepare = 2;
        en.rotationTimer = 1; en.distanceCovered = 1; en.deathTimer = 0.5f; en.hitDurationTimer = 0.3f;
        en.attackTimer = 0.5f; en.numberOfAttacks = 1; en.forceMove = 0.2f;
        var rb = e.AddComponent<Rigidbody2D>(); rb.gravityScale = 0;
        e.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
        e.AddComponent<Animator>(); e.AddComponent<AnimationClass>();
        e.AddComponent<SpawnableUniqueID>().uniqueID = id;
        // emitter is an inactive prefab from MakeEmitterPrefab; J16 finds the copy a dying foe
        // leaves as the only active ParticleSystem.
        var ctl = e.AddComponent<EnemyController>(); ctl.slimeEmitter = emitter; ctl.maxSlimeTokenDrop = 3;
        var atk = e.AddComponent<EnemyAttack>(); atk.enemyPattern = pattern;
        atk.chargeInitTimer = 0.5f; atk.launchTimer = 0.3f;
        var det = Make("Detect", e);
        var dc = det.AddComponent<CircleCollider2D>(); dc.isTrigger = true; dc.radius = 3;
        det.AddComponent<Detect>();
        var hb = Make("EnemyHitBox", e);
        // A 2 by 1 trigger that serves as the foe's own swing.
        var hc = hb.AddComponent<BoxCollider2D>(); hc.isTrigger = true; hc.size = new Vector2(2f, 1f);
        hb.AddComponent<HitBox>().hitBoxType = HitBox.HitBoxType.ENEMY;
        e.transform.position = at;
        return e;
    }

    /// <summary>A prefab: kept under an inactive holder, so it runs nothing itself while its copies start active.</summary>
    static GameObject Prefab(string name)
    {
        // Finds an existing "Prefabs" holder by name or makes one, then adds the new object under
        // it.
        var holder = Object.FindObjectsOfType<Transform>().FirstOrDefault(t => t.name == "Prefabs")?.gameObject;
        if (holder == null) { holder = Make("Prefabs"); }
        var go = Make(name, holder);
        // Deactivated after the child is added, so everything under the holder is inactive in the
        // hierarchy.
        holder.SetActive(false);
        return go;
    }

    /// <summary>Registers the level and loads it, so a reload rebuilds it as the game does.</summary>
    static void Level(System.Action build)
    {
        // The build delegate is stored under "level", so SceneManager.LoadScene("level") in
        // SaveAndReload runs it again for a fresh scene.
        Host.AddScene("level", build);
        Host.LoadFirstScene();
    }

    /// <summary>Autosaves (as a save point does), then loads the level again from that save.</summary>
    static void SaveAndReload()
    {
        // After AutoSave, "dataPath" is pointed at autosave_data.json under persistentDataPath, so
        // the reloaded level reads what was just saved and not the file WriteSave made.
        GameObject.FindGameObjectWithTag("GameDataHandler").GetComponent<GameDataHandler>().AutoSave();
        PlayerPrefs.SetString("dataPath", Application.persistentDataPath + "/SavedGames/autosave_data.json");
        SceneManager.LoadScene("level");
        // Three frames let the rebuilt level start and load its save before the caller checks it.
        Host.RunFrames(3);
    }

    /// <summary>
    /// Adds a ContextChanger that hides nothing and shows only the given canvases; J18 reaches the
    /// tree through canvasesToShow[0], and J20 passes none.
    /// </summary>
    static void Context(GameObject go, params Canvas[] show)
    {
        var ctx = go.AddComponent<ContextChanger>();
        ctx.widgetsToHide = new CanvasRenderer[0]; ctx.widgetsToShow = new CanvasRenderer[0];
        ctx.canvasesToHide = new Canvas[0]; ctx.canvasesToShow = show;
    }

    /// <summary>
    /// Looked up on every use, so after a reload it returns the rebuilt Gulgor.
    /// </summary>
    static Player Gulgor => GameObject.Find("Player_Gulgor").GetComponent<Player>();

    /// <summary>
    /// Also looked up on every use, by tag, for the same reason.
    /// </summary>
    static GameData Data => GameObject.FindGameObjectWithTag("GameDataHandler").GetComponent<GameData>();

    // ---------- jobs ----------

    [Fact]
    public void J16_RegularEnemy()
    {
        // A fresh save: zero points, no kills, nothing marked dead.
        WriteSave(NewData());
        Player player = null; GameObject enemy = null;
        Host.Build(() =>
        {
            MakeHandlers();
            player = MakePlayer(Vector3.zero);
            enemy = MakeEnemy("sewer_rat_1", new Vector3(2.5f, 0, 0), EnemyAttack.EnemyAttackPattern.NORMAL, MakeEmitterPrefab(false));
            // A total of 5, so the single kill in this test stays below it.
            Make("EnemyCounter").AddComponent<EnemyCounter>().totalNumberOfEnemies = 5;
        });
        var en = enemy.GetComponent<Enemy>();

        // Gulgor stands in the detection zone: the foe chases him, closes the gap and swings.
        Assert.True(Host.RunUntil(() => en.eState == Enemy.EnemyState.ATTACKING, 3f));
        // The foe starts at x 2.5, so being below 1.6 shows it moved left toward Gulgor.
        Assert.True(enemy.transform.position.x < 1.6f);
        Assert.True(enemy.GetComponent<Animator>().GetBool("attack"));
        // The animation event is fired by hand; four frames then let the foe's hit land, leaving
        // Gulgor at 90 of his 100.
        enemy.GetComponent<EnemyAttack>().OnAttack(); // the swing's animation event
        Host.RunFrames(4);
        Assert.Equal(90f, player.Health, 0);

        // Gulgor hits back: knockback and the damaged state, then a second hit kills it.
        Swing(player, 20);
        // 30 − 20 = 10 left after the first swing.
        Assert.Equal(10f, en.health);
        Assert.True(enemy.GetComponent<Animator>().GetBool("damaged"));
        // A positive x velocity pushes it away from Gulgor, who stands to its left.
        Assert.True(enemy.GetComponent<Rigidbody2D>().velocity.x > 0);
        // Half a second lets the damaged state run before the second swing.
        Host.RunSeconds(0.5f);
        Swing(player, 20);
        Assert.True(enemy.GetComponent<Animator>().GetBool("dead"));
        // The emitter prefab stays inactive under its holder, so the single active ParticleSystem
        // is the drop the death spawned.
        var drop = Object.FindObjectsOfType<ParticleSystem>().Single(p => p.gameObject.activeSelf);
        Assert.Equal(3, drop.maxParticles);

        // With deathTimer 0.5 s, one second is enough for the foe to be switched off, its id
        // recorded as not spawnable and the kill counted.
        Host.RunSeconds(1f);
        Assert.False(enemy.activeSelf);
        Assert.Contains("sewer_rat_1", Data.notSpawnable);
        Assert.Equal(1, Data.data.player_numberOfKilledEnemies);
        Assert.Empty(Host.Errors);
    }

    /// <summary>
    /// Runs with the in-game UI active and with it inactive; the 0.8 SFXvolume reaches the token
    /// sound only when it is active.
    /// </summary>
    [Theory]
    [InlineData(true)]
    [InlineData(false)] // a scene without the in-game UI: the pickup sound keeps its own volume
    public void J17_SlimeTokens(bool inGameUI)
    {
        // 10 points to start; two tokens worth 2 each bring this to 14.
        WriteSave(NewData(10));
        PlayerPrefs.SetFloat("SFXvolume", 0.8f);
        Player player = null; GameObject enemy = null; ClonePooler pooler = null;
        Host.Build(() =>
        {
            MakeHandlers();
            var dh = Make("DataHandler"); dh.tag = "DataHandler"; dh.AddComponent<DataHandler>();
            var ui = Make("Canvas_InGameUI"); ui.tag = "Canvas_InGameUI";
            // The SFX slider sits at child path 0/0/1/0, its mute toggle at the slider's child 3.
            var panel = Make("panel", Make("menu", ui)); Make("bgm", panel);
            var sfx = Make("sfx", panel);
            var slider = Make("slider", sfx).AddComponent<Slider>();
            // Three filler children s0 to s2 push the toggle to index 3 under the slider.
            for (int i = 0; i < 3; i++) Make("s" + i, slider.gameObject);
            Make("toggle", slider.gameObject).AddComponent<Toggle>();
            // Built first, then deactivated, so in the false case the UI exists but is inactive.
            ui.SetActive(inGameUI);
            player = MakePlayer(Vector3.zero);
            enemy = MakeEnemy("rat_2", new Vector3(1f, 0, 0), EnemyAttack.EnemyAttackPattern.NORMAL, MakeEmitterPrefab(true));
            pooler = MakeTokenPool(3);
        });
        Host.RunFrames(2);

        // 50 damage kills the 30-health foe with one swing.
        Swing(player, 50);
        var emitter = Object.FindObjectsOfType<SlimeTokenBehavior>().Single();
        // The particles land on the floor to the right: each collision spawns a pooled token.
        var ps = emitter.GetComponent<ParticleSystem>();
        // Collision events are queued by hand before OnParticleCollision is delivered with a floor
        // object; each event becomes one pooled token at its intersection.
        ps.collisionEvents.Add(new ParticleCollisionEvent { intersection = new Vector3(4, 0, 0) });
        ps.collisionEvents.Add(new ParticleCollisionEvent { intersection = new Vector3(4.2f, 0, 0) });
        Host.SendMessage(emitter.gameObject, "OnParticleCollision", Make("floor"));
        var tokens = Object.FindObjectsOfType<SlimeTokenPickupBehavior>().Where(t => t.gameObject.activeInHierarchy).ToList();
        Assert.Equal(2, tokens.Count);
        // Two of the pool's three tokens are out, so minimumCloneCount reads 3 − 2 = 1.
        Assert.Equal(1, pooler.minimumCloneCount);

        // After the emitter has run out, Gulgor walks over the tokens.
        Host.RunSeconds(1.2f);
        var audio = Object.FindObjectsOfType<SlimeTokenAudio>().Single();
        // x 4.1 lies between the tokens at 4 and 4.2, so both are collected.
        player.transform.position = new Vector3(4.1f, 0, 0);
        Host.RunFrames(3);
        Assert.Equal(14f, UnlockableSkill.RemainingAquiredPoints);
        Assert.Single(audio.GetComponent<AudioSource>().oneShots);
        // 0.8 from SFXvolume when the UI is active; otherwise the source keeps its volume of 1.
        Assert.Equal(inGameUI ? 0.8f : 1f, audio.GetComponent<AudioSource>().volume, 3);

        // The picked tokens go back to the pool.
        Host.RunSeconds(1f);
        // Each pickup's parent is its pooled token, and an inactive token has gone back to the
        // pool.
        Assert.All(tokens, t => Assert.False(t.transform.parent.gameObject.activeSelf));
        Assert.Equal(3, pooler.minimumCloneCount);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void J18_SkillTree()
    {
        // 150 points, of which the axeChop1 flask spends 100.
        WriteSave(NewData(150));
        Level(() =>
        {
            MakeHandlers();
            MakePlayer(Vector3.zero);
            var apparatus = Make("UpgradeApparatus");
            apparatus.AddComponent<Animator>();
            var tree = Make("SkillTreeCanvas");
            tree.AddComponent<Canvas>();
            tree.AddComponent<LevelUpSystem>().stuffToDragAlong = Make("content", tree);
            Context(apparatus, tree.GetComponent<Canvas>());
            var pad = Make("pad", apparatus);
            pad.AddComponent<BoxCollider2D>().isTrigger = true;
            var upgrade = pad.AddComponent<UpgradeApparatusController>();
            upgrade.gulgorReposition = Make("reposition", apparatus).transform;
            pad.AddComponent<LaboratoryButtonDisabler>().buttonToBeDisabled.Add(Make("labButton").AddComponent<Button>());
            var cam = Make("LevelUpCamera"); cam.SetActive(false);
            Make("handler", tree).AddComponent<SkillTreeHandler>().levelUpSystemCamera = cam.AddComponent<Camera>();
            // A single flask, for the skill "axeChop1".
            MakeFlask("axeChop1", tree);
            var counter = Make("counter", tree).AddComponent<SlimeTokenCounterBehavior>();
            counter.collectedSlime = Make("c", tree).AddComponent<Text>();
            counter.allocatedSlime = Make("a", tree).AddComponent<Text>();
            counter.balanceSlime = Make("b", tree).AddComponent<Text>();
        });
        Host.RunFrames(3);
        var tree = Object.FindObjectsOfType<ContextChanger>().Single().canvasesToShow[0].gameObject;
        Assert.False(tree.activeSelf); // the tree loads its flasks, then hides
        var upgrade = Object.FindObjectsOfType<UpgradeApparatusController>().Single();
        var animator = upgrade.GetComponentInParent<Animator>();

        // Gulgor stands on the pad and presses down: the apparatus plays its access clip, then opens the tree.
        Assert.True(upgrade.isInside);
        // Movement is disabled, so the down press is written straight into currentInput.
        Gulgor.GetComponent<PlayerMovement>().currentInput = PlayerMovement.LastInput.DOWN;
        Host.RunFrames(2);
        Assert.Equal(Player.PlayerStates.TRANSITIONING, Gulgor.pstate);
        Assert.True(animator.GetBool("access"));
        // Once the access clip has played and 1.1 s have passed, the tree is open and the game is
        // paused.
        animator.Play("apparatus_access");
        Host.RunSeconds(1.1f);
        Assert.True(tree.activeSelf);
        Assert.Equal(0f, Time.timeScale);

        // The flask pours while the game is paused, spending the points on its skill.
        var flask = tree.GetComponentInChildren<SlimeFilledRoundFlaskBehavior>();
        Assert.True(flask.pouringSlime.GetBool("isPouring"));
        flask.pouringSlime.Play("roundFlaskPouringSlime");
        // 100 frames are run while Time.timeScale is 0.
        Host.RunFrames(100);
        Assert.True(UnlockableSkill.allUnlockableSkills["axeChop1"].IsComplete);
        // 150 − 100 = 50, within 0.01.
        Assert.Equal(50f, UnlockableSkill.RemainingAquiredPoints, 2);
        Assert.False(flask.pouringSlime.GetBool("isPouring"));
        // The balance is printed after "Left: " as seven zero-padded digits, so 50 becomes
        // 0000050.
        Assert.Equal("Left: 0000050", tree.GetComponentInChildren<SlimeTokenCounterBehavior>().balanceSlime.text);

        // Closing the tree restores the game and Gulgor.
        upgrade.DoneWithUpgrade();
        Host.RunFrames(1);
        // After DoneWithUpgrade, the NoTransition clip is played and two more frames let the tree
        // close.
        animator.Play("NoTransition");
        Host.RunFrames(2);
        Assert.False(tree.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(Player.PlayerStates.DONETRANSITIONING, Gulgor.pstate);

        // The filled flask is saved and the skill restored on load.
        UnlockableSkill.allUnlockableSkills["axeChop1"].currentPoints = 0;
        SaveAndReload();
        Assert.True(UnlockableSkill.allUnlockableSkills["axeChop1"].IsComplete);
        Assert.Equal(50f, UnlockableSkill.RemainingAquiredPoints, 2);
        Assert.Empty(Host.Errors);
    }

    /// <summary>
    /// Builds a round flask for the named skill under parent: a slime image with wave and lower
    /// layers, a glass transform, a pour animator and two empty connection lists. The object takes
    /// the skill's name, which the tests use to find flasks and to match them with
    /// allUnlockableSkills keys.
    /// </summary>
    static SlimeFilledRoundFlaskBehavior MakeFlask(string skill, GameObject parent)
    {
        var f = Make(skill, parent);
        var slime = Make("slime", f);
        Make("slime", Make("wave", slime)).AddComponent<Image>();
        Make("lowerSlime", slime).AddComponent<Image>();
        var flask = f.AddComponent<SlimeFilledRoundFlaskBehavior>();
        flask.slimeImage = slime; flask.glass = Make("glass", f).transform;
        flask.pouringSlime = Make("pour", f).AddComponent<Animator>();
        // The connection lists start empty, not null.
        flask.childConnections = new System.Collections.Generic.List<SlimeFilledBehavior>();
        flask.parentConnections = new System.Collections.Generic.List<SlimeFilledBehavior>();
        return flask;
    }

    [Fact]
    public void J18_ValveOpensItsBranchAndTheScreenHidesWhileItPours()
    {
        // 300 points: axeChop1 takes 100 and axeChop2 takes 200, so both fill and leave 0, and
        // draining axeChop2 alone returns 200.
        WriteSave(NewData(300));
        Level(() =>
        {
            MakeHandlers();
            MakePlayer(Vector3.zero);
            // Kept under an active "UI" parent so that Tree() can reach it with transform.Find
            // once it has hidden itself; GameObject.Find does not return inactive objects.
            var tree = Make("SkillTreeCanvas", Make("UI"));
            tree.AddComponent<Canvas>();
            tree.AddComponent<LevelUpSystem>().stuffToDragAlong = Make("content", tree);
            var cam = Make("LevelUpCamera"); cam.SetActive(false);
            Make("handler", tree).AddComponent<SkillTreeHandler>().levelUpSystemCamera = cam.AddComponent<Camera>();
            // axeChop1 -> valve -> axeChop2, each nested under the container above it.
            var valve = Make("valve1", MakeFlask("axeChop1", tree).gameObject);
            Make("lever", valve).AddComponent<Animator>();
            var v = valve.AddComponent<SlimeFilledValveBehavior>();
            v.childConnections = new System.Collections.Generic.List<SlimeFilledBehavior>();
            v.parentConnections = new System.Collections.Generic.List<SlimeFilledBehavior>();
            MakeFlask("axeChop2", valve);
            Make("showButton", tree).AddComponent<LevelUpSystemShowUnshow>().itemsToShowUnshow = tree.GetComponent<Canvas>();
        });
        Host.RunFrames(3);
        // Looked up again after the reload, when the old tree is gone.
        GameObject Tree() => GameObject.Find("UI").transform.Find("SkillTreeCanvas").gameObject;
        var tree = Tree();
        SlimeFilledRoundFlaskBehavior Flask(string n) => tree.GetComponentsInChildren<SlimeFilledRoundFlaskBehavior>().Single(f => f.name == n);
        var skills = UnlockableSkill.allUnlockableSkills;

        // The tree opens: the first flask fills; the one behind the shut valve stays empty.
        tree.SetActive(true);
        Flask("axeChop1").pouringSlime.Play("roundFlaskPouringSlime");
        // Both pour clips are played, but only axeChop1 gets slime while the valve is shut.
        Flask("axeChop2").pouringSlime.Play("roundFlaskPouringSlime");
        var valve = tree.GetComponentInChildren<SlimeFilledValveBehavior>();
        Host.RunFrames(110);
        Assert.True(skills["axeChop1"].IsComplete);
        // Nothing passes the shut valve, so axeChop2 stays at 0.
        Assert.Equal(0f, skills["axeChop2"].CurrentPoints);
        Assert.False(Flask("axeChop2").pouringSlime.GetBool("isPouring"));

        // The valve turned on passes the slime on; hiding the screen leaves the flask pouring.
        valve.Turn();
        Assert.True(valve.transform.Find("lever").GetComponent<Animator>().GetBool("isTurnedOn"));
        // Twenty frames after the valve opens, slime is flowing on into axeChop2.
        Host.RunFrames(20);
        Assert.True(Flask("axeChop2").pouringSlime.GetBool("isPouring"));
        var show = tree.GetComponentInChildren<LevelUpSystemShowUnshow>();
        // Only the Canvas component is disabled, not the GameObject, so the flask keeps pouring
        // while the screen is hidden.
        show.ShowUnshow();
        Assert.False(tree.GetComponent<Canvas>().enabled);
        Host.RunFrames(100);
        Assert.True(skills["axeChop2"].IsComplete);
        // 300 − 100 − 200 = 0.
        Assert.Equal(0f, UnlockableSkill.RemainingAquiredPoints, 2);
        show.ShowUnshow();
        Assert.True(tree.GetComponent<Canvas>().enabled);

        // The open valve is saved; draining its branch closes it and hands back only that branch's points.
        tree.SetActive(false);
        SaveAndReload();
        tree = Tree();
        tree.SetActive(true);
        valve = tree.GetComponentInChildren<SlimeFilledValveBehavior>();
        // The open valve comes back from the save.
        Assert.True(valve.isTurnedOn);
        // Drains the valve together with everything below it, that is, the axeChop2 branch.
        valve.DrainIncludingChildren(true);
        Host.RunFrames(5);
        Assert.False(valve.isTurnedOn);
        Assert.Equal(0f, skills["axeChop2"].CurrentPoints);
        Assert.True(skills["axeChop1"].IsComplete);
        // Only axeChop2's 200 points return: 0 + 200 = 200, and axeChop1 stays complete.
        Assert.Equal(200f, UnlockableSkill.RemainingAquiredPoints, 2);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void J19_InventoryAndPowerUps()
    {
        // One nappy already in stock from the save, so picking one up makes 2.
        var data = NewData(); data.pickup_nappy = 1;
        WriteSave(data);
        Level(() =>
        {
            MakeHandlers();
            MakePlayer(Vector3.zero);
            var pu = Make("nappy_pickup"); pu.tag = "powerup";
            pu.AddComponent<ObjectUniqueID>().uniqueID = "lab_nappy_1";
            pu.AddComponent<Animator>(); pu.AddComponent<AudioSource>(); pu.AddComponent<SpriteRenderer>();
            pu.AddComponent<BoxCollider2D>().isTrigger = true;
            var power = pu.AddComponent<PowerUp>();
            power.powerUpType = PowerUp.PowerUpType.nappy; power.pickupClip = new AudioClip("pick"); power.pickUpEffects = new GameObject[0];
            // At x 3, where Gulgor is moved to collect it.
            pu.transform.position = new Vector3(3, 0, 0);
            // The inventory: the nappy button, dragged onto Gulgor's portrait to be eaten.
            var inv = GameObject.Find("InventoryHandler").GetComponent<ConsumableItemButtonBehavior>();
            var canvas = Make("InventoryCanvas");
            // The UI camera at z −10 is used later to turn a world point into the screen point of
            // the drag.
            var cam = Make("UICamera").AddComponent<Camera>(); cam.transform.position = new Vector3(0, 0, -10);
            canvas.AddComponent<Canvas>().worldCamera = cam; canvas.AddComponent<CanvasGroup>();
            var button = Make("nappy", canvas);
            button.AddComponent<RectTransform>(); button.AddComponent<Image>(); button.AddComponent<Button>();
            // icon is child 0 and count child 1; the stock text is read through GetChild(1).
            Make("icon", button); Make("count", button).AddComponent<Text>();
            var panel = Make("Panel_nappy", canvas);
            inv.powerUpButtons = new[] { button }; inv.explanationPanels = new[] { panel };
            var drag = button.AddComponent<InventoryDraggable>();
            drag.mainCanvas = canvas.GetComponent<Canvas>(); drag.rectThis = button.GetComponent<RectTransform>();
            drag.imageHolder = Make("holder", canvas).AddComponent<Image>(); Make("text", drag.imageHolder.gameObject).AddComponent<Text>();
            drag.effectAnimator = Make("effect", canvas).AddComponent<Animator>();
            var sound = Make("sound", canvas); sound.AddComponent<AudioSource>();
            drag.effectButton = sound.AddComponent<ButtonAudio>();
            drag.selector = Make("selector", button);
            drag.inventoryHandler = inv;
            // The portrait sits at (3, 2); the drag ends on the screen point of (3.2, 2.1), just
            // beside it.
            var target = Make("portrait", canvas).AddComponent<RectTransform>(); target.position = new Vector3(3, 2, 0);
            drag.targetRect = target;
            var note = Make("lab_note"); note.AddComponent<BoxCollider2D>().isTrigger = true;
            note.AddComponent<ObjectUniqueID>().uniqueID = "lab_note_1"; note.AddComponent<GenericPickedUpItem>();
            // At x 6, past the nappy, so the two pickups happen separately.
            note.transform.position = new Vector3(6, 0, 0);
        });
        Host.RunFrames(2);
        var button = GameObject.Find("nappy");

        // Gulgor walks onto the nappy: it goes into the stock and dissolves into him.
        Gulgor.transform.position = new Vector3(3, 0, 0);
        Host.RunFrames(2);
        // 1 from the save + 1 picked up = 2.
        Assert.Equal(2, Gulgor.stockedPowerUps["nappy"].stock);
        Assert.Equal("2", button.transform.GetChild(1).GetComponent<Text>().text);
        var pickup = GameObject.Find("nappy_pickup");
        Assert.True(pickup.GetComponent<Animator>().GetBool("Dissolve"));
        // The Dissolve clip is played by hand; 1.1 s later the pickup is inactive.
        pickup.GetComponent<Animator>().Play("Dissolve");
        Host.RunSeconds(1.1f);
        Assert.False(pickup.activeSelf);

        // Dragged onto the portrait, one nappy is eaten: 25 health plus 20 % of 100.
        Gulgor.Health = 20;
        var drag = button.GetComponent<InventoryDraggable>();
        var cam = GameObject.Find("UICamera").GetComponent<Camera>();
        // Select, begin, drag and release are called in the order a pointer produces them.
        drag.Select(new PointerEventData());
        drag.BeginDrag(new PointerEventData());
        drag.OnDrag(new PointerEventData { position = cam.WorldToScreenPoint(new Vector3(3.2f, 2.1f, 0)) });
        drag.OnRelease(new PointerEventData());
        Assert.Equal(65f, Gulgor.Health, 1);
        // One eaten: 2 − 1 = 1.
        Assert.Equal(1, Gulgor.stockedPowerUps["nappy"].stock);
        Assert.Single(GameObject.Find("sound").GetComponent<AudioSource>().oneShots);

        // Walking past the note picks it up (GenericPickedUpItem queues its id).
        Gulgor.transform.position = new Vector3(6, 0, 0);
        Host.RunFrames(2);
        Assert.Contains("lab_note_1", Data.itemToBeProcessed);

        // After a save and load the nappy and the note stay picked and the stock is kept.
        SaveAndReload();
        // After the reload neither the nappy pickup nor the note is found in the scene.
        Assert.False(GameObject.FindObjectsOfType<PowerUp>().Any());
        Assert.False(GameObject.FindObjectsOfType<GenericPickedUpItem>().Any());
        Assert.Equal(1, Gulgor.stockedPowerUps["nappy"].stock);
        Assert.Empty(Host.Errors);
    }

    /// <summary>
    /// Builds a story item of the given type at x 3 and a black widget for it. The widget is
    /// assigned through reflection to PlayerData's field named "Widget" plus itemType, so itemType
    /// must match such a public field exactly; for any other name GetField returns null and the
    /// SetValue call throws.
    /// </summary>
    static void StoryLevel(string itemType)
    {
        MakeHandlers();
        var player = MakePlayer(Vector3.zero);
        var widget = Make("Widget_" + itemType).AddComponent<Image>(); widget.gameObject.AddComponent<StoryItemWidget>();
        widget.color = Color.black;
        typeof(PlayerData).GetField("Widget" + itemType).SetValue(player.GetComponent<PlayerData>(), widget.GetComponent<StoryItemWidget>());
        var item = Make("StoryItem");
        Make("visual", item);
        item.AddComponent<AudioSource>(); item.AddComponent<BoxCollider2D>().isTrigger = true;
        // itemType decides which collected flag and widget the pickup updates.
        var story = item.AddComponent<StoryItem>(); story.itemType = itemType; story.pickUpClip = new AudioClip("story");
        item.transform.position = new Vector3(3, 0, 0);
    }

    [Fact]
    public void J20_StoryItems()
    {
        WriteSave(NewData());
        Level(() =>
        {
            StoryLevel("AIUnitIO");
            var dialog = Make("StoryDialog").AddComponent<Canvas>();
            var trig = Make("DiscoveryTrigger");
            trig.AddComponent<BoxCollider2D>().isTrigger = true;
            // A ContextChanger with no canvases; the dialog canvas goes to the trigger itself.
            Context(trig);
            trig.AddComponent<StoryItemDiscoveryTrigger>().cutsceneDialog = dialog;
            trig.transform.position = new Vector3(6, 0, 0);
        });
        Host.RunFrames(2);
        var widget = GameObject.Find("Widget_AIUnitIO").GetComponent<Image>();
        // The widget stays black until the item is collected.
        Assert.Equal(Color.black, widget.color);

        // Gulgor picks up the chip: recorded, its widget lit, the item gone after its sound.
        Gulgor.transform.position = new Vector3(3, 0, 0);
        Host.RunFrames(2);
        Assert.True(Gulgor.GetComponent<PlayerData>().HasCollectedAIUnitIO);
        // The game data records it as storyItem_AIChip.
        Assert.True(Data.data.storyItem_AIChip);
        Assert.Equal(Color.white, widget.color);
        Assert.Single(GameObject.Find("StoryItem").GetComponent<AudioSource>().oneShots);
        // 0.6 s after its sound, the item is gone from the scene.
        Host.RunSeconds(0.6f);
        Assert.False(GameObject.FindObjectsOfType<StoryItem>().Any());

        // Walking on, he finds the discovery spot: the game pauses on its dialog.
        Gulgor.transform.position = new Vector3(6, 0, 0);
        Host.RunFrames(2);
        Assert.True(GameObject.Find("StoryDialog").activeSelf);
        Assert.True(Gulgor.dialogAreOn);
        Assert.Equal(0f, Time.timeScale);

        // Time.timeScale is global and is still 0 from the dialog, so it is set back before the
        // reload so the rebuilt level runs.
        Time.timeScale = 1;
        SaveAndReload();
        Assert.False(GameObject.FindObjectsOfType<StoryItem>().Any());
        Assert.Equal(Color.white, GameObject.Find("Widget_AIUnitIO").GetComponent<Image>().color);
        Assert.Empty(Host.Errors);
    }

    /// <summary>
    /// Builds one store row under parent: icon, name, slider, count and price text in that order,
    /// with its price per unit and consumable type. The slider's value is the number to buy, which
    /// SetCount changes.
    /// </summary>
    static InGameStoreOption StoreRow(GameObject parent, string item, InGameStoreOption.ConsummableType type, float price)
    {
        var row = Make(item + "Row", parent);
        Make("icon", row); Make("name", row).AddComponent<Text>().text = item;
        var opt = row.AddComponent<InGameStoreOption>();
        opt.countSlider = Make("slider", row).AddComponent<Slider>();
        opt.textCount = Make("count", row).AddComponent<Text>();
        opt.textSlimePrice = Make("price", row).AddComponent<Text>();
        opt.consummablePrice = price; opt.consummableType = type;
        return opt;
    }

    /// <summary>
    /// Uses Host.Build, not Level, so the store tests cannot reload. Two rows: bones at 10 points
    /// each and cigarettes at 5.
    /// </summary>
    InGameStoreManager BuildStore(float points)
    {
        WriteSave(NewData(points));
        InGameStoreManager store = null;
        Host.Build(() =>
        {
            MakeHandlers();
            MakePlayer(Vector3.zero);
            store = Make("InGameStoreManager").AddComponent<InGameStoreManager>();
            var panel = Make("StorePanel");
            StoreRow(panel, "Bones", InGameStoreOption.ConsummableType.BONES, 10);
            StoreRow(panel, "Cigarette", InGameStoreOption.ConsummableType.CIG, 5);
        });
        Host.RunFrames(2);
        return store;
    }

    /// <summary>
    /// The store sees the new count only after a frame has run, so each caller runs one before
    /// checking.
    /// </summary>
    static void SetCount(string item, float count) => GameObject.Find(item + "Row").GetComponent<InGameStoreOption>().countSlider.value = count;

    [Fact]
    public void J21_InGameSlimeStore()
    {
        var store = BuildStore(100);

        // Three bones and two cigarettes: the rows add up the cost against the points held.
        SetCount("Bones", 3); SetCount("Cigarette", 2);
        Host.RunFrames(1);
        // 3 × 10 + 2 × 5 = 40, and 100 − 40 = 60.
        Assert.Equal(40f, store.slimeCost);
        Assert.Equal(60f, store.newSlimePoints);

        store.Buy();
        Host.RunFrames(2);
        Assert.Equal(60f, UnlockableSkill.RemainingAquiredPoints);
        // The stock keys are lower-case, unlike the row names.
        Assert.Equal(3, Gulgor.stockedPowerUps["bones"].stock);
        Assert.Equal(2, Gulgor.stockedPowerUps["cigarette"].stock);
        // Every row is reset.
        Assert.Equal(0f, store.slimeCost);
        Assert.Equal(0f, GameObject.Find("BonesRow").GetComponent<InGameStoreOption>().countSlider.value);
        Assert.Equal("0", GameObject.Find("CigaretteRow").GetComponent<InGameStoreOption>().textCount.text);
        Assert.Empty(Host.Errors);
    }

    // ---------- rules the jobs rest on ----------

    [Fact]
    public void EnemyCounter_TwoKillsInOneFrameStillReachTheTotal()
    {
        WriteSave(NewData());
        var foes = new Enemy[3];
        Host.Build(() =>
        {
            MakeHandlers();
            // Three foes with 10 health each, against a counter total of 1.
            for (int i = 0; i < 3; i++) (foes[i] = Make("foe" + i).AddComponent<Enemy>()).health = 10;
            Make("EnemyCounter").AddComponent<EnemyCounter>().totalNumberOfEnemies = 1;
        });
        // Signed in before the kills, so achievement progress shows up in Social.progress.
        Social.SetSignedIn(true);
        Host.RunFrames(1);
        foes[0].health = 0; foes[2].health = 0; // two foes fall to one blow
        Host.RunFrames(2);
        // Both deaths count, even though they happen in the same frame.
        Assert.Equal(2, Data.data.player_numberOfKilledEnemies);
        // Two kills against a total of 1 still report completion as 100.
        Assert.Equal(100d, Social.progress["ACHIEVEMENT_ID_PLACEHOLDER"]);
    }

    // A level without the game data handler still counts kills, tracks its sections and hides the tree.
    [Fact]
    public void Level_WithoutGameData_CountsKillsTracksSectionsAndHidesTheTree()
    {
        // No save and no handlers: this scene has no game data handler.
        Enemy foe = null; EnemyCounter counter = null; LevelHandler levels = null; GameObject tree = null;
        Host.Build(() =>
        {
            var gulgor = Make("Player_Gulgor");
            (foe = Make("foe").AddComponent<Enemy>()).health = 10;
            (counter = Make("EnemyCounter").AddComponent<EnemyCounter>()).totalNumberOfEnemies = 1;
            var lh = Make("LevelHandler");
            levels = lh.AddComponent<LevelHandler>();
            levels.targetsToTrack = new System.Collections.Generic.List<Transform>();
            // Two sections centred at x 0 and 20, each spanning ±10 between its LeftEnd and
            // RightEnd: section 0 covers −10 to 10 and section 1 covers 10 to 30.
            levels.levels = new[] { 0, 20 }.Select(x =>
            {
                var limit = Make("StageLimit", Make("Level" + x, lh));
                Make("LeftEnd", limit).transform.position = new Vector3(x - 10, 0, 0);
                Make("RightEnd", limit).transform.position = new Vector3(x + 10, 0, 0);
                return limit.transform.parent.gameObject;
            }).ToArray();
            var cam = Make("Main Camera"); cam.tag = "MainCamera"; cam.AddComponent<Camera>();
            var follow = cam.AddComponent<FollowCamera>();
            // The camera follows Gulgor, with both of its ends pinned to his transform.
            follow.target = gulgor.transform; follow.leftEnd = follow.rightEnd = gulgor.transform;
            tree = Make("SkillTreeCanvas");
            var treeCam = Make("LevelUpCamera"); treeCam.SetActive(false);
            Make("handler", tree).AddComponent<SkillTreeHandler>().levelUpSystemCamera = treeCam.AddComponent<Camera>();
            var tube = Make("tube", tree).AddComponent<SlimeFilledBehavior>();
            tube.slimeImage = Make("slime", tube.gameObject); tube.glass = Make("glass", tube.gameObject).transform;
            tube.childConnections = new System.Collections.Generic.List<SlimeFilledBehavior>();
            tube.parentConnections = new System.Collections.Generic.List<SlimeFilledBehavior>();
        });
        Host.RunFrames(2);
        foe.health = 0;
        // x 20 lies in section 1 (10 to 30), so activeLevel should become 1.
        GameObject.Find("Player_Gulgor").transform.position = new Vector3(20, 0, 0);
        Host.RunFrames(3);
        Assert.Equal(1, counter.numberOfKilled);
        Assert.Equal(1, levels.activeLevel);
        Assert.False(tree.activeSelf);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ChargingEnemy_HoldsItsWindUpThenCharges()
    {
        WriteSave(NewData());
        GameObject foe = null;
        Host.Build(() =>
        {
            MakeHandlers();
            MakePlayer(Vector3.zero);
            foe = MakeEnemy("boar_1", new Vector3(2, 0, 0), EnemyAttack.EnemyAttackPattern.CHARGING, MakeEmitterPrefab(false));
            foe.GetComponent<Enemy>().attackTimer = 0.3f; // cooldown shorter than the 0.5 s wind-up
        });
        var en = foe.GetComponent<Enemy>(); var atk = foe.GetComponent<EnemyAttack>();
        Assert.True(Host.RunUntil(() => en.eState == Enemy.EnemyState.ATTACKING, 3f));
        // Timing starts when the foe enters ATTACKING.
        float start = Time.time;
        Assert.True(Host.RunUntil(() => atk.launchState, 2f));
        // The launch comes 0.45 to 0.6 s later, which matches the 0.5 s chargeInitTimer wind-up
        // and not the shorter 0.3 s attackTimer.
        Assert.InRange(Time.time - start, 0.45f, 0.6f);
        Assert.True(foe.GetComponent<Animator>().GetBool("charging"));
        Assert.True(foe.transform.Find("EnemyHitBox").gameObject.activeSelf);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void SlimeToken_ReturnedFromWaterLivesItsFullTimeWhenReused()
    {
        ClonePooler pooler = null;
        Host.Build(() =>
        {
            pooler = MakeTokenPool(1);
            var water = Make("Water"); water.tag = "Water";
            water.AddComponent<BoxCollider2D>().isTrigger = true;
            water.transform.position = new Vector3(10, 0, 0);
        });
        Host.RunFrames(1);
        // The pool holds one token, so this takes the only one.
        var token = pooler.AquireFromPool();
        // The token is out for 3 s before it reaches the water.
        Host.RunSeconds(3f);
        token.transform.position = new Vector3(10, 0, 0); // it slides into the water
        Host.RunFrames(2);
        // Touching the water sends it back to the pool.
        Assert.False(token.activeSelf);

        // With a single clone in the pool, the same object comes back.
        Assert.Same(token, pooler.AquireFromPool());
        token.transform.position = Vector3.zero;
        Host.RunSeconds(3f);
        Assert.True(token.activeSelf);
        Host.RunSeconds(2.1f);
        // Still active 3 s after reuse and gone by 5.1 s, so its lifetime started again on reuse
        // instead of counting the 3 s spent before the water.
        Assert.False(token.activeSelf);
    }

    [Fact]
    public void Enemy_RememberedAsDeadAfterReload()
    {
        WriteSave(NewData());
        Level(() =>
        {
            MakeHandlers();
            MakePlayer(Vector3.zero);
            MakeEnemy("rat_9", new Vector3(1, 0, 0), EnemyAttack.EnemyAttackPattern.NORMAL, MakeEmitterPrefab(false));
        });
        Host.RunFrames(2);
        // 50 damage kills the 30-health rat with one swing.
        Swing(Gulgor, 50);
        Host.RunSeconds(1f);
        Assert.Contains("rat_9", Data.notSpawnable);

        SaveAndReload();
        Host.RunSeconds(1f);
        // No Enemy exists in the rebuilt scene, so the dead rat stays gone.
        Assert.False(GameObject.FindObjectsOfType<Enemy>().Any());
        // Full health a second after the reload shows that nothing attacked Gulgor.
        Assert.Equal(100f, Gulgor.Health, 0);
        Assert.Empty(Host.Errors);
    }

    /// <summary>
    /// 99.8 is 0.2 short of axeChop1's 100 and still completes the skill; 99.7 is 0.3 short and
    /// does not, so the cut-off lies between them.
    /// </summary>
    [Theory]
    [InlineData(99.8f, true)]
    [InlineData(99.7f, false)]
    public void SkillTree_FlaskCompletesItsSkillWithinAQuarterPoint(float points, bool complete)
    {
        WriteSave(NewData(points));
        SlimeFilledRoundFlaskBehavior flask = null;
        Host.Build(() => { MakeHandlers(); MakePlayer(Vector3.zero); flask = MakeFlask("axeChop1", Make("SkillTreeCanvas")); });
        Host.RunFrames(1);
        flask.pouringSlime.Play("roundFlaskPouringSlime");
        // 120 frames are enough to spend every point the save holds.
        Host.RunFrames(120);
        // The points ran out before the flask was full: it stops pouring.
        Assert.Equal(0f, UnlockableSkill.RemainingAquiredPoints, 3);
        // The flask is not full in either case; only whether the skill counts as complete differs.
        Assert.False(flask.IsFull);
        Assert.False(flask.pouringSlime.GetBool("isPouring"));
        Assert.Equal(complete, UnlockableSkill.allUnlockableSkills["axeChop1"].IsComplete);
    }

    [Fact]
    public void InGameStore_BuysNothingBeyondThePointsHeld()
    {
        var store = BuildStore(100);
        SetCount("Bones", 11);
        Host.RunFrames(1);
        // 11 × 10 = 110 against 100 gives −10.
        Assert.Equal(-10f, store.newSlimePoints);
        store.Buy();
        Host.RunFrames(2);
        // Buying with a negative balance changes nothing: the points and stock stay, and the cost
        // is not reset.
        Assert.Equal(100f, UnlockableSkill.RemainingAquiredPoints);
        Assert.Equal(0, Gulgor.stockedPowerUps["bones"].stock);
        Assert.Equal(110f, store.slimeCost);
    }

    [Fact]
    public void StoryItem_MotherBoardKeptAfterReload()
    {
        WriteSave(NewData());
        // Reuses StoryLevel with the motherboard type, so its widget field is
        // WidgetOverrideChipMotherBoard.
        Level(() => StoryLevel("OverrideChipMotherBoard"));
        Host.RunFrames(2);
        Gulgor.transform.position = new Vector3(3, 0, 0);
        // One second covers the pickup and the item's removal.
        Host.RunSeconds(1f);
        SaveAndReload();
        Assert.True(Gulgor.GetComponent<PlayerData>().HasCollectedOverrideChipMotherBoard);
        Assert.False(GameObject.FindObjectsOfType<StoryItem>().Any());
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void J16_SpiderDropsOnAThreadAndBites()
    {
        WriteSave(NewData());
        SpiderSpawner nest = null;
        Host.Build(() =>
        {
            MakeHandlers();
            MakePlayer(Vector3.zero);
            // The spider is a stationary foe kept as a prefab with its controller disabled; the
            // nest makes a copy of it.
            var spider = Prefab("Spider");
            var en = spider.AddComponent<Enemy>(); en.eType = Enemy.EnemyType.STATIONARY; en.prevState = Enemy.EnemyState.IDLE; en.rotationTimer = 1; en.deathTimer = 0.5f; en.hitDurationTimer = 1;
            var rb = spider.AddComponent<Rigidbody2D>(); rb.isKinematic = true; rb.gravityScale = 0;
            spider.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
            spider.AddComponent<Animator>(); spider.AddComponent<AnimationClass>(); spider.AddComponent<SpawnableUniqueID>();
            spider.AddComponent<EnemyController>().enabled = false;
            spider.AddComponent<SpiderAttack>().attackTimer = 0.5f;
            spider.AddComponent<LocationRestoreableEnemyBehavior>();
            var det = Make("Detect", spider); det.AddComponent<CircleCollider2D>().isTrigger = true; det.GetComponent<CircleCollider2D>().radius = 3; det.AddComponent<Detect>();
            var hb = Make("HitBox", spider); hb.AddComponent<BoxCollider2D>().isTrigger = true; hb.GetComponent<BoxCollider2D>().size = new Vector2(2.5f, 1);
            hb.AddComponent<HitBox>().hitBoxType = HitBox.HitBoxType.ENEMY;
            var root = Make("Nest");
            var n = Make("SpiderNest", root);
            n.AddComponent<BoxCollider2D>().size = new Vector2(4, 4);
            n.GetComponent<BoxCollider2D>().isTrigger = true;
            n.AddComponent<SpawnableUniqueID>().uniqueID = "spider_nest_1";
            nest = n.AddComponent<SpiderSpawner>();
            nest.line = Make("thread", n).AddComponent<LineRenderer>();
            // fallingSpeed 3 from the top at y 3; healthModifier 20 is the health the spawned
            // spider has, checked further down.
            nest.spiderGameObject = spider; nest.fallingSpeed = 3; nest.healthModifier = 20;
            (nest.startingPos = Make("top", root).transform).position = new Vector3(1, 3, 0);
            (nest.endPos = Make("bottom", root).transform).position = new Vector3(1, 0, 0);
        });
        Host.RunFrames(3);
        var spiderGo = nest.controller.gameObject;
        // The copy's id is the nest's id plus "_instantiated".
        Assert.Equal("spider_nest_1_instantiated", spiderGo.GetComponent<SpawnableUniqueID>().uniqueID);
        Host.RunSeconds(0.5f);
        Assert.True(nest.line.positions.Length > 5);
        // After 0.5 s at speed 3 from y 3, the spider is below y 2, and the thread has more than 5
        // points.
        Assert.True(spiderGo.transform.position.y < 2);

        // Landed, it plays its spawn clip, then turns hostile where the thread ends.
        Assert.True(Host.RunUntil(() => spiderGo.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("spider_Spawn_anim"), 1.5f));
        // The nest is switched off once the spider has finished spawning.
        Assert.True(Host.RunUntil(() => !nest.gameObject.activeSelf, 1.5f));
        Assert.Equal("hostile", spiderGo.tag);
        // It ends exactly at endPos, (1, 0, 0).
        Assert.Equal(new Vector3(1, 0, 0), spiderGo.transform.position);
        // The nest's id is marked not spawnable.
        Assert.Contains("spider_nest_1", Data.notSpawnable);

        // It notices Gulgor and bites.
        Assert.True(Host.RunUntil(() => Gulgor.Health < 95, 2f));
        Assert.Equal(20f, spiderGo.GetComponent<Enemy>().health);

        // Out of its reach, Gulgor's blow lands as its next bite comes out: the stunned spider
        // draws the bite back after attackTimer, then chases again.
        Gulgor.transform.position = new Vector3(-0.6f, 0, 0);
        var bite = spiderGo.transform.Find("HitBox").gameObject;
        var blow = Gulgor.transform.Find("MeleeHitBox").GetComponent<HitBox>();
        blow.damage = () => 5;
        // The box is active but not yet armed; it is armed only when the bite appears, so the blow
        // lands at that moment.
        blow.gameObject.SetActive(true);
        Assert.True(Host.RunUntil(() => bite.activeSelf, 1f));
        blow.initiateAttack = true;
        Host.RunFrames(2);
        blow.gameObject.SetActive(false);
        Assert.Equal(Enemy.EnemyState.DAMAGED, spiderGo.GetComponent<Enemy>().eState);
        // 0.6 s is longer than the spider's 0.5 s attackTimer, so the bite has been drawn back.
        Host.RunSeconds(0.6f);
        Assert.False(bite.activeSelf);
        Assert.True(Host.RunUntil(() => spiderGo.GetComponent<Enemy>().eState == Enemy.EnemyState.CHASING, 1f));
        Assert.Empty(Host.Errors);
    }

    /// <summary>
    /// Each pattern needs parts on the same foe: an audio source with mosquito sounds, a jump timer
    /// and strength, the suicide flag and a trap pool.
    /// </summary>
    [Theory]
    [InlineData(EnemyAttack.EnemyAttackPattern.JUMPY)]
    [InlineData(EnemyAttack.EnemyAttackPattern.NINJA)]
    [InlineData(EnemyAttack.EnemyAttackPattern.SUICIDAL)]
    public void J16_AttackPatterns(EnemyAttack.EnemyAttackPattern pattern)
    {
        WriteSave(NewData());
        GameObject foe = null;
        Host.Build(() =>
        {
            MakeHandlers(); MakePlayer(Vector3.zero);
            foe = MakeEnemy("foe", new Vector3(2, 0, 0), pattern, MakeEmitterPrefab(false));
            foe.AddComponent<AudioSource>(); foe.AddComponent<MosquitoSounds>().poopClip = new AudioClip("poop");
            var atk = foe.GetComponent<EnemyAttack>(); atk.canJumpTimer = 0.3f;
            foe.GetComponent<EnemyController>().jumpStrength = 3;
            // suicideMode is on only for the SUICIDAL case.
            foe.GetComponent<EnemyController>().suicideMode = pattern == EnemyAttack.EnemyAttackPattern.SUICIDAL;
            var trap = Prefab("trap"); trap.AddComponent<PooledClone>();
            atk.clonePooler = Make("TrapPooler", foe).AddComponent<ClonePooler>(); atk.clonePooler.original = trap.GetComponent<PooledClone>();
        });
        var en = foe.GetComponent<Enemy>(); var anim = foe.GetComponent<Animator>();
        Assert.True(Host.RunUntil(() => en.eState == Enemy.EnemyState.ATTACKING, 3f));
        switch (pattern)
        {
            case EnemyAttack.EnemyAttackPattern.JUMPY: // winds up, then leaps at Gulgor
                Assert.True(Host.RunUntil(() => foe.GetComponent<Rigidbody2D>().velocity.y > 0, 1f));
                // Moving up and to the left, toward Gulgor at the origin.
                Assert.True(foe.GetComponent<Rigidbody2D>().velocity.x < 0);
                Assert.True(anim.GetBool("attack"));
                break;
            case EnemyAttack.EnemyAttackPattern.NINJA: // teleports beside Gulgor, then drops a trap
                Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("anim_mosquito_teleport"));
                Host.RunSeconds(1f);
                // It ends at x 0.5, beside Gulgor.
                Assert.Equal(0.5f, foe.transform.position.x, 3);
                anim.Play("anim_mosquito_trap");
                Host.RunSeconds(1f);
                Assert.Single(foe.GetComponent<AudioSource>().oneShots);
                // One trap clone was taken from the pool.
                Assert.Single(Object.FindObjectsOfType<PooledClone>());
                Assert.True(Host.RunUntil(() => en.eState != Enemy.EnemyState.ATTACKING, 1f));
                // A shredder blow stuns it in its next teleport; afterwards it teleports again.
                Assert.True(Host.RunUntil(() => en.eState == Enemy.EnemyState.ATTACKING, 2f));
                // Gives Gulgor's box the DRAG effect for the next swing.
                Gulgor.transform.Find("MeleeHitBox").GetComponent<HitBox>().effect = HitBox.HitBoxEffect.DRAG;
                // 5 damage leaves the 30-health foe alive.
                Swing(Gulgor, 5);
                Assert.Equal(Enemy.EnemyStatus.STUNNED, en.eStatus);
                anim.Play("anim_mosquito_damaged");
                Assert.True(Host.RunUntil(() => anim.GetCurrentAnimatorStateInfo(0).IsName("anim_mosquito_teleport"), 2f));
                break;
            case EnemyAttack.EnemyAttackPattern.SUICIDAL: // its one swing, then it falls apart
                Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("anim_skeleton_attack"));
                foe.GetComponent<EnemyAttack>().OnAttack();
                Host.RunFrames(3);
                Assert.Equal(90f, Gulgor.Health, 0);
                // Within 1.5 s it is switched off and recorded as not spawnable.
                Host.RunSeconds(1.5f);
                Assert.False(foe.activeSelf);
                Assert.Contains("foe", Data.notSpawnable);
                break;
        }
        Assert.Empty(Host.Errors);
    }

    // A golem foe's parts that answer its hits: the eyes flash, the melee weapon's spark comes from
    // its pool, and its glow drains Gulgor until it dies.
    [Fact]
    public void J16_HitEffectsEyesAndGlow()
    {
        WriteSave(NewData());
        Player player = null; GameObject enemy = null; Animator eyes = null;
        Host.Build(() =>
        {
            MakeHandlers();
            player = MakePlayer(Vector3.zero);
            // The player's ninth child holds his hit boxes (read by index).
            var box = Make("NormalHitBox", player.transform.GetChild(8).gameObject);
            box.transform.position = new Vector3(0, 0.4f, 0);
            box.AddComponent<HitBox>(); box.SetActive(false);
            enemy = MakeEnemy("golem_1", new Vector3(2.5f, 0, 0), EnemyAttack.EnemyAttackPattern.NORMAL, MakeEmitterPrefab(false));
            enemy.AddComponent<SpriteRenderer>();
            eyes = Make("Eyes", enemy).AddComponent<Animator>();
            eyes.gameObject.AddComponent<SpriteRenderer>(); eyes.gameObject.AddComponent<GolemEyes>();
            var effects = Make("HitEffects", enemy);
            // Four spark pools, one clone each; the test expects Spark1 for the axe and Spark0 for
            // the plain eye.
            for (int i = 0; i < 4; i++)
            {
                var spark = Prefab("Spark" + i);
                spark.AddComponent<PooledClone>(); spark.AddComponent<SpriteRenderer>(); spark.AddComponent<SpawnedBehavior>();
                var pool = Make("Pool" + i, effects).AddComponent<ClonePooler>();
                pool.original = spark.GetComponent<PooledClone>(); pool.minimumCloneCount = 1;
            }
            effects.AddComponent<EnemyHitEffects>();
            // A radius of 3 reaches Gulgor at the origin from the golem at x 2.5.
            Make("Glow", enemy).AddComponent<DamaginGlow>().damageRadius = 3;
        });
        eyes.Play("Empty");
        var tint = player.GetComponent<SpriteRenderer>();
        Host.RunFrames(1);
        float health = player.Health;
        Host.RunSeconds(0.5f);
        // Over 0.5 s the glow drains 8 a second against 0.3 a second of regeneration: 0.5 × 7.7 =
        // 3.85 lost.
        Assert.Equal(health - 0.5f * (8 - 0.3f), player.Health, 2); // less his regeneration
        // Gulgor is tinted: blue lowered, green kept at 1.
        Assert.True(tint.color.b < 1 && tint.color.g == 1);

        // An axe hit: the eyes flash and the axe's spark shows at the foe, gone after 0.2 s.
        player.weaponEye = Player.WeaponEye.AXE;
        float x = enemy.transform.position.x;
        Swing(player, 20);
        Assert.True(eyes.GetBool("hit"));
        var axeSpark = Object.FindObjectsOfType<SpawnedBehavior>().Single();
        Assert.Equal("Spark1(Clone)", axeSpark.name);
        // Within 0.2 of the foe's x taken before the swing.
        Assert.Equal(x, axeSpark.transform.position.x, 0.2f); // the foe moves on after the hit
        Assert.Equal(0f, axeSpark.transform.position.y);
        // Not flipped while Gulgor faces right.
        Assert.False(axeSpark.GetComponent<SpriteRenderer>().flipX);
        Host.RunSeconds(0.3f);
        // 0.3 s is longer than the spark's 0.2 s.
        Assert.False(axeSpark.gameObject.activeSelf);

        // The killing blow, facing left, with the plain eye: no flash, the spark at the hit box's
        // height; the glow lets go of Gulgor.
        eyes.ResetTrigger("hit");
        player.weaponEye = Player.WeaponEye.NORMAL;
        // A lastHorizontalPos of −1 makes Gulgor face left, so this spark is flipped.
        player.GetComponent<PlayerMovement>().lastHorizontalPos = -1;
        Swing(player, 20);
        Assert.False(eyes.GetBool("hit"));
        var spark = Object.FindObjectsOfType<SpawnedBehavior>().Single();
        Assert.Equal("Spark0(Clone)", spark.name);
        // The spark appears at y 0.3 and z 1.
        Assert.Equal(0.3f, spark.transform.position.y, 3);
        Assert.Equal(1f, spark.transform.position.z);
        Assert.True(spark.GetComponent<SpriteRenderer>().flipX);
        health = player.Health;
        Host.RunFrames(5);
        // After the golem dies, Gulgor's health rises again and his tint goes back to white.
        Assert.True(player.Health > health);
        Assert.Equal(Color.white, tint.color);
        Assert.Empty(Host.Errors);
    }
}
