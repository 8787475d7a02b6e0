/*
 * Plays Gulgor through movement, melee and ranged forms, energy, damage, death and respawn, the
 * follow camera and the HUD, all in a hand-built world. BuildWorld builds one scene per test: a
 * ground platform, the touch stick, the respawn handler, four bullet pools, Gulgor with his hit
 * boxes and form buttons, and a rat enemy within reach. It keeps these pieces in fields that the
 * tests read. Tests learn skills with Learn before building, then drive keys, stick touches and
 * button methods while advancing the clock. They check states, animator values, health, energy and
 * pool use.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class Step06_Player : GameTest
{
    /// <summary>
    /// Set inside BuildWorld's build callback and read by the tests afterwards. xUnit creates a new
    /// instance for each test, so each test has its own world.
    /// </summary>
    GameObject gulgor, enemyGo;
    Player player;
    PlayerMovement move;
    PlayerAttacks attacks;
    GulgorChange change;
    Animator anim;
    Rigidbody2D rb;
    AnalogController stick;
    RespawnPlayer respawner;
    ClonePooler[] pools;
    Enemy enemy;

    /// <summary>
    /// Runs before each test because each test gets a new instance. It puts both static skill-point
    /// totals at 9999.
    /// </summary>
    public Step06_Player() { UnlockableSkill.totalAquiredPoints = UnlockableSkill.RemainingAquiredPoints = 9999; }

    /// <summary>
    /// Marks a skill as learned by giving it exactly its required points, looked up in
    /// allUnlockableSkills by key.
    /// </summary>
    static void Learn(string key)
    {
        var s = UnlockableSkill.allUnlockableSkills[key];
        s.currentPoints = s.requiredPoints;
    }

    static T Add<T>(GameObject go) where T : Component { return go.AddComponent<T>(); }

    static BoxCollider2D Box(GameObject go, float w, float h, bool trigger)
    {
        var b = go.AddComponent<BoxCollider2D>();
        b.size = new Vector2(w, h);
        b.isTrigger = trigger;
        return b;
    }

    /// <summary>
    /// Each button gets an Image as its image and a Text as child 0, which ButtonText reads to
    /// check a form button's label.
    /// </summary>
    static Button MakeButton(string name)
    {
        var go = Make(name);
        var b = go.AddComponent<Button>();
        b.image = go.AddComponent<Image>();
        Make("Text", go).AddComponent<Text>();
        return b;
    }

    /// <summary>A pool whose prefab is an inactive object made by <paramref name="fill"/>.</summary>
    static ClonePooler Pool(GameObject parent, string name, Action<GameObject> fill, int count = 1)
    {
        // The prefab is filled and only then deactivated, so an inactive prefab does not update or
        // collide itself. The pool clones it as needed.
        var prefab = Make(name + "Prefab");
        Add<PooledClone>(prefab);
        fill(prefab);
        prefab.SetActive(false);
        var pooler = Add<ClonePooler>(Make(name, parent));
        pooler.original = prefab.GetComponent<PooledClone>();
        pooler.minimumCloneCount = count;
        return pooler;
    }

    /// <summary>
    /// Shot prefab: no gravity, a 0.2 trigger box, and a BulletBehavior with hit and wall-hit
    /// effects. The wave pool reuses it and switches it to a passing-through projectile.
    /// </summary>
    static void Bullet(GameObject go)
    {
        var rbody = Add<Rigidbody2D>(go);
        rbody.gravityScale = 0;
        Box(go, 0.2f, 0.2f, true);
        var b = Add<BulletBehavior>(go);
        b.hitBullet = Make("HitEffect");
        b.wallHitBullet = Make("WallEffect");
    }

    /// <summary>
    /// Gulgor on a platform, with the touch stick, the respawn handler, the form buttons, his hit
    /// boxes and bullet pools, and a rat (Enemy) in reach of his hit boxes.
    /// </summary>
    void BuildWorld(Action extra = null)
    {
        Host.Build(() =>
        {
            // The ground's 60 by 1 box is centred at y −0.5, so its top is at y 0, where Gulgor
            // stands with his centre at y 0.5.
            var ground = Make("Ground");
            ground.tag = "platform";
            ground.transform.position = new Vector3(0, -0.5f, 0);
            Box(ground, 60, 1, false);

            var dpad = Make("DpadPanel");
            var stickGo = Make("Stick", dpad);
            Add<Image>(stickGo);
            Add<Image>(Make("Knob", stickGo));
            stick = Add<AnalogController>(stickGo);

            // deathPanel carries an Animator whose play flag the death test checks. adsPanel
            // starts hidden, and it being shown is what the tests wait on for game over.
            var respawnGo = Make("RespawnHandler");
            respawner = Add<RespawnPlayer>(respawnGo);
            respawner.deathPanel = Make("DeathPanel");
            Add<Animator>(respawner.deathPanel);
            respawner.adsPanel = Make("AdsPanel");
            respawner.adsPanel.SetActive(false);

            var chooser = Make("BulletChooser");
            // Pool order is fixed, and tests reach the pools by index: 0 shots, 1 waves, 2
            // missiles (four clones for a volley), 3 lasers.
            pools = new[]
            {
                Pool(chooser, "Shots", Bullet),
                Pool(chooser, "Waves", g => { Bullet(g); g.GetComponent<BulletBehavior>().projectileType = BulletBehavior.ProjectileType.PASSINGTHROUGH; }),
                Pool(chooser, "Missiles", g =>
                {
                    Add<Rigidbody2D>(g); Add<Animator>(g); Add<AnimationClass>(g); Add<SpriteRenderer>(g);
                    Add<CircleCollider2D>(g).radius = 0.1f; Add<CollisionDetection>(g);
                    // The missile's damage trigger is its child 0, which the missile test reads
                    // back as MissileDamage.
                    var dmg = Make("Damage", g); Box(dmg, 0.2f, 0.2f, true); Add<MissileDamage>(dmg);
                    Add<MissileBehavior>(g);
                }, 4),
                Pool(chooser, "Lasers", g =>
                {
                    Add<SpriteRenderer>(g); Add<AudioSource>(g); Box(g, 1, 1, true);
                    Add<Rigidbody2D>(g).isKinematic = true;
                    var laser = Add<LaserBehavior>(g);
                    // Laser damage 10 is what takes a boss from 200 to 190 in the laser test.
                    laser.speed = 0.5f; laser.length = 8; laser.damage = 10; laser.damageUpgradeTag = "TopMostMainSkill";
                    laser.deactivationTimer = 0.2f; laser.laserBossHitTime = 0.5f; laser.hitLaser = Make("LaserHit");
                }),
            };
            Make("Panel", Make("Canvas_Inventory"));

            gulgor = Make("Player_Gulgor");
            gulgor.tag = "Player";
            gulgor.transform.position = new Vector3(0, 0.5f, 0);
            rb = Add<Rigidbody2D>(gulgor);
            Add<CircleCollider2D>(gulgor);
            anim = Add<Animator>(gulgor);
            Add<SpriteRenderer>(gulgor);
            Add<AnimationClass>(gulgor);
            // topCollider is Gulgor's child 0, the 1 by 1 box whose height ducking halves to 0.5.
            Box(Make("topCollider", gulgor), 1, 1, true);
            var face = Make("faceCollider", gulgor);
            face.transform.localPosition = Vector3.zero;
            Add<CircleCollider2D>(face).radius = 0.2f;
            Add<PlayerFace>(face);
            // AlmostGrounded sits 0.5 below his centre, at his feet, with a thin 0.8 by 0.2
            // trigger.
            var grounded = Make("AlmostGrounded", gulgor);
            grounded.transform.localPosition = new Vector3(0, -0.5f, 0);
            Box(grounded, 0.8f, 0.2f, true);
            Add<AlmostGroundedDetection>(grounded);
            var hitBoxes = Make("HitBoxes", gulgor);
            // Hit boxes in the order Spike, Axe, Hammer, Porcuspike, so child 1 is the axe box.
            // Each is 1 unit ahead and 1 wide, covering x 0.5 to 1.5. That overlaps the rat's
            // 0.4-wide box at x 1.2, which covers 1.0 to 1.4.
            foreach (var n in new[] { "Spike", "Axe", "Hammer", "Porcuspike" })
            {
                var hb = Make(n, hitBoxes);
                hb.transform.localPosition = new Vector3(1, 0, 0);
                Box(hb, 1, 1, true);
                Add<HitBox>(hb);
            }
            var warning = Make("WarningAudio", gulgor);
            Add<AudioSource>(warning);
            // WarningAudio holds the first AudioSource found under Gulgor, which is where
            // RangedAttackNeedsEnergy reads the warnings.
            Add<WarningAudio>(warning).warningClips = new[] { new AudioClip("noEnergy") };
            // Four bullet loaders sit 0.8 ahead and 0.2 up, and the first two double as switch
            // positions.
            var loaders = Enumerable.Range(0, 4).Select(i => Make("Loader" + i, gulgor).transform).ToArray();
            foreach (var l in loaders) l.localPosition = new Vector3(0.8f, 0.2f, 0);

            player = Add<Player>(gulgor);
            // Tests take their numbers from these values: moveSpeed 3 gives about 1.5 units in 0.5
            // s, melee forms do 10, 20, 30 and 15, and a volley has four missiles.
            player.moveSpeed = 3; player.jumpPower = 6; player.initJump = 0.1f; player.ladderSpeed = 2;
            player.transformingTimer = 0.5f; player.shredderTimer = 1; player.finisherTimer = 1;
            player.normal_attackTimer = 0.3f; player.normal_attackLimit = 3;
            player.axe_attackTimer = 0.3f; player.hammer_attackTimer = 0.3f;
            player.MeleeNormalDamage = 10; player.MeleeAxeDamage = 20; player.MeleeHammerDamage = 30; player.MeleePorcuDamage = 15;
            player.rangeNormalTimer = 0.3f; player.rangeWaveTimer = 0.2f; player.rangeScatterTimer = 0.2f; player.rangeLaserTimer = 0.2f;
            player.numberOfMissiles = 4;
            player.switchEffect = Pool(null, "SwitchEffect", g => { });
            player.switchPositions = new[] { loaders[0], loaders[1] };
            player.numberOfLives = Add<Text>(Make("Lives"));
            player.gulgorShadow = Make("Shadow", gulgor);
            move = Add<PlayerMovement>(gulgor);
            attacks = Add<PlayerAttacks>(gulgor);
            attacks.bulletChooser = chooser;
            attacks.bulletLoader = loaders;
            attacks.hitBoxHolder = hitBoxes;
            attacks.bulletVelocity = 8;
            attacks.flyingPlatformForAerialEnergyAttacks = Make("FlyingPlatform");
            Add<PlayerCombos>(gulgor).hitBoxHolder = hitBoxes;
            change = Add<GulgorChange>(gulgor);
            // Six form buttons. Buttons 1, 4 and 5 are checked for locking, and button 5's label
            // is checked during scatter.
            change.changeButton = Enumerable.Range(0, 6).Select(i => MakeButton("Form" + i)).ToArray();
            change.switchButton = MakeButton("Switch");
            change.attackButton = MakeButton("Attack");
            change.imageHolder = Enumerable.Range(0, 6).Select(_ => new Sprite()).ToArray();
            change.attackImage = Enumerable.Range(0, 4).Select(_ => new Sprite()).ToArray();

            enemyGo = Make("Rat");
            enemyGo.tag = "hostile";
            enemyGo.transform.position = new Vector3(1.2f, 0.5f, 0);
            Box(enemyGo, 0.4f, 1, true);
            enemy = Add<Enemy>(enemyGo);
            // The rat starts at 100 health, the base that every damage check counts down from.
            enemy.health = 100;

            // extra runs inside the same build, after the fields above are set, so it can use
            // gulgor, respawner, pools and attacks.
            extra?.Invoke();
        });
        // Five frames let the components start and let Gulgor settle on the ground before a test
        // begins.
        Host.RunFrames(5);
    }

    /// <summary>A touch on the stick at an offset from its centre, in stick half-widths (-1..1).</summary>
    void Touch(float x, float y)
    {
        // Turns the offset into a pointer position: Touch(−1, 0) sends (−100, 50), and Touch(0, 1)
        // sends (−50, 100).
        stick.OnPointerDown(new PointerEventData { position = new Vector2((x - 1) * 50, (y + 1) * 50) });
    }

    [Fact]
    public void J12_Movement()
    {
        BuildWorld();
        Assert.True(move.isGrounded);
        Assert.Equal(Player.PlayerStates.IDLE, player.pstate);

        // Keyboard: D walks right.
        Input.SetKey(KeyCode.D, true);
        Host.RunSeconds(0.5f);
        Assert.Equal(Player.PlayerStates.WALKING, player.pstate);
        Assert.True(anim.GetBool("moving"));
        // At moveSpeed 3, half a second is about 1.5 units. The 1.2 to 1.6 range leaves room for
        // frame timing.
        Assert.InRange(gulgor.transform.position.x, 1.2f, 1.6f);
        Input.SetKey(KeyCode.D, false);
        Host.RunFrames(3);
        Assert.Equal(Player.PlayerStates.IDLE, player.pstate);

        // W jumps: the jump state plays and the ground is left, then found again.
        Input.SetKey(KeyCode.W, true);
        Host.RunFrames(1);
        Input.SetKey(KeyCode.W, false);
        Assert.Equal(Player.PlayerStates.JUMPING, player.pstate);
        Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("gulgor_jump"));
        // jumpPower 6 carries him above y 1.5 within a second. He is then off the ground, falls,
        // and lands back in IDLE.
        Assert.True(Host.RunUntil(() => gulgor.transform.position.y > 1.5f, 1f));
        Assert.False(move.isGrounded);
        Assert.True(Host.RunUntil(() => player.pstate == Player.PlayerStates.FALLING, 2f));
        Assert.True(Host.RunUntil(() => player.pstate == Player.PlayerStates.IDLE, 3f));
        Assert.True(move.isGrounded);

        // S ducks: the top box is halved.
        Input.SetKey(KeyCode.S, true);
        Host.RunFrames(3);
        Assert.Equal(Player.PlayerStates.DUCKING, player.pstate);
        Assert.True(anim.GetBool("ducking"));
        // Child 0 is topCollider, which was built 1 unit high.
        Assert.Equal(0.5f, gulgor.transform.GetChild(0).GetComponent<BoxCollider2D>().size.y);
        Input.SetKey(KeyCode.S, false);
        Host.RunFrames(3);
        Assert.Equal(Player.PlayerStates.IDLE, player.pstate);

        // The touch stick pushed left walks left and turns him round.
        float x = gulgor.transform.position.x;
        Touch(-1, 0);
        Host.RunSeconds(0.5f);
        Assert.True(gulgor.transform.position.x < x - 1f);
        // A negative x scale is how facing left shows. Releasing the stick brings his x velocity
        // to 0 within three frames.
        Assert.Equal(-1, gulgor.transform.localScale.x);
        stick.OnPointerUp(new PointerEventData());
        Host.RunFrames(3);
        Assert.Equal(0, rb.velocity.x);

        // A ladder (as a ladder trigger sets it): up climbs onto the ladder's x.
        move.isReadyForTeleport = true;
        // With goingUp set and a ladder x of 0.25, pushing the stick up snaps him to x 0.25 and
        // climbs him above y 1 in half a second.
        move.goingUp = true;
        move.ladderPosition = 0.25f;
        Touch(0, 1);
        Host.RunSeconds(0.5f);
        Assert.Equal(Player.PlayerStates.CLIMBING, player.pstate);
        Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("climb"));
        Assert.Equal(0.25f, gulgor.transform.position.x, 3);
        Assert.True(gulgor.transform.position.y > 1f);
        Assert.Empty(Host.Errors);
    }

    /// <summary>A boss hurt box (IHealth) at x, passing damage to a snake boss that has started.</summary>
    SnakeBossBehavior MakeBoss(float x)
    {
        // The boss body stays inactive, so its own behaviour does not run. Its animator's started
        // flag is set, as the summary requires. Boss health checks start from 200.
        var body = Make("SnakeBoss");
        body.SetActive(false);
        var boss = Add<SnakeBossBehavior>(body);
        boss.animator = Add<Animator>(body);
        boss.animator.SetBool("started", true);
        // The hurt box is a separate trigger, 0.5 by 2 at (x, 0.5), tagged hostile. Its
        // SnakeBossHurtBox passes hits on to the boss.
        var hurt = Make("SnakeHurtBox");
        hurt.tag = "hostile";
        hurt.transform.position = new Vector3(x, 0.5f, 0);
        Box(hurt, 0.5f, 2, true);
        Add<SnakeBossHurtBox>(hurt).snakeBoss = boss;
        return boss;
    }

    /// <summary>Presses attack; the swing's animation event turns the hit box on, as the clip would.</summary>
    void Swing()
    {
        // Two frames after the press, OnAttack is called as the animation event would be. Three
        // frames then let the hit box register.
        attacks.OnAttackDown();
        Host.RunFrames(2);
        attacks.OnAttack();
        Host.RunFrames(3);
    }

    [Fact]
    public void J13_Combat()
    {
        Learn("axeChop1");
        Learn("slimeWave");
        BuildWorld();
        SnakeBossBehavior boss = null;
        Host.Build(() => boss = MakeBoss(4));

        // Melee: the axe form from its button, then a swing that cuts the rat.
        change.ButtonSwitch1();
        Host.RunFrames(1);
        Assert.Equal(Player.WeaponEye.AXE, player.weaponEye);
        Assert.Equal(Player.PlayerStates.TRANSFORMING, player.pstate);
        Assert.True(anim.GetBool("axe"));
        Assert.True(Host.RunUntil(() => player.pstate == Player.PlayerStates.IDLE, 2f));
        Swing();
        Assert.Equal(Player.PlayerStates.HACKANDSLASH, player.pstate);
        Assert.Equal(1, anim.GetInteger("attackNumber"));
        // The axe's 20 damage takes the rat from 100 to 80, and the axe's form button is locked
        // afterwards.
        Assert.Equal(80, enemy.health);
        Assert.False(change.changeButton[1].interactable);

        // Ranged: switch forms, then a normal shot from the pool spends 5 energy and hits the boss.
        Host.RunSeconds(1f);
        // The rat is hidden so the ranged shot flies on to the boss's hurt box at x 4.
        enemyGo.SetActive(false);
        player.ButtonSwitchPressed();
        Host.RunFrames(2);
        Assert.Equal(Player.PlayerAttackState.RANGE, player.attackstate);
        attacks.OnAttackDown();
        Host.RunFrames(2);
        // A normal shot costs 5, taking energy from 100 to 95. The range allows a little energy
        // regained over two frames. The shot does 5, taking the boss from 200 to 195.
        Assert.InRange(player.Energy, 95f, 95.2f);
        Assert.True(Host.RunUntil(() => boss.health < 200, 1f));
        Assert.Equal(195, boss.health);

        // The wave form from its button: 25 energy, then a passing wave from the wave pool.
        Host.RunSeconds(0.5f);
        // In the ranged state the same numbered buttons pick energy forms. ButtonSwitch2 is the
        // wave, costing 25 (95 down to about 70), and its wave does another 5 to the boss, 195 to
        // 190.
        change.ButtonSwitch2();
        Host.RunFrames(1);
        Assert.Equal(Player.EnergyEye.WAVE, player.energyEye);
        Assert.True(anim.GetBool("wave"));
        Assert.InRange(player.Energy, 70f, 70.5f);
        Assert.True(Host.RunUntil(() => boss.health < 195, 1f));
        Assert.Equal(190, boss.health);
        // The wave form ends by itself within 2 s and clears its animator flag.
        Assert.True(Host.RunUntil(() => player.energyEye == Player.EnergyEye.NORMAL, 2f));
        Assert.False(anim.GetBool("wave"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void J13_MissilesExplodeOnFoesAndTheLaserStopsAtAWall()
    {
        Learn("scatterBomb");
        Learn("slimeBeam");
        GameObject wall = null;
        BuildWorld(() =>
        {
            // The missile's blast (ExplosionHitBox), and the laser's wall effect and wall detector,
            // as the prefabs carry them.
            var blast = Make("Blast");
            // The blast starts far off at (−100, 100). It is the hitBullet that the missile's
            // damage uses: 2 wide, 4 high, doing 3.
            blast.transform.position = new Vector3(-100, 100, 0);
            Box(blast, 2, 4, true);
            Add<Rigidbody2D>(blast).isKinematic = true;
            Add<ExplosionHitBox>(blast).damage = 3;
            var dmg = pools[2].original.transform.GetChild(0).GetComponent<MissileDamage>();
            dmg.damage = 5;
            dmg.hitBullet = blast;
            var laser = pools[3].original.GetComponent<LaserBehavior>();
            // 1 << 8 is 256, the mask for layer 8, which is the layer the wall is put on.
            laser.layerToBeHit = 1 << 8;
            laser.hitLength = 0.5f;
            laser.wallHit = Make("LaserWallHit");
            Add<SpriteRenderer>(laser.wallHit); Add<Animator>(laser.wallHit);
            var fx = Add<LaserHitEffect>(laser.wallHit);
            fx.wallHit = true;
            fx.referencedObject = laser.wallHit;
            var tip = Make("WallDetector", laser.gameObject);
            // The wall detector is a small circle at the beam's tip, 0.5 along its local x.
            tip.transform.localPosition = new Vector3(0.5f, 0, 0);
            Add<CircleCollider2D>(tip).radius = 0.05f;
            var det = Add<LaserWallDetector>(tip);
            det.layerToBeHit = 1 << 8;
            det.hitLength = 1;
            wall = Make("Wall");
            wall.tag = "wall";
            wall.layer = 8;
            Box(wall, 1, 4, false);
            // The wall stays hidden until the laser part of the test.
            wall.SetActive(false);
        });
        // One missile (the stand-in has no layer matrix to keep a volley's missiles apart), sent
        // left by his turning left, where the boss's hurt box stands in its arc and a flying rat
        // hovers above its reach, inside the blast.
        player.numberOfMissiles = 1;
        Input.SetKey(KeyCode.A, true);
        Host.RunFrames(4);
        Input.SetKey(KeyCode.A, false);
        Host.RunFrames(3);
        // After he has turned left, the boss's hurt box is placed 1.6 to his left.
        float x = gulgor.transform.position.x - 1.6f;
        SnakeBossBehavior boss = null;
        Host.Build(() => boss = MakeBoss(x));
        var hurt = GameObject.Find("SnakeHurtBox");
        // Raised to y 1.5 with a height of 4, the hurt box spans y −0.5 to 3.5. The rat at y 3.2
        // is inside the blast's 4-unit height.
        hurt.transform.position = new Vector3(x, 1.5f, 0);
        hurt.GetComponent<BoxCollider2D>().size = new Vector2(0.5f, 4);
        enemyGo.transform.position = new Vector3(x, 3.2f, 0);
        player.ButtonSwitchPressed();
        Host.RunFrames(2);

        // Scatter: the missile's hit (5) blasts the boss and the rat (3 each).
        change.ButtonSwitch3();
        // Expected totals: 200 − 5 (missile hit) − 3 (blast) = 192 for the boss, and 100 − 3 = 97
        // for the rat. Two more frames make sure no late second hit changes them.
        Assert.True(Host.RunUntil(() => boss.health <= 200 - 5 - 3, 1.5f));
        Host.RunFrames(2);
        Assert.Equal(192, boss.health);
        Assert.Equal(97, enemy.health);
        Assert.True(enemy.isHit && enemy.canBeHit);
        Assert.True(Host.RunUntil(() => player.energyEye == Player.EnergyEye.NORMAL, 3f));

        // Laser: the beam stops growing at the wall, the tip's detector sees it, and the wall
        // effect stays until the beam goes back to its pool.
        hurt.SetActive(false);
        enemyGo.SetActive(false);
        // The wall, 1 wide at x − 2, covers x − 2.5 to x − 1.5. The beam's left end is expected
        // between x − 1.5 and x − 0.5, and the wall effect 0.3 to the right of that end.
        wall.transform.position = new Vector3(x - 2, 2, 0);
        wall.SetActive(true);
        Host.RunSeconds(1f);
        // In the ranged state, ButtonSwitch1 is the laser form. The single LaserBehavior is found
        // by search once it appears.
        change.ButtonSwitch1();
        LaserBehavior beam = null;
        Assert.True(Host.RunUntil(() => (beam = UnityEngine.Object.FindObjectsOfType<LaserBehavior>().SingleOrDefault()) != null, 1f));
        var detector = beam.GetComponentInChildren<LaserWallDetector>();
        Assert.True(Host.RunUntil(() => beam.hitWall, 1f));
        Host.RunFrames(3);
        Assert.True(detector.hitWall);
        Assert.False(beam.start);
        float end = beam.GetComponent<BoxCollider2D>().bounds.min.x;
        Assert.InRange(end, x - 1.5f, x - 0.5f);
        var effect = UnityEngine.Object.FindObjectsOfType<LaserHitEffect>().Single(e => e.referencedObject == beam.gameObject);
        Assert.Equal(end + 0.3f, effect.transform.position.x, 3);
        Host.RunSeconds(0.5f);
        Assert.True(effect.gameObject.activeSelf);
        // The beam must go back to its pool within 3 s, and the effect object is then destroyed. A
        // destroyed Unity object compares equal to null.
        Assert.True(Host.RunUntil(() => !beam.gameObject.activeSelf, 3f));
        Assert.True(Host.RunUntil(() => effect == null, 1f));
        Assert.Empty(Host.Errors);
    }

    /// <summary>
    /// A saved game to play from (lives and health as saved), with the level's data handler, the
    /// inventory and the game-over context that the death path looks up.
    /// </summary>
    void SavedGame(int lives)
    {
        // The save and inventory files are written encrypted under SavedGames, and dataPath points
        // at the save. Gulgor is then expected to start with the lives given here; J14 checks 1.
        string saves = Path.Combine(DataPath, "SavedGames");
        Directory.CreateDirectory(saves);
        var data = new Data
        {
            player_health = 100, player_energy = 100, player_numberOfLives = lives, saveFromLab = true,
            inventory_path = Path.Combine(saves, "test_item.json"), path = Path.Combine(saves, "test_data.json"),
        };
        File.WriteAllBytes(data.inventory_path, Encryption.Encrypt(JsonUtility.ToJson(new ItemData { item_picked_up = new string[0], not_spawnable = new string[0] })));
        File.WriteAllBytes(data.path, Encryption.Encrypt(JsonUtility.ToJson(data)));
        PlayerPrefs.SetString("dataPath", data.path);
    }

    void DataHandlers()
    {
        var handler = Make("GameDataHandler");
        handler.tag = "GameDataHandler";
        Add<GameData>(handler);
        Add<GameDataHandler>(handler);
        Add<ConsumableItemButtonBehavior>(Make("InventoryHandler")).powerUpButtons = new GameObject[0];
        // The death context shows only the death panel's renderer, and the panel starts hidden.
        var context = Add<ContextChanger>(Make("ContextChangerForDeath"));
        context.widgetsToHide = new CanvasRenderer[0];
        context.canvasesToHide = new Canvas[0];
        context.canvasesToShow = new Canvas[0];
        context.widgetsToShow = new[] { Add<CanvasRenderer>(respawner.deathPanel) };
        respawner.deathPanel.SetActive(false);
    }

    /// <summary>A skeleton whose claw (an enemy hit box) overlaps Gulgor; Arm() is its attack.</summary>
    HitBox Claw()
    {
        // The skeleton at x 0.6 has its own Enemy. Its claw stays inactive until Arm turns it on.
        var skeleton = Make("Skeleton");
        skeleton.transform.position = new Vector3(0.6f, 0.5f, 0);
        Add<Enemy>(skeleton).health = 50;
        var claw = Make("Claw", skeleton);
        Box(claw, 0.5f, 1, true);
        var hb = Add<HitBox>(claw);
        hb.hitBoxType = HitBox.HitBoxType.ENEMY;
        claw.SetActive(false);
        return hb;
    }

    void Arm(HitBox claw)
    {
        // Each attack moves the claw onto Gulgor, flags it to strike and activates it, then waits
        // 0.6 s, which is the time a stagger takes to end in J14.
        claw.transform.position = gulgor.transform.position;
        claw.initiateAttack = true;
        claw.gameObject.SetActive(true);
        Host.RunSeconds(0.6f);
    }

    [Fact]
    public void J14_HealthDeathRespawnGameOver()
    {
        SavedGame(1);
        HitBox claw = null;
        BuildWorld(() => { DataHandlers(); claw = Claw(); });
        Assert.Equal(1, player.lives);

        // A hit takes 10 health and staggers him back.
        claw.initiateAttack = true;
        claw.gameObject.SetActive(true);
        Host.RunFrames(3);
        Assert.Equal(Player.PlayerStates.DAMAGED, player.pstate);
        Assert.True(anim.GetBool("damaged"));
        Assert.InRange(player.Health, 90f, 90.1f);
        Assert.True(rb.velocity.x < 0);
        Host.RunSeconds(0.6f);
        Assert.Equal(Player.PlayerStates.IDLE, player.pstate);

        // Health comes back at 0.3 a second (three skills at 0.1 % of 100 each).
        float h = player.Health;
        // Measured over one second, so the 0.28 to 0.32 range brackets 0.3.
        Host.RunSeconds(1f);
        Assert.InRange(player.Health - h, 0.28f, 0.32f);

        // At zero a life is lost, he dies, and RespawnPlayer brings him back 2 units higher.
        for (int i = 0; i < 12 && player.Health > 0; i++) Arm(claw);
        Assert.True(player.Health <= 0);
        Assert.Equal(0, player.lives);
        Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("gulgor_death"));
        float y = gulgor.transform.position.y;
        // RespawnPlayer restores full health within 2 s and lifts him. While he is resurrecting,
        // the sprite's alpha drops below 0.5; it is back at 1, with the Player tag, once
        // resurrecting ends.
        Assert.True(Host.RunUntil(() => player.Health > 0, 2f));
        Assert.Equal(100, player.Health);
        Assert.True(gulgor.transform.position.y > y + 1.5f);
        Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("gulgor_idle_"));
        Assert.True(Host.RunUntil(() => gulgor.GetComponent<SpriteRenderer>().color.a < 0.5f, 0.5f));
        Assert.True(Host.RunUntil(() => !player.resurrecting, 4f));
        Assert.Equal(1f, gulgor.GetComponent<SpriteRenderer>().color.a);
        Assert.Equal("Player", gulgor.tag);

        // Below zero lives: the game-over panel shows and time stops.
        for (int i = 0; i < 12 && player.Health > 0; i++) Arm(claw);
        Assert.True(player.Health <= 0);
        Assert.True(Host.RunUntil(() => respawner.adsPanel.activeSelf, 3f));
        Assert.Equal(-1, player.lives);
        Assert.Equal(0, Time.timeScale);
        Assert.True(respawner.deathPanel.activeSelf);
        Assert.True(respawner.deathPanel.GetComponent<Animator>().GetBool("play"));
        Assert.True(player.Health <= 0);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void LastLifeLostWithoutGameDataOrDeathContextStillEndsTheGame()
    {
        HitBox claw = null;
        BuildWorld(() => claw = Claw());
        // Lives are set to 0 directly, with no save, GameDataHandler or death context built.
        // Losing the last life must still reach the same game-over state.
        player.lives = 0;
        for (int i = 0; i < 12 && player.Health > 0; i++) Arm(claw);
        Assert.True(Host.RunUntil(() => respawner.adsPanel.activeSelf, 3f));
        Assert.Equal(-1, player.lives);
        Assert.Equal(0, Time.timeScale);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void J15_Camera()
    {
        FollowCamera follow = null;
        Transform boss = null;
        BuildWorld(() =>
        {
            var camGo = Make("Main Camera");
            camGo.tag = "MainCamera";
            Add<Camera>(camGo);
            // Stage ends at x −5 and 20, and a boss transform at 14. With smooth 1, the asserts
            // expect the camera on its target x within three decimals.
            var left = Make("LeftEnd"); left.transform.position = new Vector3(-5, 0, 0);
            var right = Make("RightEnd"); right.transform.position = new Vector3(20, 0, 0);
            boss = Make("Boss").transform; boss.position = new Vector3(14, 0, 0);
            follow = Add<FollowCamera>(camGo);
            follow.target = gulgor.transform;
            follow.leftEnd = left.transform;
            follow.rightEnd = right.transform;
            follow.smooth = 1;
        });
        var cam = follow.transform;
        // Half the view width for a half-height of 5 at 1920 by 1080: 5 × 1920 / 1080 ≈ 8.889. The
        // left clamp therefore puts the camera at −5 + 8.889 ≈ 3.889.
        float half = 5f * 1920 / 1080;

        // Near the left end the camera stops half a view inside it.
        Assert.Equal(-5 + half, cam.position.x, 3);

        // Past that it follows him as he walks.
        Input.SetKey(KeyCode.D, true);
        // 1.8 s at speed 3 is about 5.4 units, which is past the 3.889 clamp, so the camera
        // matches his x.
        Host.RunSeconds(1.8f);
        Input.SetKey(KeyCode.D, false);
        Host.RunFrames(2);
        Assert.True(gulgor.transform.position.x > 4.5f);
        Assert.Equal(gulgor.transform.position.x, cam.position.x, 3);

        // A boss as second target: the camera centres between them, no farther from him than
        // the scene's threshold.
        float x = gulgor.transform.position.x;
        // With the boss at 14 and Gulgor near 5.4, the midpoint near 9.7 is more than 2 from him,
        // so the camera is held at his x + 2.
        follow.thresholdDistanceFromPrimaryTarget = 2;
        follow.secondaryTarget = boss;
        Host.RunFrames(2);
        Assert.Equal(x + 2, cam.position.x, 3);

        // Dramatic panning back to him runs at 4 units a second.
        follow.dramaticCameraPanning = true;
        // At 4 units a second, the 2-unit gap closes by 1 in 0.25 s and completely after 0.75 s in
        // all.
        follow.secondaryTarget = null;
        Host.RunSeconds(0.25f);
        Assert.Equal(x + 1, cam.position.x, 1);
        Host.RunSeconds(0.5f);
        Assert.Equal(x, cam.position.x, 1);
        Assert.Empty(Host.Errors);
    }

    Text ButtonText(int i) { return change.changeButton[i].transform.GetChild(0).GetComponent<Text>(); }

    [Fact]
    public void PorcuspikeHitGetsItsDamageSkill()
    {
        Learn("porcuspikeDefense");
        Learn("spikeAttackPlusDamage");
        BuildWorld();
        // In the melee state, ButtonSwitch3 is the porcuspike form. With the two skills its hit
        // does its 15 plus 25, leaving the rat at 60.
        change.ButtonSwitch3();
        Host.RunSeconds(0.6f);
        Assert.Equal(Player.WeaponEye.PORCUSPIKE, player.weaponEye);
        attacks.OnAttack();
        Host.RunFrames(3);
        Assert.Equal(100 - 15 - 25, enemy.health);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ShotThatHitsABossGoesBackToItsPoolOnce()
    {
        BuildWorld();
        enemyGo.SetActive(false);
        SnakeBossBehavior boss = null;
        Host.Build(() => boss = MakeBoss(4));
        player.ButtonSwitchPressed();
        Host.RunFrames(2);
        attacks.OnAttackDown();
        Host.RunSeconds(1f);
        Assert.Equal(195, boss.health);
        // The shot pool's minimumCloneCount is expected to stay at the 1 it was built with after
        // the shot has hit the boss.
        Assert.Equal(1, pools[0].minimumCloneCount);
    }

    [Fact]
    public void EveryDrowningHoldsHimUnderAsLong()
    {
        SavedGame(3);
        Transform point = null;
        BuildWorld(() =>
        {
            DataHandlers();
            var water = Make("Water");
            // Water at x 6 is a DeathBox trigger whose respawn point is at x −3. The loop puts him
            // in it twice.
            water.transform.position = new Vector3(6, 0.5f, 0);
            Box(water, 1, 2, true);
            point = Make("RespawnPoint", water).transform;
            point.position = new Vector3(-3, 0.5f, 0);
            Add<DeathBox>(water);
        });
        for (int i = 0; i < 2; i++)
        {
            gulgor.transform.position = new Vector3(6, 0.5f, 0);
            Host.RunFrames(2);
            Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("gulgor_splashOnWater"));
            // Both drownings must move him to x −3 within 0.15 s after the splash animation shows,
            // so the second drowning keeps the same timing as the first.
            Assert.True(Host.RunUntil(() => gulgor.transform.position.x == -3, 0.15f), "drowning " + i);
            Assert.True(Host.RunUntil(() => player.Health > 0 && !player.resurrecting, 6f));
        }
        // Three saved lives minus two drownings leaves one.
        Assert.Equal(1, player.lives);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void EndedScatterClearsItsOwnButton()
    {
        Learn("scatterBomb");
        BuildWorld();
        enemyGo.SetActive(false);
        player.ButtonSwitchPressed();
        Host.RunFrames(2);
        // Scatter, and back to melee in the same frame, before the switch button is locked.
        change.ButtonSwitch3();
        player.ButtonSwitchPressed();
        Host.RunFrames(2);
        // Button 5's label shows 5 while the scatter runs. It is cleared to null once the form
        // ends, even though the state went back to melee in the meantime.
        Assert.Equal("5", ButtonText(5).text);
        Assert.Equal(Player.PlayerAttackState.MELEE, player.attackstate);
        Assert.True(Host.RunUntil(() => player.energyEye == Player.EnergyEye.NORMAL, 2f));
        Host.RunFrames(2);
        Assert.Null(ButtonText(5).text);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void RangedAttackNeedsEnergy()
    {
        Learn("scatterBomb");
        Learn("slimeWave");
        BuildWorld();
        enemyGo.SetActive(false);
        player.ButtonSwitchPressed();
        Host.RunFrames(2);
        Assert.True(change.changeButton[5].interactable);
        change.ButtonSwitch3();
        // Scatter takes all 100 energy, and the four active missiles are the full volley.
        Assert.Equal(0, player.Energy);
        Assert.True(Host.RunUntil(() => player.energyEye == Player.EnergyEye.NORMAL, 2f));
        Assert.Equal(4, UnityEngine.Object.FindObjectsOfType<MissileBehavior>().Count(m => m.gameObject.activeSelf));
        Host.RunFrames(2);
        // The forms cost more than is left, so their buttons stay locked.
        Assert.False(change.changeButton[4].interactable);
        Assert.False(change.changeButton[5].interactable);
        // A shot is let through while any energy is left, and takes it below zero...
        attacks.OnAttackDown();
        Host.RunSeconds(0.5f);
        Assert.True(player.Energy < 0);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<BulletBehavior>().Where(b => b.gameObject.activeSelf));
        // ...with no warning; the next press warns and fires nothing.
        var warnings = gulgor.GetComponentInChildren<AudioSource>().oneShots;
        Assert.Empty(warnings);
        float energy = player.Energy;
        attacks.OnAttackDown();
        Host.RunSeconds(0.5f);
        Assert.Single(warnings);
        // The refused press spends nothing: energy can only rise, by at most 0.2 in half a second.
        Assert.InRange(player.Energy, energy, energy + 0.2f);
        // With energy again, a press fires.
        player.Energy = 10;
        attacks.OnAttackDown();
        Host.RunSeconds(0.5f);
        // 10 − 5 = 5, plus a little regained.
        Assert.InRange(player.Energy, 5f, 5.2f);
    }

    [Fact]
    public void SwingCountFollowsThePressWindowAndResetsAfterASecond()
    {
        BuildWorld();
        var counts = new System.Collections.Generic.List<int>();
        // Each press clears attackNumber first, so the recorded value is only what that press set.
        // Presses at 0, 0.2, 0.6 and 2.0 s record 1; then 0 (0.2 s after the first); then 2 (0.6 s
        // after the first); then 1 (1.4 s after the third).
        void Press(float wait) { anim.SetInteger("attackNumber", 0); attacks.OnAttackDown(); Host.RunSeconds(wait); counts.Add(anim.GetInteger("attackNumber")); }
        Press(0.2f);
        Press(0.4f);  // inside the 0.5 s press window: dropped
        Press(1.4f);
        Press(0.2f);  // more than a second after the last swing: back to the first
        Assert.Equal(new[] { 1, 0, 2, 1 }, counts);
    }

    [Fact]
    public void NoDamageWhileInvulnerable()
    {
        HitBox claw = null;
        BuildWorld(() => claw = Claw());
        // While he is invulnerable, a claw attack leaves his health at 100. After MakeVulnerable,
        // one hit leaves 90 plus up to 0.5 regained.
        move.MakeInvulnerable();
        Arm(claw);
        Assert.Equal(100, player.Health);
        move.MakeVulnerable();
        Arm(claw);
        Assert.InRange(player.Health, 90f, 90.5f);
    }

    [Fact]
    public void LaserFormBurnsABossAndGoesBackToItsPool()
    {
        Learn("slimeBeam");
        BuildWorld();
        enemyGo.SetActive(false);
        SnakeBossBehavior boss = null;
        Host.Build(() => boss = MakeBoss(4));
        player.ButtonSwitchPressed();
        Host.RunFrames(2);
        change.ButtonSwitch1();
        // The laser form costs 18, taking energy from 100 to 82. Its beam does 10 to the boss, and
        // the laser pool's count is back at 1 once the form ends.
        Assert.Equal(82, player.Energy, 1);
        Assert.True(Host.RunUntil(() => boss.health < 200, 1f));
        Assert.Equal(190, boss.health);
        Assert.True(anim.GetBool("laser"));
        Assert.True(Host.RunUntil(() => player.energyEye == Player.EnergyEye.NORMAL, 3f));
        Assert.True(Host.RunUntil(() => pools[3].minimumCloneCount == 1, 1f));
        Assert.False(anim.GetBool("laser"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void AxeChainThenADirectionSpinsTheShredderAndDownFinishes()
    {
        foreach (var k in new[] { "axeChop1", "axeChop2", "axeShredder", "axeGuilottineFinisher" }) Learn(k);
        BuildWorld();
        // finisher_axe is set directly so that the finisher can follow the shredder.
        gulgor.GetComponent<PlayerCombos>().finisher_axe = true;
        change.ButtonSwitch1();
        Host.RunSeconds(0.6f);
        attacks.OnAttackDown();
        Host.RunSeconds(0.6f);
        Input.SetKey(KeyCode.D, true);
        // The first press chops. Holding D for the second press starts the special combo, which
        // then carries him right at more than 1.5 units a second.
        attacks.OnAttackDown();
        Host.RunFrames(4);
        Assert.Equal(Player.PlayerStates.SPECIALCOMBO, player.pstate);
        Assert.True(anim.GetBool("special"));
        Input.SetKey(KeyCode.D, false);
        Host.RunSeconds(0.2f);
        Assert.True(rb.velocity.x > 1.5f);
        Input.SetKey(KeyCode.S, true);
        Host.RunFrames(3);
        Input.SetKey(KeyCode.S, false);
        Assert.True(anim.GetBool("finisher"));
        // The rat is moved 1.2 ahead so the hit box reaches it. The finisher's hit does 40,
        // leaving 60.
        enemyGo.transform.position = gulgor.transform.position + new Vector3(1.2f, 0, 0);
        attacks.OnAttack();
        Host.RunFrames(3);
        Assert.Equal(100 - 40, enemy.health);
        Assert.True(Host.RunUntil(() => player.pstate == Player.PlayerStates.IDLE, 2f));
        Assert.False(anim.GetBool("finisher"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void HudLabelsTheFormFadesItAndFillsTheBars()
    {
        Learn("slimeWavePlusEnergy01");
        Text label = null;
        Image health = null, energy = null;
        HitBox claw = null;
        BuildWorld(() =>
        {
            var hud = Make("HUD");
            label = Add<Text>(Make("WeaponText", hud));
            Add<SwitchingImage>(hud).weaponText = label;
            var bar = Add<GulgorStatusBar>(hud);
            bar.healthContent = health = Add<Image>(Make("HealthContent", hud));
            bar.energyContent = energy = Add<Image>(Make("EnergyContent", hud));
            claw = Claw();
        });
        Assert.Equal("MELEE", label.text);
        Assert.Equal(1f, health.fillAmount);

        // A claw hit and a shot: the bars show health over 100 and energy over 250.
        Arm(claw);
        claw.gameObject.SetActive(false);
        enemyGo.SetActive(false);
        player.ButtonSwitchPressed();
        Host.RunFrames(2);
        Assert.Equal("RANGED", label.text);
        Assert.Equal(Color.white, label.color);
        float e = player.Energy;
        attacks.OnAttackDown();
        Host.RunFrames(2);
        // Health 90 after the claw gives a fill of 0.9. Energy is checked after one shot: 5 spent,
        // with up to 0.2 regained.
        Assert.InRange(health.fillAmount, 0.90f, 0.905f);
        Assert.InRange(energy.fillAmount, (e - 5) / 250, (e - 4.8f) / 250);

        // The label holds for a second of real time, then fades by a frame's time each frame.
        Host.RunSeconds(0.5f);
        Assert.Equal(1f, label.color.a);
        // Thread.Sleep lets a real second pass without moving the frame clock. 30 frames of 1/60 s
        // then fade the alpha from 1 to 0.5.
        System.Threading.Thread.Sleep(1000);
        Host.RunFrames(30);
        Assert.Equal(0.5f, label.color.a, 2);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void AerialPodPlatformHitEffectsSkeletonPartsAndTheLaserCharge()
    {
        foreach (var k in new[] { "axeChop1", "axeAerialMeleePod", "slimeBeam", "slimeBeamRapidFire", "slimeBeamCharge" }) Learn(k);
        GameObject platform = null, charge = null, parts = null;
        BuildWorld(() =>
        {
            var effects = Make("HitEffects", gulgor);
            foreach (var n in new[] { "Spike", "Axe", "Hammer", "Porcuspike" }) Pool(effects, n + "Effect", g => Add<SpriteRenderer>(g));
            Add<PlayerHitEffect>(gulgor).hitBoxHolder = attacks.hitBoxHolder;
            charge = attacks.laserChargeHitBox = Make("LaserChargeHitBox", gulgor);
            charge.SetActive(false);
            platform = attacks.flyingPlatformForAerialEnergyAttacks;
            Add<FlyingPlatformForAerialEnergyAttacksBehavior>(platform).gulgorTransform = gulgor.transform;
            platform.SetActive(false);
            parts = Make("SkeletonParts");
            var ps = Add<ParticleSystem>(parts);
            ps.collisionEvents.Add(new ParticleCollisionEvent());
            ps.collisionEvents.Add(new ParticleCollisionEvent());
            Add<SkeletonParts>(parts).skeletonDamage = 4;
        });

        // The axe form taken in the air leaves the pod 0.75 under him; it follows him on x only.
        Input.SetKey(KeyCode.W, true);
        Host.RunFrames(1);
        Input.SetKey(KeyCode.W, false);
        Assert.True(Host.RunUntil(() => gulgor.transform.position.y > 1f, 1f));
        float y = gulgor.transform.position.y;
        // In the melee state, ButtonSwitch1 taken in the air brings out the pod. While he moves
        // right for 10 frames, the pod keeps his x and its original y.
        change.ButtonSwitch1();
        Assert.True(platform.activeSelf);
        Assert.Equal(y - 0.75f, platform.transform.position.y, 3);
        Input.SetKey(KeyCode.D, true);
        Host.RunFrames(10);
        Input.SetKey(KeyCode.D, false);
        Assert.Equal(gulgor.transform.position.x, platform.transform.position.x, 3);
        Assert.Equal(y - 0.75f, platform.transform.position.y, 3);

        // Landed, on the ground: bones do not hurt while the pod is out, which is two real seconds.
        Assert.True(Host.RunUntil(() => move.isGrounded && player.pstate == Player.PlayerStates.IDLE, 3f));
        anim.Play("gulgor_idle_");  // the controller's landing transition
        // SendMessage calls OnParticleCollision on the parts with Gulgor as the other object. The
        // particle system holds two collision events, so this counts as two bones hitting.
        Host.SendMessage(parts, "OnParticleCollision", gulgor);
        Assert.Equal(100, player.Health, 1);
        // Sleep lets the pod's two real seconds pass, and one frame then lets it go.
        System.Threading.Thread.Sleep(2000);
        Host.RunFrames(1);
        Assert.False(platform.activeSelf);
        // Then each bone hurts (two in one frame) and staggers him.
        Host.SendMessage(parts, "OnParticleCollision", gulgor);
        Host.RunFrames(2);
        // Two collision events at skeletonDamage 4 give 100 − 8 = 92.
        Assert.Equal(100 - 8, player.Health, 1);
        Assert.Equal(Player.PlayerStates.DAMAGED, player.pstate);
        Host.RunSeconds(1f);

        // The axe's hit effect (its animation event) appears at the rat's x, at the hit box's y.
        enemyGo.transform.position = gulgor.transform.position + new Vector3(1.2f, 0, 0);
        Swing();
        Assert.Equal(80, enemy.health);
        // EffectLoader with 1 picks the axe effect, matching hit box child 1. The effect lands at
        // z 1 and is not flipped while he faces right; after he turns left with A, the next one is
        // flipped.
        Host.SendMessage(gulgor, "EffectLoader", 1);
        var hit = UnityEngine.Object.FindObjectsOfType<SpriteRenderer>().Single(r => r.name.StartsWith("AxeEffect"));
        var axeBox = attacks.hitBoxHolder.transform.GetChild(1);
        Assert.Equal(new Vector3(enemyGo.transform.position.x, axeBox.position.y, 1), hit.transform.position);
        Assert.False(hit.flipX);
        Host.RunSeconds(1f);
        Input.SetKey(KeyCode.A, true);
        Host.RunFrames(2);
        Input.SetKey(KeyCode.A, false);
        Host.SendMessage(gulgor, "EffectLoader", 1);
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<SpriteRenderer>(), r => r.name.StartsWith("AxeEffect") && r.flipX);

        // The laser state with rapid fire and the charge skill: speed 5 and the charge hit box,
        // both undone when the state ends.
        Host.RunSeconds(1f);
        enemyGo.SetActive(false);
        player.ButtonSwitchPressed();
        Host.RunFrames(2);
        change.ButtonSwitch1();
        Assert.True(anim.GetBool("laser"));
        // The state behaviour is attached to slimeBeamCharge. Entering that state is expected to
        // set speed 5 and show the charge box, and leaving it for idle to restore speed 1 and hide
        // the box.
        anim.AddBehaviour<GulgorAnimatorLaserStateBehavior>("slimeBeamCharge");
        anim.Play("slimeBeamCharge");
        Assert.Equal(5, anim.speed);
        Assert.True(charge.activeSelf);
        anim.Play("gulgor_idle_");
        Assert.Equal(1, anim.speed);
        Assert.False(charge.activeSelf);
        Assert.Empty(Host.Errors);
    }
}
