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
        // The skill tree is static game state: each test starts from a fresh game's tree.
        foreach (var skill in UnlockableSkill.allUnlockableSkills.Values) skill.currentPoints = 0;
        UnlockableSkill.everythinglearned = false;
        SlimeFilledBehavior.containersStartingCount = -1;
    }

    // ---------- scene pieces, built as a level holds them ----------

    /// <summary>A save the level loads: data and inventory files, encrypted, and PlayerPrefs pointing at them.</summary>
    string WriteSave(Data data, ItemData items = null)
    {
        Directory.CreateDirectory(DataPath + "/SavedGames");
        Directory.CreateDirectory(DataPath + "/Bulk");
        string path = DataPath + "/SavedGames/SaveGame0.json";
        data.inventory_path = DataPath + "/Bulk/SaveGame_Objects0.json";
        items = items ?? new ItemData { item_picked_up = new string[0], not_spawnable = new string[0] };
        File.WriteAllBytes(data.inventory_path, Encryption.Encrypt(JsonUtility.ToJson(items)));
        File.WriteAllBytes(path, Encryption.Encrypt(JsonUtility.ToJson(data)));
        PlayerPrefs.SetString("dataPath", path);
        return path;
    }

    static Data NewData(float points = 0) => new Data { player_health = 100, player_energy = 100, player_numberOfLives = 3, totalAquiredPoints = points };

    /// <summary>The level's handlers: game data (loads the save), inventory, user data.</summary>
    static void MakeHandlers()
    {
        var gd = Make("GameDataHandler"); gd.tag = "GameDataHandler";
        gd.AddComponent<GameData>(); gd.AddComponent<GameDataHandler>();
        var inv = Make("InventoryHandler").AddComponent<ConsumableItemButtonBehavior>();
        inv.powerUpButtons = new GameObject[0]; inv.explanationPanels = new GameObject[0];
        var ud = Make("UserDataHandler"); ud.tag = "UserDataHandler"; ud.AddComponent<UserDataHandler>();
    }

    /// <summary>Gulgor as the enemies and pickups read him. His movement script is present but
    /// switched off (Step 6 runs it): its recorded state (grounded, facing, last input) is set by the test.</summary>
    static Player MakePlayer(Vector3 at)
    {
        Make("stick", Make("DpadPanel"));
        Make("RespawnHandler");
        var p = Make("Player_Gulgor"); p.tag = "Player";
        for (int i = 0; i < 8; i++) Make("part" + i, p);
        var top = p.transform.GetChild(0).gameObject.AddComponent<BoxCollider2D>(); top.isTrigger = true; top.size = new Vector2(0.1f, 0.1f);
        var rb = p.AddComponent<Rigidbody2D>(); rb.isKinematic = true;
        p.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 1f);
        p.AddComponent<Animator>();
        var player = p.AddComponent<Player>();
        player.numberOfLives = Make("Lives").AddComponent<Text>();
        player.gulgorShadow = Make("Shadow", p);
        var pm = p.AddComponent<PlayerMovement>(); pm.enabled = false; pm.isGrounded = true; pm.facingRight = true;
        p.AddComponent<PlayerData>();
        var hit = Make("MeleeHitBox", p);
        var hc = hit.AddComponent<BoxCollider2D>(); hc.isTrigger = true; hc.size = new Vector2(3f, 1f);
        hit.AddComponent<HitBox>().hitBoxType = HitBox.HitBoxType.PLAYER;
        hit.SetActive(false);
        p.transform.position = at;
        return player;
    }

    /// <summary>Swings Gulgor's melee hitbox once, as his attack animation does.</summary>
    static void Swing(Player player, float damage)
    {
        var hb = player.transform.Find("MeleeHitBox").GetComponent<HitBox>();
        hb.damage = () => damage;
        hb.initiateAttack = true;
        hb.gameObject.SetActive(true);
        Host.RunFrames(3);
        hb.gameObject.SetActive(false);
        hb.initiateAttack = false;
    }

    /// <summary>The drop emitter a dying foe copies (inactive, as a prefab).</summary>
    static GameObject MakeEmitterPrefab(bool withTokens)
    {
        var em = Prefab("SlimeEmitter");
        em.AddComponent<ParticleSystem>().duration = 0.5f;
        if (withTokens)
        {
            var audio = Prefab("SlimeTokenAudio");
            audio.AddComponent<AudioSource>();
            var sta = audio.AddComponent<SlimeTokenAudio>();
            sta.tokenClip = new AudioClip("token", 0.2f); sta.slimePickUpBehavior = new SlimeTokenPickupBehavior[0];
            em.AddComponent<SlimeTokenBehavior>().tokenAudio = audio;
        }
        return em;
    }

    static GameObject MakeEnemy(string id, Vector3 at, EnemyAttack.EnemyAttackPattern pattern, GameObject emitter)
    {
        var e = Make("Enemy_" + id); e.tag = "hostile";
        var en = e.AddComponent<Enemy>();
        en.eType = Enemy.EnemyType.WALKING; en.eState = Enemy.EnemyState.IDLE;
        en.health = 30; en.moveSpeed = 2; en.moveSpeedModifier = 1; en.gapClose = 1f; en.distanceToPrepare = 2;
        en.rotationTimer = 1; en.distanceCovered = 1; en.deathTimer = 0.5f; en.hitDurationTimer = 0.3f;
        en.attackTimer = 0.5f; en.numberOfAttacks = 1; en.forceMove = 0.2f;
        var rb = e.AddComponent<Rigidbody2D>(); rb.gravityScale = 0;
        e.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
        e.AddComponent<Animator>(); e.AddComponent<AnimationClass>();
        e.AddComponent<SpawnableUniqueID>().uniqueID = id;
        var ctl = e.AddComponent<EnemyController>(); ctl.slimeEmitter = emitter; ctl.maxSlimeTokenDrop = 3;
        var atk = e.AddComponent<EnemyAttack>(); atk.enemyPattern = pattern;
        atk.chargeInitTimer = 0.5f; atk.launchTimer = 0.3f;
        var det = Make("Detect", e);
        var dc = det.AddComponent<CircleCollider2D>(); dc.isTrigger = true; dc.radius = 3;
        det.AddComponent<Detect>();
        var hb = Make("EnemyHitBox", e);
        var hc = hb.AddComponent<BoxCollider2D>(); hc.isTrigger = true; hc.size = new Vector2(2f, 1f);
        hb.AddComponent<HitBox>().hitBoxType = HitBox.HitBoxType.ENEMY;
        e.transform.position = at;
        return e;
    }

    /// <summary>A prefab: kept under an inactive holder, so it runs nothing itself while its copies start active.</summary>
    static GameObject Prefab(string name)
    {
        var holder = Object.FindObjectsOfType<Transform>().FirstOrDefault(t => t.name == "Prefabs")?.gameObject;
        if (holder == null) { holder = Make("Prefabs"); }
        var go = Make(name, holder);
        holder.SetActive(false);
        return go;
    }

    static GameData Data => GameObject.FindGameObjectWithTag("GameDataHandler").GetComponent<GameData>();

    // ---------- jobs ----------

    [Fact]
    public void J16_RegularEnemy()
    {
        WriteSave(NewData());
        Player player = null; GameObject enemy = null;
        Host.Build(() =>
        {
            MakeHandlers();
            player = MakePlayer(Vector3.zero);
            enemy = MakeEnemy("sewer_rat_1", new Vector3(2.5f, 0, 0), EnemyAttack.EnemyAttackPattern.NORMAL, MakeEmitterPrefab(false));
            Make("EnemyCounter").AddComponent<EnemyCounter>().totalNumberOfEnemies = 5;
        });
        var en = enemy.GetComponent<Enemy>();

        // Gulgor stands in the detection zone: the foe chases him, closes the gap and swings.
        Assert.True(Host.RunUntil(() => en.eState == Enemy.EnemyState.ATTACKING, 3f));
        Assert.True(enemy.transform.position.x < 1.6f);
        Assert.True(enemy.GetComponent<Animator>().GetBool("attack"));
        enemy.GetComponent<EnemyAttack>().OnAttack(); // the swing's animation event
        Host.RunFrames(4);
        Assert.Equal(90f, player.Health, 0);

        // Gulgor hits back: knockback and the damaged state, then a second hit kills it.
        Swing(player, 20);
        Assert.Equal(10f, en.health);
        Assert.True(enemy.GetComponent<Animator>().GetBool("damaged"));
        Assert.True(enemy.GetComponent<Rigidbody2D>().velocity.x > 0);
        Host.RunSeconds(0.5f);
        Swing(player, 20);
        Assert.True(enemy.GetComponent<Animator>().GetBool("dead"));
        var drop = Object.FindObjectsOfType<ParticleSystem>().Single(p => p.gameObject.activeSelf);
        Assert.Equal(3, drop.maxParticles);

        Host.RunSeconds(1f);
        Assert.False(enemy.activeSelf);
        Assert.Contains("sewer_rat_1", Data.notSpawnable);
        Assert.Equal(1, Data.data.player_numberOfKilledEnemies);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void J17_SlimeTokens()
    {
        WriteSave(NewData(10));
        Player player = null; GameObject enemy = null; ClonePooler pooler = null;
        Host.Build(() =>
        {
            MakeHandlers();
            var dh = Make("DataHandler"); dh.tag = "DataHandler"; dh.AddComponent<DataHandler>().storedSFXvolume = 0.8f;
            var ui = Make("Canvas_InGameUI"); ui.tag = "Canvas_InGameUI";
            // The SFX slider sits at child path 0/0/1/0, its mute toggle at the slider's child 3.
            var panel = Make("panel", Make("menu", ui)); Make("bgm", panel);
            var sfx = Make("sfx", panel);
            var slider = Make("slider", sfx).AddComponent<Slider>();
            for (int i = 0; i < 3; i++) Make("s" + i, slider.gameObject);
            Make("toggle", slider.gameObject).AddComponent<Toggle>();
            player = MakePlayer(Vector3.zero);
            enemy = MakeEnemy("rat_2", new Vector3(1f, 0, 0), EnemyAttack.EnemyAttackPattern.NORMAL, MakeEmitterPrefab(true));
            var token = Prefab("SlimeToken");
            token.AddComponent<PooledClone>(); token.AddComponent<SpriteRenderer>();
            token.AddComponent<Rigidbody2D>().gravityScale = 0;
            var pick = Make("pickup", token);
            pick.AddComponent<CircleCollider2D>().isTrigger = true;
            pick.AddComponent<SlimeTokenPickupBehavior>().pickupSize = 2;
            pooler = Make("SlimeTokenPickupPooler").AddComponent<ClonePooler>();
            pooler.original = token.GetComponent<PooledClone>(); pooler.minimumCloneCount = 3;
        });
        Host.RunFrames(2);
        Assert.Equal(10f, UnlockableSkill.RemainingAquiredPoints);

        Swing(player, 50);
        var emitter = Object.FindObjectsOfType<SlimeTokenBehavior>().Single();
        // The particles land on the floor to the right: each collision spawns a pooled token.
        var ps = emitter.GetComponent<ParticleSystem>();
        ps.collisionEvents.Add(new ParticleCollisionEvent { intersection = new Vector3(4, 0, 0) });
        ps.collisionEvents.Add(new ParticleCollisionEvent { intersection = new Vector3(4.2f, 0, 0) });
        Host.SendMessage(emitter.gameObject, "OnParticleCollision", Make("floor"));
        var tokens = Object.FindObjectsOfType<SlimeTokenPickupBehavior>().Where(t => t.gameObject.activeInHierarchy).ToList();
        Assert.Equal(2, tokens.Count);
        Assert.Equal(1, pooler.minimumCloneCount);

        // After the emitter has run out, Gulgor walks over the tokens.
        Host.RunSeconds(1.2f);
        var audio = Object.FindObjectsOfType<SlimeTokenAudio>().Single();
        player.transform.position = new Vector3(4.1f, 0, 0);
        Host.RunFrames(3);
        Assert.Equal(14f, UnlockableSkill.RemainingAquiredPoints);
        Assert.Equal(14f, UnlockableSkill.totalAquiredPoints);
        Assert.Single(audio.GetComponent<AudioSource>().oneShots);
        Assert.Equal(0.8f, audio.GetComponent<AudioSource>().volume, 3);

        // The picked tokens go back to the pool.
        Host.RunSeconds(1f);
        Assert.All(tokens, t => Assert.False(t.transform.parent.gameObject.activeSelf));
        Assert.Equal(3, pooler.minimumCloneCount);
        Assert.Empty(Host.Errors);
    }
}
