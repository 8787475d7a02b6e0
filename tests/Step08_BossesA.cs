using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class Step08_BossesA : GameTest
{
    // ---- helpers: a save, the player, the camera, a swing of Gulgor's weapon ----

    /// <summary>Writes an encrypted save slot (and its inventory) and points PlayerPrefs at it, as a loaded slot does.</summary>
    void WriteSave(Action<Data> edit = null)
    {
        string dir = Path.Combine(DataPath, "SavedGames");
        Directory.CreateDirectory(dir);
        var items = new ItemData { item_picked_up = new string[0], not_spawnable = new string[0] };
        var data = new Data { completedScenes = new string[0], inventory_path = Path.Combine(dir, "slot0_inv"),
            boss_rat_health = 100, boss_swarm_health = 100, boss_worm_health = 100, boss_spider_health = 100, boss_snake_health = 100 };
        edit?.Invoke(data);
        File.WriteAllBytes(data.inventory_path, Encryption.Encrypt(JsonUtility.ToJson(items)));
        string slot = Path.Combine(dir, "slot0");
        File.WriteAllBytes(slot, Encryption.Encrypt(JsonUtility.ToJson(data)));
        PlayerPrefs.SetString("dataPath", slot);
    }

    static GameData MakeGameData()
    {
        var go = Make("GameDataHandler");
        go.tag = "GameDataHandler";
        return go.AddComponent<GameData>();
    }

    /// <summary>Gulgor as the boss scripts look him up: named, tagged, with a Player (its own loop off) and a body.</summary>
    static Player MakePlayer(float x = 0)
    {
        var go = Make("Player_Gulgor");
        go.tag = "Player";
        go.transform.position = new Vector3(x, 0, 0);
        go.AddComponent<Rigidbody2D>().isKinematic = true;
        go.AddComponent<BoxCollider2D>();
        Make("Top", go).AddComponent<BoxCollider2D>();
        Make("Stick", Make("DpadPanel"));
        Make("RespawnHandler");
        var p = go.AddComponent<Player>();
        p.enabled = false;
        p.health = 100;
        go.AddComponent<PlayerMovement>().enabled = false;
        go.AddComponent<PlayerData>();
        Make("UserDataHandler").tag = "UserDataHandler";
        GameObject.Find("UserDataHandler").AddComponent<UserDataHandler>();
        return p;
    }

    /// <summary>A melee hit box under the player dealing the given damage, off until swung.</summary>
    static HitBox MakeWeapon(Player player, float damage)
    {
        var go = Make("AxeHitBox", player.gameObject);
        go.AddComponent<BoxCollider2D>().isTrigger = true;
        var h = go.AddComponent<HitBox>();
        h.hitBoxType = HitBox.HitBoxType.PLAYER;
        h.damage = () => damage;
        go.SetActive(false);
        return h;
    }

    /// <summary>Swings the weapon at a point: the box turns on there for a few frames, as the attack clip does.</summary>
    static void Swing(HitBox weapon, Vector3 at)
    {
        weapon.transform.position = at;
        weapon.gameObject.SetActive(true);
        Host.RunFrames(3);
        weapon.gameObject.SetActive(false);
    }

    static GameObject[] Clones(string prefab)
    {
        return UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).Where(g => g.name == prefab + "(Clone)").ToArray();
    }

    static FollowCamera MakeCamera(Transform target)
    {
        var go = Make("Main Camera");
        go.tag = "MainCamera";
        go.AddComponent<Camera>().orthographicSize = 5;
        var f = go.AddComponent<FollowCamera>();
        f.target = target;
        f.smooth = 0.1f;
        f.leftEnd = Make("LeftEnd").transform;
        f.leftEnd.position = new Vector3(-50, 0, 0);
        f.rightEnd = Make("RightEnd").transform;
        f.rightEnd.position = new Vector3(50, 0, 0);
        return f;
    }

    /// <summary>A prefab stand-in: a live object the scripts clone; its clones are what the asserts look for.</summary>
    static GameObject Prefab(string name)
    {
        var go = Make(name);
        go.AddComponent<ParticleSystem>();
        return go;
    }

    // ---- J22 Rat King ----

    [Fact]
    public void J22_RatKing()
    {
        Social.SetSignedIn(true);
        WriteSave();
        Player player = null; HitBox axe = null; FollowCamera cam = null;
        RatKingBehavior rat = null; RatKingEncounterCutsceneScripts encounter = null; TeamTeleporterController team = null;
        GameObject fight = null, centre = null;
        Host.Build(() =>
        {
            MakeGameData();
            player = MakePlayer(0);
            axe = MakeWeapon(player, 40);
            cam = MakeCamera(player.transform);
            team = Make("TeamTeleporter").AddComponent<TeamTeleporterController>();
            fight = Make("RatKingFight");
            fight.AddComponent<SceneCompletionMarker>();
            centre = Make("RatKingCentre", fight);
            centre.transform.position = new Vector3(5, 0, 0);
            encounter = Make("RatKingEncounter", fight).AddComponent<RatKingEncounterCutsceneScripts>();
            encounter.newTarget = centre.transform;
            var ratGo = Make("RatKing", fight);
            ratGo.tag = "hostile";
            ratGo.transform.position = new Vector3(8, 0, 0);
            ratGo.AddComponent<BoxCollider2D>();
            ratGo.AddComponent<Animator>();
            rat = ratGo.AddComponent<RatKingBehavior>();
            rat.maxHealth = rat.currentHealth = 100;
            rat.ratKingEncounterScripts = encounter;
            rat.fightScene = fight;
            rat.slimeEmitter = Prefab("SlimeEmitter");
        });
        Host.RunFrames(2);
        var anim = rat.GetComponent<Animator>();

        // The encounter's animation events: the camera frames the arena, teleporting is blocked, the fight starts.
        encounter.TransferTargetFromPlayerToCenteringObject();
        rat.SetStarted();
        Host.RunSeconds(0.3f);
        Assert.Same(centre.transform, cam.secondaryTarget);
        Assert.True(team.cantTeleport && encounter.encounter);
        Assert.True(anim.GetBool("started"));

        // The AI walks toward Gulgor (on its left) and faces him.
        anim.Play("RatKingWalk");
        Host.RunSeconds(1f);
        Assert.InRange(rat.transform.position.x, 4.9f, 5.1f);
        Assert.Equal(180f, rat.transform.eulerAngles.y, 1);

        // Gulgor's axe lowers its health through IHealth; three hits kill it.
        Swing(axe, rat.transform.position);
        Assert.Equal(60f, rat.CurrentHealth);
        Swing(axe, rat.transform.position);
        Swing(axe, rat.transform.position);
        Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("RatKingDeath"));
        Assert.Equal(100.0, Social.progress["ACHIEVEMENT_ID_RAT_KING"]);

        // The death clip's events: slime drops, the camera returns, the arena closes and is marked done in the save.
        rat.ReleaseSlime();
        rat.DisableScene();
        Host.RunSeconds(4f);
        Assert.Single(Clones("SlimeEmitter"));
        Assert.Null(cam.secondaryTarget);
        Assert.False(team.cantTeleport || cam.dramaticCameraPanning);
        Assert.False(fight.activeSelf);
        var gameData = GameObject.FindWithTag("GameDataHandler").GetComponent<GameData>();
        Assert.Contains("RatKingFight", gameData.data.completedScenes);
        Assert.Empty(Host.Errors);
    }

    // ---- J23 Swarm ----

    [Fact]
    public void J23_Swarm()
    {
        Social.SetSignedIn(true);
        WriteSave();
        Player player = null; HitBox axe = null; FollowCamera cam = null;
        SwarmBossHurtBox core = null; GameObject boss = null, rSwarm = null, item = null, emitterPos = null;
        RatKingEncounterCutsceneScripts encounter = null; UnityEngine.UI.Image meter = null; GameObject bar = null;
        Host.Build(() =>
        {
            MakeGameData();
            player = MakePlayer(3);
            axe = MakeWeapon(player, 40);
            cam = MakeCamera(player.transform);
            encounter = Make("swarmBossEncounterHandler").AddComponent<RatKingEncounterCutsceneScripts>();
            encounter.newTarget = Make("SwarmCentre").transform;
            Make("UpperShade").AddComponent<UnityEngine.UI.Image>();
            Make("LowerShade").AddComponent<UnityEngine.UI.Image>();
            var handler = Make("SwarmBossHandler");
            boss = Make("SwarmBoss", handler);
            var triadGo = Make("SwarmTriad", boss);
            triadGo.AddComponent<Animator>();
            var triad = triadGo.AddComponent<SwarmTriadBehavior>();
            triad.distanceFromCenter = 3;
            triad.c = Make("C", triadGo).transform;
            triad.c.gameObject.AddComponent<SpriteRenderer>();
            triad.r = Make("R", triadGo).transform; triad.g = Make("G", triadGo).transform; triad.b = Make("B", triadGo).transform;
            GameObject Swarm(string n)
            {
                var sw = Make(n, boss);
                sw.AddComponent<BoxCollider2D>().isTrigger = true;
                var e = sw.AddComponent<SwarmBossHealthEnergyEffect>();
                e.healthEffect = -10; e.energyEffect = -5;
                return sw;
            }
            rSwarm = Swarm("RSwarm");
            triad.rSwarm = rSwarm.transform; triad.gSwarm = Swarm("GSwarm").transform; triad.bSwarm = Swarm("BSwarm").transform;
            var coreGo = Make("SwarmCore", triadGo);
            coreGo.tag = "hostile";
            coreGo.transform.position = new Vector3(0, 6, 0);
            coreGo.AddComponent<BoxCollider2D>();
            coreGo.AddComponent<SpriteRenderer>();
            item = Make("OverrideChipIO");
            item.transform.position = new Vector3(0, 4, 0);
            item.AddComponent<AudioSource>();
            Make("Visual", item);
            item.AddComponent<StoryItem>().itemType = "OverrideChipIO";
            item.SetActive(false);
            core = coreGo.AddComponent<SwarmBossHurtBox>();
            core.health = core.maxHealth = 200;
            core.cImage = Make("CoreImage", boss).AddComponent<SpriteRenderer>();
            core.rSwarm = rSwarm; core.gSwarm = triad.gSwarm.gameObject; core.bSwarm = triad.bSwarm.gameObject;
            core.storyItemToDrop = item;
            core.slimeEmitter = Prefab("SlimeEmitter");
            core.bossHandler = handler;
            core.emitterPos = emitterPos = Make("EmitterPos");
            core.maxSlimeTokenDrop = 25;
            var meterGo = Make("BossHealthBar");
            bar = Make("Holder", meterGo);
            meter = Make("Meter", bar).AddComponent<UnityEngine.UI.Image>();
            var display = meterGo.AddComponent<BossHealthDisplayMeter>();
            display.healthBarHolder = bar; display.meter = meter; display.bossesInEndless = new[] { coreGo };
        });
        var gameData = GameObject.FindWithTag("GameDataHandler").GetComponent<GameData>();

        // The encounter's events: the camera frames the arena and the core becomes vulnerable.
        encounter.TransferTargetFromPlayerToCenteringObject();
        core.SetCanBeDamagedToTrue();
        Host.RunFrames(2);
        Assert.Same(encounter.newTarget, cam.secondaryTarget);

        // The AI: the triad circles the swarms round the centre; one reaching Gulgor drains his health and energy.
        Assert.Equal(3f, rSwarm.transform.position.magnitude, 2);
        Assert.True(Host.RunUntil(() => player.health < 100, 4f));
        Assert.Equal(90f, player.health);
        Assert.True(player.GetComponent<PlayerMovement>().isHit);

        // Gulgor's hits lower the core's health through IHealth; the bar and the save follow.
        Swing(axe, core.transform.position);
        Assert.Equal(160f, core.CurrentHealth);
        Assert.Equal(0.8f, meter.fillAmount, 3);
        Assert.Equal(160f, gameData.data.boss_swarm_health);
        for (int i = 0; i < 4; i++) Swing(axe, core.transform.position);

        // Death: the swarms go, slime bursts at the emitter, the story item drops with the sinking core.
        Assert.Equal(0f, gameData.data.boss_swarm_health);
        Assert.Equal(100.0, Social.progress["ACHIEVEMENT_ID_PLACEHOLDER"]);
        Assert.False(rSwarm.activeSelf);
        var burst = Clones("SlimeEmitter").Single().GetComponent<ParticleSystem>();
        Assert.Equal(25, burst.maxParticles);
        Assert.Equal(emitterPos.transform.position, burst.transform.position);
        Assert.True(item.activeSelf);
        Assert.True(Host.RunUntil(() => !boss.activeSelf, 10f));
        Assert.True(item.GetComponent<StoryItem>().showItems);
        Assert.Equal(4f, item.transform.position.y, 1);
        Assert.False(bar.activeSelf);
        Assert.Null(cam.secondaryTarget);
        Assert.False(cam.dramaticCameraPanning);
        Assert.Empty(Host.Errors);
    }
}
