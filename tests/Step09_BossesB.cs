using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Builds each boss from bare GameObjects, drives it frame by frame through Host, and checks the
/// outcome through asserts. The internal static builders are also used by Step09_BossesB_Rules, so
/// changing a builder's names, positions or health values changes those theories as well.
/// </summary>
public class Step09_BossesB : GameTest
{
    // The player as the boss scripts look it up: "Player_Gulgor", tagged Player, a body for
    // trigger messages, and an inert Player component (its own update is another step's job).
    internal static GameObject Gulgor(float x, float y = 0)
    {
        var g = Make("Player_Gulgor");
        g.tag = "Player";
        g.transform.position = new Vector3(x, y, 0);
        g.AddComponent<BoxCollider2D>();
        // In Unity, trigger messages need a Rigidbody2D on one side of the pair. Making it
        // kinematic keeps gravity from moving the player, so the positions the tests set by hand
        // stay put.
        g.AddComponent<Rigidbody2D>().isKinematic = true;
        g.AddComponent<Player>().enabled = false;
        return g;
    }

    // Gulgor's melee hit box placed on a target: the game's HitBox turns the damage into an
    // IHealth write on its trigger enter.
    internal static HitBox Strike(GameObject target, float damage)
    {
        var h = Make("HitBox");
        // The box is placed exactly on the target's position, so its trigger overlaps the target's
        // collider as soon as physics runs.
        h.transform.position = target.transform.position;
        h.AddComponent<BoxCollider2D>().isTrigger = true;
        h.AddComponent<Rigidbody2D>().isKinematic = true;
        var box = h.AddComponent<HitBox>();
        box.hitBoxType = HitBox.HitBoxType.PLAYER;
        // damage is a delegate rather than a plain number. The lambda captures the amount passed
        // in.
        box.damage = () => damage;
        // One frame lets the trigger enter fire before the method returns. Callers assert health
        // straight after Strike and rely on the hit already being applied.
        Host.RunFrames(1);
        return box;
    }

    /// <summary>
    /// Registers a UserDataHandler and a DataHandler under their tags, with the stored SFX volume
    /// at 0.5. The Sludgketon fixtures call this before building the boss.
    /// </summary>
    internal static void Settings()
    {
        var u = Make("UserDataHandler");
        u.tag = "UserDataHandler";
        u.AddComponent<UserDataHandler>();
        var d = Make("DataHandler");
        d.tag = "DataHandler";
        d.AddComponent<DataHandler>().storedSFXvolume = 0.5f;
    }

    /// <summary>
    /// A trigger collider with no body. It only gets trigger messages against objects that carry a
    /// Rigidbody2D, such as the player, a hit box or a receptee.
    /// </summary>
    internal static GameObject Trigger(string name, float x, float y = 0)
    {
        var go = Make(name);
        go.transform.position = new Vector3(x, y, 0);
        go.AddComponent<BoxCollider2D>().isTrigger = true;
        return go;
    }

    internal static GameObject Sludgketon(float x, out SludgketonBehavior boss)
    {
        var go = Make("Sludgketon");
        go.tag = "hostile";
        go.transform.position = new Vector3(x, 0, 0);
        go.AddComponent<BoxCollider2D>();
        go.AddComponent<Animator>();
        boss = go.AddComponent<SludgketonBehavior>();
        // Chained assignment, so the boss starts at full health: 100 of 100. Sludgketon_Revives
        // depends on this maximum.
        boss.maxHealth = boss.currentHealth = 100;
        // The earthquake sound is its own object with an AudioSource.
        boss.earthquakeSound = Make("Earthquake");
        boss.earthquakeSound.AddComponent<AudioSource>();
        // An empty bar array means no bar is touched. Sludgketon_Revives replaces it with one
        // Image to check its colour.
        boss.barImages = new Image[0];
        return go;
    }

    // The virus puzzle: three spinning rings with their drag handles (a "ButtonCamera" must
    // exist), three receptees with their receptors placed apart, and the phage counting on the
    // boss's animator.
    internal static GameObject Puzzle(Animator sludgAnimator, out VirusPuzzleBehavior[] rings,
        out VirusPuzzleRecepteeBehavior[] receptees, out GameObject[] receptors)
    {
        var phage = Make("Phage");
        phage.AddComponent<Animator>();
        var ph = phage.AddComponent<VirusPuzzlePhage>();
        ph.sludgeketonAnimator = sludgAnimator;
        rings = new VirusPuzzleBehavior[3];
        receptees = new VirusPuzzleRecepteeBehavior[3];
        receptors = new GameObject[3];
        // Ring i sits at x = 400 + 100i (400, 500, 600). Receptee i sits at (200 + 5i, 50) and
        // receptor i at (200 + 5i, 80), 30 apart, so no receptor touches its receptee until a test
        // moves it.
        for (int i = 0; i < 3; i++)
        {
            var ring = Make("Ring" + i);
            ring.AddComponent<RectTransform>().position = new Vector3(400 + i * 100, 300, 0);
            rings[i] = ring.AddComponent<VirusPuzzleBehavior>();
            Make("Dragger" + i, ring).AddComponent<VirusPuzzleCellDraggerBehavior>().cell = rings[i];
            // Casting the index gives each pair one of the first three enum values. Receptee i and
            // receptor i share a colour, so only same-index pairs match.
            var colour = (VirusPuzzleReceptorBehavior.ReceptorColor)i;
            var e = Trigger("Receptee" + i, 200 + i * 5, 50);
            // The receptee carries the kinematic body because receptors have none. Without it,
            // moving a receptor onto a receptee would raise no trigger message.
            e.AddComponent<Rigidbody2D>().isKinematic = true;
            receptees[i] = e.AddComponent<VirusPuzzleRecepteeBehavior>();
            receptees[i].receptorColor = colour;
            receptors[i] = Trigger("Receptor" + i, 200 + i * 5, 80);
            receptors[i].AddComponent<VirusPuzzleReceptorBehavior>().receptorColor = colour;
        }
        // The phage gets the same arrays the caller receives through the out parameters, so the
        // tests move and stop exactly the objects the phage checks.
        ph.receptees = receptees;
        ph.circles = rings;
        return phage;
    }

    // A quarter-turn drag on a ring's handle, as the event system sends it.
    internal static void StopByDrag(VirusPuzzleBehavior ring)
    {
        var dragger = ring.GetComponentInChildren<VirusPuzzleCellDraggerBehavior>();
        // GameObject.Find returns null when no "ButtonCamera" exists, and this line would then
        // throw. Each test that drags sets that camera up first.
        var c = (Vector2)GameObject.Find("ButtonCamera").GetComponent<Camera>().WorldToScreenPoint(ring.transform.position);
        // The drag begins 50 pixels right of the ring's screen centre and moves to 50 pixels above
        // it. That is a 90-degree sweep about the centre, from angle 0 to angle 90 in screen
        // space.
        dragger.OnBeginDrag(new PointerEventData { position = c + new Vector2(50, 0) });
        dragger.OnDrag(new PointerEventData { position = c + new Vector2(0, 50) });
    }

    [Fact]
    public void J28_Sludgketon()
    {
        // Declared outside the Build lambda so the lambda can assign them and the assertions after
        // Build can read them.
        GameObject gulgor = null, sludg = null, phage = null;
        SludgketonBehavior boss = null;
        EntryToSludgketonBehavior[] pipes = null;
        VirusPuzzleBehavior[] rings = null;
        VirusPuzzleRecepteeBehavior[] receptees = null;
        GameObject[] receptors = null;
        Transform solved = null;
        SludgketonInsigniaHurtbox orb = null;
        SludgketonDebrisPlatformBehavior platform = null;
        ConversationProcessor talk = null;
        Host.Build(() =>
        {
            Settings();
            // The camera starts at y = 3. Every camera-shake assertion below compares against 3
            // and the 3 to 3.2 window.
            Make("LevelCamera").transform.position = new Vector3(0, 3, -10);
            Make("ButtonCamera").AddComponent<Camera>();
            Make("GameFader").AddComponent<Image>().gameObject.AddComponent<ScreenFader>();
            // The player starts at x = -20, the same x as PipeStart and the InPipe trigger, so the
            // lead-in begins inside the pipe mouth.
            gulgor = Gulgor(-20);
            var target = Make("PipeStart").transform;
            target.position = new Vector3(-20, 0, 0);
            Trigger("InPipe", -20).AddComponent<InPipe>();
            solved = Make("PipeSolved").transform;
            solved.position = new Vector3(60, 0, 0);
            // Select hands each prime its index, so pipes 2, 3, 5, 7 and 11 stand at x = 0, 10,
            // 20, 30 and 40. Every pipe has the same two destinations: PipeStart and PipeSolved at
            // (60, 0, 0).
            pipes = new[] { 2, 3, 5, 7, 11 }.Select((n, i) =>
            {
                var p = Trigger("Pipe" + n, i * 10).AddComponent<EntryToSludgketonBehavior>();
                p.numberRepresentation = n;
                p.target = target;
                p.targetSolved = solved;
                return p;
            }).ToArray();

            // The boss stands at x = 70, to the right of every pipe and of PipeSolved.
            sludg = Sludgketon(70, out boss);
            // The phage gets the boss's own animator, so a solved puzzle shows up as the boss's
            // "puzzlesSolved" integer.
            phage = Puzzle(sludg.GetComponent<Animator>(), out rings, out receptees, out receptors);

            // An insignia orb, a debris platform, and the dialog whose tenth line starts a shake.
            var insignia = Make("Insignia");
            insignia.tag = "hostile";
            insignia.transform.position = new Vector3(80, 5, 0);
            insignia.AddComponent<BoxCollider2D>();
            orb = insignia.AddComponent<SludgketonInsigniaHurtbox>();
            orb.maxHealth = orb.currentHealth = 20;
            orb.sludgketonAnimator = sludg.GetComponent<Animator>();
            platform = Make("DebrisPlatform").AddComponent<SludgketonDebrisPlatformBehavior>();
            platform.transform.position = new Vector3(0, 2, 0);
            platform.sludgKeton = sludg.transform;
            boss.debrisPlatforms = new[] { platform.gameObject.AddComponent<Animator>() };
            talk = Make("AllPurposeInGameDialog").AddComponent<ConversationProcessor>();
            talk.leftSpeakerText = talk.rightSpeakerText = Make("Line").AddComponent<Text>();
            talk.leftSpeakerPortrait = talk.rightSpeakerPortrait = Make("Face").AddComponent<Animator>();
            talk.skipButton = talk.continueButton = Make("Buttons");
            (talk.pauseActive = Make("PauseMenu")).SetActive(false);
        });
        // Two frames let the platform settle on the boss. It was built at (0, 2, 0) and is
        // expected at (64, 2, 0): 6 left of the boss at x = 70, with its y kept.
        Host.RunFrames(2);
        Assert.Equal(new Vector3(64, 2, 0), platform.transform.position);
        // Before SetStart the orb is expected to ignore the hit: it stays at 20 of 20.
        Strike(orb.gameObject, 5);
        Assert.Equal(20f, orb.CurrentHealth);

        // The lead-in: falling out of the pipe mouth, then into the pipes 2, 3, 5, 7, 11.
        foreach (var pipe in pipes)
        {
            // x = -30 is off every trigger, so the player is outside the pipe mouth at -20. One
            // frame there is expected to leave it FALLING.
            gulgor.transform.position = new Vector3(-30, 0, 0);
            Host.RunFrames(1);
            Assert.Equal(Player.PlayerStates.FALLING, gulgor.GetComponent<Player>().pstate);
            // Dropping the player straight onto a pipe's trigger, one frame after leaving the
            // mouth.
            gulgor.transform.position = pipe.transform.position;
            Host.RunFrames(1);
            // The pipes are entered in array order. For 2, 3, 5 and 7 the test expects the player
            // back at PipeStart (x = -20) after about 2 s. The last pipe sends it to PipeSolved,
            // which the assertion after the loop checks.
            if (pipe.numberRepresentation != 11)
            {
                Host.RunSeconds(2.1f);
                Assert.Equal(-20f, gulgor.transform.position.x, 3);
            }
        }
        Assert.Equal(solved.position, gulgor.transform.position);

        // The fight: an animation event starts it, and the float state drifts toward the player.
        var animator = sludg.GetComponent<Animator>();
        // The state-machine behaviour is attached after Build, so it is live only from here on.
        animator.AddBehaviour<SludgketonStateMachineBehavior>();
        // SetStart stands in for the animation event that begins the fight. Both later hits on the
        // boss and on the orb depend on it.
        boss.SetStart();
        animator.Play("Sludgketon_Float");
        // After 30 frames the boss is expected to have drifted from 70 to about 68.5, toward the
        // player at 60. A y angle of 0 is the facing when the player is on the left;
        // Boss_FacingKeepsUpright expects 180 with the player on the right.
        Host.RunFrames(30);
        Assert.InRange(sludg.transform.position.x, 68.3f, 68.7f);
        Assert.Equal(0f, sludg.transform.eulerAngles.y, 3);

        // Now that the fight has started, the hit counts: 100 - 10 = 90.
        Strike(sludg, 10);
        Assert.Equal(90f, boss.CurrentHealth);
        // The platform keeps its offset of about -6 from the boss after the boss has moved, so it
        // follows the boss rather than staying at 64.
        Assert.InRange(platform.transform.position.x - sludg.transform.position.x, -6.1f, -5.9f);

        // Once started, the orb takes hits through IHealth and hides at zero.
        Strike(orb.gameObject, 5);
        // 20 - 5 = 15. The earlier identical strike was ignored only because the fight had not
        // started.
        Assert.Equal(15f, orb.CurrentHealth);
        // 15 more brings the orb to exactly 0. At that point it is expected to deactivate its own
        // GameObject.
        Strike(orb.gameObject, 15);
        Assert.False(orb.gameObject.activeSelf);

        // Debris platforms gather and scatter on the boss's events; a shake waits for the tenth
        // line, then lifts the camera up to 0.2 above where it stood.
        boss.DebrisPlatformGather();
        // Gather and scatter both work through the same "gathered" bool on each debris-platform
        // animator.
        Assert.True(boss.debrisPlatforms[0].GetBool("gathered"));
        boss.DebrisPlatformScatter();
        Assert.False(boss.debrisPlatforms[0].GetBool("gathered"));
        var cam = GameObject.Find("LevelCamera").transform;
        // Eleven identical lines make CurrentDisplayedLine = 10 a valid index. The null second
        // argument is passed as-is.
        talk.Configure(new TextAsset(string.Join("\n", Enumerable.Repeat("Sludgketon: Hss", 11))), null);
        platform.StartCameraShake();
        Host.RunFrames(5);
        // With the dialog still short of that line, five frames of a started shake leave the
        // camera at exactly 3.
        Assert.Equal(3f, cam.position.y);
        // Setting the displayed line directly stands in for clicking through the dialog.
        talk.CurrentDisplayedLine = 10;
        Host.RunFrames(3);
        // Once the line is reached, the camera is expected to rise, but never more than 0.2 above
        // its start of 3.
        Assert.InRange(cam.position.y, 3f, 3.2f);
        // A second shake started by the boss is expected to keep within the same 3 to 3.2 window.
        boss.StartCameraShake();
        Assert.InRange(cam.position.y, 3f, 3.2f);

        // The virus puzzle: receptors dragged onto their receptees and each ring stopped by a drag.
        for (int i = 0; i < 3; i++) receptors[i].transform.position = receptees[i].transform.position;
        Host.RunFrames(1);
        // With receptors matched but rings still spinning, no puzzle is counted yet.
        Assert.Equal(0, animator.GetInteger("puzzlesSolved"));
        // Stopping every ring after the receptors are matched completes the puzzle. Three frames
        // let the phage count it and set "attached" on its own animator.
        foreach (var ring in rings) StopByDrag(ring);
        Host.RunFrames(3);
        Assert.Equal(1, animator.GetInteger("puzzlesSolved"));
        Assert.True(phage.GetComponent<Animator>().GetBool("attached"));

        // Death at zero, with the achievement.
        Social.SetSignedIn(true);
        // 1000 is far above the remaining 90, so this single hit takes the boss to zero.
        Strike(sludg, 1000);
        // The death state is checked with no frame run after the strike, so the hit itself is
        // expected to move the animator there.
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Sludgketon_Death"));
        Assert.Equal(100.0, Social.progress["ACHIEVEMENT_ID_PLACEHOLDER"]);
        // Any error logged during the run is collected by Host. An empty list is part of the pass
        // condition.
        Assert.Empty(Host.Errors);
    }

    // The virus puzzle shows while Gulgor stands at it, in place of the pause and inventory
    // buttons; the giant phage spins, and each barrier opens once its whole set of parts is held.
    [Fact]
    public void J28_PuzzleDisplayAndPhageBarriers()
    {
        GameObject gulgor = null, puzzle = null, pause = null, inventory = null, spot = null;
        GiantPhageBlockerSpinnerBehavior phage = null;
        Host.Build(() =>
        {
            // The player starts at x = -10, off the puzzle spot at 0, so a later move onto it
            // gives a fresh trigger enter.
            gulgor = Gulgor(-10);
            // PlayerData holds the collected-part flags that the giant phage reads for its
            // barriers.
            gulgor.AddComponent<PlayerData>();
            pause = Make("pause");
            inventory = Make("btnInventory");
            (puzzle = Make("VirusPuzzle")).SetActive(false);
            spot = Trigger("PuzzleSpot", 0);
            spot.AddComponent<PuzzleDisplayTriggerBehavior>().puzzle = puzzle;
            phage = Make("GiantPhage").AddComponent<GiantPhageBlockerSpinnerBehavior>();
            // Barrier order is AI, Command, Override, and the assertions below index the blockers
            // in that order. All three are triggers at x = 20.
            phage.blockers = new[] { "AI", "Command", "Override" }.Select(n => Trigger(n + "Barrier", 20).GetComponent<Collider2D>()).ToArray();
        });
        // One frame with the player off the spot comes first, so the move onto it is seen as an
        // entry.
        Host.RunFrames(1);
        gulgor.transform.position = Vector3.zero;
        Host.RunFrames(2);
        // On the spot, the puzzle is expected on and both button objects off.
        Assert.True(puzzle.activeSelf && !pause.activeSelf && !inventory.activeSelf);
        gulgor.transform.position = new Vector3(-10, 0, 0);
        Host.RunFrames(2);
        // Leaving the spot is expected to reverse all three.
        Assert.True(!puzzle.activeSelf && pause.activeSelf && inventory.activeSelf);
        gulgor.transform.position = Vector3.zero;
        Host.RunFrames(2);
        // No frame runs between deactivating the spot and the assertion, so turning the spot off
        // must restore the buttons and hide the puzzle within that call.
        spot.SetActive(false);
        Assert.True(!puzzle.activeSelf && pause.activeSelf && inventory.activeSelf);

        // One radian a second about z; the AI unit's three parts open only the first barrier.
        phage.transform.rotation = Quaternion.identity;
        Host.RunSeconds(1f);
        // One radian is Mathf.Rad2Deg, about 57.3 degrees. The 0.5 tolerance absorbs frame-timing
        // rounding.
        Assert.Equal(Mathf.Rad2Deg, phage.transform.eulerAngles.z, 0.5f);
        var data = gulgor.GetComponent<PlayerData>();
        // All three AI parts are set: the first barrier should open.
        data.HasCollectedAIUnitIO = data.HasCollectedAIUnitMemory = data.HasCollectedAIUnitProcessor = true;
        // Four Command parts without the processor. The test expects the Command barrier to stay
        // closed until the fifth.
        data.HasCollectedCommandUnitAntenna = data.HasCollectedCommandUnitCamera = data.HasCollectedCommandUnitIO = data.HasCollectedCommandUnitMemory = true;
        Host.RunFrames(1);
        Assert.Equal(new[] { false, true, true }, phage.blockers.Select(b => b.gameObject.activeSelf));
        // The fifth Command part completes that set. The second barrier opens while Override stays
        // closed.
        data.HasCollectedCommandUnitProcessor = true;
        Host.RunFrames(1);
        Assert.Equal(new[] { false, false, true }, phage.blockers.Select(b => b.gameObject.activeSelf));
        Assert.Empty(Host.Errors);
    }

    internal static GameObject Squid(float x, out SquidBodyBehavior body)
    {
        var go = Make("SquidBody");
        go.tag = "hostile";
        go.transform.position = new Vector3(x, 0, 0);
        go.AddComponent<BoxCollider2D>();
        go.AddComponent<Animator>();
        body = go.AddComponent<SquidBodyBehavior>();
        body.maxHealth = body.currentHealth = 100;
        // The limits sit 30 either side of the body: x - 30 and x + 30.
        body.leftlimit = Make("SquidLeftLimit").transform;
        body.leftlimit.position = new Vector3(x - 30, 0, 0);
        body.rightLimit = Make("SquidRightLimit").transform;
        body.rightLimit.position = new Vector3(x + 30, 0, 0);
        // Four tentacles and four anchor points. Anchor i is a child of the body at local x = 2i -
        // 3, that is -3, -1, 1, 3, so the anchors move with the body.
        body.squidTentacles = new SquidTentacleBehavior[4];
        body.tentacleLocations = new Transform[4];
        for (int i = 0; i < 4; i++)
        {
            body.tentacleLocations[i] = Make("TentacleLocation" + i, go).transform;
            body.tentacleLocations[i].localPosition = new Vector3(i * 2 - 3, 0, 0);
            // Tentacles are not parented to the body. They start at (x, -5) and are expected to
            // move to their anchors on their own.
            var t = Make("Tentacle" + i);
            t.tag = "hostile";
            t.transform.position = new Vector3(x, -5, 0);
            t.AddComponent<BoxCollider2D>();
            t.AddComponent<Animator>();
            body.squidTentacles[i] = t.AddComponent<SquidTentacleBehavior>();
            // Mode i comes from the index, so tentacle 0 has the first mode. The test treats it as
            // the axe.
            body.squidTentacles[i].tentacleMode = (SquidTentacleBehavior.SquidTentacleMode)i;
            body.squidTentacles[i].maxHealth = body.squidTentacles[i].currentHealth = 50;
        }
        return go;
    }

    [Fact]
    public void J29_Squid()
    {
        GameObject squid = null, spawner = null;
        SquidBodyBehavior body = null;
        Host.Build(() =>
        {
            Gulgor(20);
            squid = Squid(0, out body);
            var bullet = Make("SquidBullet");
            bullet.SetActive(false);
            bullet.AddComponent<BoxCollider2D>().isTrigger = true;
            // Zero gravity keeps a fired bullet's velocity constant, so its measured velocity is
            // the launch velocity.
            bullet.AddComponent<Rigidbody2D>().gravityScale = 0;
            bullet.AddComponent<PooledClone>();
            bullet.AddComponent<BulletBehavior>().projectileOwner = BulletBehavior.ProjectileOwner.Enemy;
            // The spawner is a child of the squid, so it takes on the body's position and turn.
            spawner = Make("BulletSpawner", squid);
            spawner.AddComponent<ClonePooler>().original = bullet.GetComponent<PooledClone>();
            spawner.AddComponent<SquidBulletSpawnerBehavior>();
        });
        // Behaviours are added after Build, once all tentacle animators exist.
        squid.GetComponent<Animator>().AddBehaviour<SquidBodyStateMachineBehavior>();
        foreach (var t in body.squidTentacles) t.GetComponent<Animator>().AddBehaviour<SquidTentacleStateMachineBehavior>();
        squid.GetComponent<Animator>().Play("SquidBody_Idle");
        Host.RunFrames(30);

        // The body closes in on the player and faces it; the tentacles keep to their places under
        // it, and the one holding the attack slot attacks.
        Assert.InRange(squid.transform.position.x, 1.3f, 1.7f);
        Assert.Equal(180f, squid.transform.eulerAngles.y, 2);
        var axe = body.squidTentacles[0];
        Assert.True(axe.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("SquidTentacleAxe_Idle"));
        // The axe is expected within 0.1 of its anchor, which itself has moved with the body.
        Assert.InRange(axe.transform.position.x - body.tentacleLocations[0].position.x, -0.1f, 0.1f);
        // The axe tentacle holds the attack slot, so only it is expected to have "double" set.
        // Tentacle 1's "normal" stays false.
        Assert.True(axe.GetComponent<Animator>().GetBool("double"));
        Assert.False(body.squidTentacles[1].GetComponent<Animator>().GetBool("normal"));

        // The bullet spawner fires along its facing.
        var flying = Object.FindObjectsOfType<BulletBehavior>().Where(b => b.gameObject.activeSelf).ToList();
        spawner.GetComponent<SquidBulletSpawnerBehavior>().ReleaseBullet();
        var shot = Object.FindObjectsOfType<BulletBehavior>().Single(b => b.gameObject.activeSelf && !flying.Contains(b));
        Assert.Equal(spawner, shot.origin);
        // An x velocity of -20 with zero y means a straight horizontal shot of speed 20 toward -x.
        Assert.Equal(-20f, shot.GetComponent<Rigidbody2D>().velocity.x, 3);
        Assert.Equal(0f, shot.GetComponent<Rigidbody2D>().velocity.y, 3);

        Strike(axe.gameObject, 10);
        // Tentacles take strikes on their own health pool: 50 - 10 = 40, separate from the body's.
        Assert.Equal(40f, axe.CurrentHealth);
        Strike(squid, 10);
        Assert.Equal(90f, body.CurrentHealth);

        Strike(squid, 1000);
        // The "dead" flag is checked after one frame, so it may be set on the frame after the hit
        // rather than by the hit itself.
        Host.RunFrames(1);
        Assert.True(squid.GetComponent<Animator>().GetBool("dead"));
        Assert.Empty(Host.Errors);
    }

    internal static GameObject Alligator(float x, out GiantAlligatorBehavior gator)
    {
        var go = Make("GiantAlligator");
        go.tag = "hostile";
        go.transform.position = new Vector3(x, 0, 0);
        go.AddComponent<BoxCollider2D>();
        go.AddComponent<Animator>();
        gator = go.AddComponent<GiantAlligatorBehavior>();
        // The alligator's health field is health, not currentHealth. CurrentHealth is the value
        // the asserts read.
        gator.maxHealth = gator.health = 100;
        // An inactive template. The test later finds a clone named "SlimeEmitter(Clone)", not this
        // object.
        gator.slimeEmitter = Make("SlimeEmitter");
        gator.slimeEmitter.SetActive(false);
        // The coin template stays inactive. The pooler's clones, named "Coin(Clone)", are what the
        // coin shower count checks.
        var coin = Make("Coin");
        coin.SetActive(false);
        coin.AddComponent<PooledClone>();
        gator.coinPooler = Make("CoinPooler").AddComponent<ClonePooler>();
        gator.coinPooler.original = coin.GetComponent<PooledClone>();
        return go;
    }

    [Fact]
    public void J30_GiantAlligator()
    {
        GameObject gator = null;
        GiantAlligatorBehavior boss = null;
        Transform cam = null;
        Host.Build(() =>
        {
            Gulgor(20);
            cam = Make("LevelCamera").transform;
            cam.position = new Vector3(0, 3, -10);
            gator = Alligator(0, out boss);
        });
        // One frame runs before the behaviour is attached, so the boss's own setup has happened
        // first.
        Host.RunFrames(1);
        var animator = gator.GetComponent<Animator>();
        animator.AddBehaviour<GiantAlligatorStateMachineBehavior>();

        // Hits before the fight starts count for nothing.
        Strike(gator, 10);
        // Before StartFight the strike changes nothing: health stays at 100.
        Assert.Equal(100f, boss.CurrentHealth);

        // The run chases the player at 10 units a second and shakes the camera.
        boss.StartFight();
        animator.Play("GiantAlligator_Run 0");
        Host.RunFrames(30);
        // At 10 units a second, 30 frames give about 5 when each frame is 1/60 s. The 4.8 to 5.2
        // window allows for timing.
        Assert.InRange(gator.transform.position.x, 4.8f, 5.2f);
        Assert.Equal(0f, gator.transform.position.y, 3);
        // During the run the camera is expected to shake within 0.2 above its start at y = 3.
        Assert.InRange(cam.position.y, 3f, 3.2f);
        animator.Play("GiantAlligator_Idle 0");
        // No frame runs between Play and this assertion, so leaving the run state must put the
        // camera back at 3 at once.
        Assert.Equal(3f, cam.position.y, 3);

        boss.StartCoinShower();
        Host.RunFrames(5);
        // Five frames after StartCoinShower, exactly 12 active coin clones are expected.
        Assert.Equal(12, Object.FindObjectsOfType<PooledClone>().Count(c => c.name == "Coin(Clone)"));

        Strike(gator, 10);
        Assert.Equal(90f, boss.CurrentHealth);
        Strike(gator, 1000);
        Host.RunFrames(1);
        // The death state is checked one frame after the killing hit.
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("GiantAlligator_Death"));

        // The death animation releases the slime, with the achievement.
        Social.SetSignedIn(true);
        boss.ReleaseSlime();
        Host.RunFrames(1);
        var slime = Object.FindObjectsOfType<Transform>().Single(t => t.name == "SlimeEmitter(Clone)");
        // The slime clone is expected one unit above the alligator.
        Assert.Equal(gator.transform.position + Vector3.up, slime.position);
        Assert.Equal(100.0, Social.progress["ACHIEVEMENT_ID_PLACEHOLDER"]);
        Assert.Empty(Host.Errors);
    }

    // An enemy shot as the bosses pool it.
    internal static PooledClone EnemyBullet(string name)
    {
        var bullet = Make(name);
        // Templates stay inactive so that only pooled clones fly. FindObjectsOfType returns active
        // objects only, which is how tests tell shots apart.
        bullet.SetActive(false);
        bullet.AddComponent<BoxCollider2D>().isTrigger = true;
        bullet.AddComponent<Rigidbody2D>().gravityScale = 0;
        bullet.AddComponent<BulletBehavior>().projectileOwner = BulletBehavior.ProjectileOwner.Enemy;
        return bullet.AddComponent<PooledClone>();
    }

    [Fact]
    public void J31_Amoeba()
    {
        GameObject amoeba = null, talk = null;
        AmoebaBossBehavior boss = null;
        AmoebaSounds sounds = null;
        Host.Build(() =>
        {
            Gulgor(20);
            // The conversation object starts active. While it is active the boss is expected to
            // take no damage.
            talk = Make("AmoebaConversation");
            amoeba = Make("Amoeba");
            amoeba.tag = "hostile";
            amoeba.AddComponent<BoxCollider2D>();
            amoeba.AddComponent<Animator>();
            amoeba.AddComponent<AudioSource>();
            sounds = amoeba.AddComponent<AmoebaSounds>();
            // Three named clips. The names are what assertions could compare, and the second
            // argument is passed through unchanged.
            sounds.amoebaSounds = new[] { new AudioClip("idle", 2), new AudioClip("tusok", 1), new AudioClip("fire", 1) };
            amoeba.AddComponent<ClonePooler>().original = EnemyBullet("Slime");
            boss = amoeba.AddComponent<AmoebaBossBehavior>();
            boss.maxHealth = boss.health = 100;
            boss.amoebaConversation = talk;
            // Eight spawn points, all children of the amoeba and all at its origin.
            boss.bulletSpawnPoints = Enumerable.Range(0, 8).Select(i => Make("SpawnPoint" + i, amoeba).transform).ToArray();
            boss.slimeEmitter = Make("SlimeEmitter");
            boss.slimeEmitter.AddComponent<ParticleSystem>();
            boss.slimeEmitter.SetActive(false);
        });
        Host.RunFrames(1);

        // No harm while it talks.
        Strike(amoeba, 10);
        Assert.Equal(100f, boss.CurrentHealth);
        // Hiding the conversation is what ends the no-harm phase for the later strikes.
        talk.SetActive(false);

        // The bullet rain opens with a spiral: a shot every 0.1 s, each turned 10 degrees on.
        sounds.IdleSound();
        sounds.OpenFire();
        // OpenFire is expected to start the amoeba's AudioSource playing.
        Assert.True(amoeba.GetComponent<AudioSource>().isPlaying);
        var shots = new System.Collections.Generic.List<Rigidbody2D>();
        // Iteration 0 starts the rain and the other 14 each run one frame. New bullets are found
        // by comparing with the set taken just before. At 1/60 s per frame, 14 frames span about
        // 0.23 s, room for shots at 0, 0.1 and 0.2 s.
        for (int f = 0; f < 15; f++)
        {
            var before = Object.FindObjectsOfType<BulletBehavior>().ToList();
            if (f == 0) boss.StartBulletRain();
            else Host.RunFrames(1);
            shots.AddRange(Object.FindObjectsOfType<BulletBehavior>().Where(b => !before.Contains(b)).Select(b => b.GetComponent<Rigidbody2D>()));
        }
        Assert.Equal(3, shots.Count);
        for (int i = 0; i < 3; i++)
        {
            // Shot i moves at unit speed at 10i degrees. Shot 1 is expected at about (0.985,
            // 0.174) and shot 2 at (0.940, 0.342).
            Assert.Equal(Mathf.Cos(i * 10 * Mathf.Deg2Rad), shots[i].velocity.x, 3);
            Assert.Equal(Mathf.Sin(i * 10 * Mathf.Deg2Rad), shots[i].velocity.y, 3);
        }

        Strike(amoeba, 10);
        Assert.Equal(90f, boss.CurrentHealth);
        Social.SetSignedIn(true);
        Strike(amoeba, 1000);
        Assert.True(amoeba.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Amoeba_Death"));
        Assert.Equal(100.0, Social.progress["ACHIEVEMENT_ID_PLACEHOLDER"]);
        boss.ReleaseSlime();
        Host.RunFrames(1);
        // The emitter template is inactive and FindObjectsOfType skips inactive objects, so the
        // only system found is the released clone.
        var slime = Object.FindObjectsOfType<ParticleSystem>().Single();
        Assert.Equal(100, slime.maxParticles);
        // The amoeba was never moved, so the slime is expected at the origin, the amoeba's
        // position.
        Assert.Equal(amoeba.transform.position, slime.transform.position);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void J32_PlantBoss()
    {
        GameObject plant = null, env = null;
        PlantBossBehavior boss = null;
        Animator wall = null;
        Animator[] vines = null;
        Host.Build(() =>
        {
            Gulgor(20);
            plant = Make("PlantBoss");
            plant.tag = "hostile";
            // The plant stands at y = 1. The slime is checked later at y = 3, 2 above it.
            plant.transform.position = new Vector3(0, 1, 0);
            plant.AddComponent<BoxCollider2D>();
            plant.AddComponent<Animator>();
            plant.AddComponent<AudioSource>();
            plant.AddComponent<PlantBossSoundMain>().mainBoss = new[] { new AudioClip("idle", 2), new AudioClip("death", 2) };
            boss = plant.AddComponent<PlantBossBehavior>();
            boss.maxHealth = boss.health = 100;
            wall = Make("Wall").AddComponent<Animator>();
            boss.wall = wall;
            // Vine i is the animator TriggerAttack(i) is expected to drive. Index 1 sets "whip"
            // and index 2 sets "stab".
            vines = Enumerable.Range(0, 3).Select(i => Make("Vine" + i).AddComponent<Animator>()).ToArray();
            boss.attacks = vines;
            env = Make("PlantEnvironment");
            env.AddComponent<AudioSource>();
            env.AddComponent<PlantBossSoundEnvironment>().plantSounds = new[] { new AudioClip("smash", 1), new AudioClip("stab", 1) };
            boss.slimeEmitter = Make("SlimeEmitter");
            boss.slimeEmitter.SetActive(false);
        });
        Host.RunFrames(1);

        // Before the start: no harm and no attacks.
        Strike(plant, 10);
        // Before the start, an attack request is expected to change nothing on the vines.
        boss.TriggerAttack(1);
        Assert.Equal(100f, boss.CurrentHealth);
        Assert.False(vines[1].GetBool("whip"));

        // The start raises the wall; the animation events then send the vines in with their sounds.
        boss.SetStartedToTrue();
        // Starting the fight sets "raise" on the wall animator straight away.
        Assert.True(wall.GetBool("raise"));
        plant.GetComponent<PlantBossSoundMain>().IdleSound();
        boss.TriggerAttack(1);
        boss.TriggerAttack(2);
        env.GetComponent<PlantBossSoundEnvironment>().StabSound();
        Assert.True(vines[1].GetBool("whip"));
        Assert.True(vines[2].GetBool("stab"));
        // The idle sound is set as the main source's clip, while the stab is played as a one-shot
        // on the environment source.
        Assert.Equal("idle", plant.GetComponent<AudioSource>().clip.name);
        Assert.Equal("stab", env.GetComponent<AudioSource>().oneShots.Single().name);

        Strike(plant, 10);
        Assert.Equal(90f, boss.CurrentHealth);
        Strike(plant, 1000);
        Assert.True(plant.GetComponent<Animator>().GetBool("death"));

        // The death animation lowers the wall and releases the slime, with the achievement.
        Social.SetSignedIn(true);
        // PlayDeath is expected to set "lower" on the wall and turn the plant itself off.
        boss.PlayDeath();
        boss.ReleaseSlime();
        Host.RunFrames(1);
        Assert.True(wall.GetBool("lower"));
        Assert.False(plant.activeSelf);
        var slime = Object.FindObjectsOfType<Transform>().Single(t => t.name == "SlimeEmitter(Clone)");
        // The plant at (0, 1, 0) plus 2 up gives the expected (0, 3, 0).
        Assert.Equal(new Vector3(0, 3, 0), slime.position);
        // The plant boss records progress under its own achievement key.
        Assert.Equal(100.0, Social.progress["ACHIEVEMENT_ID_PLANT_BOSS"]);
        Assert.Empty(Host.Errors);
    }

    /// <summary>
    /// Objects the bosses are expected to turn on later start inactive here.
    /// </summary>
    static GameObject Inactive(string name)
    {
        var o = Make(name);
        o.SetActive(false);
        return o;
    }

    internal static GameObject LyngLyng(out LyngLyngBehavior boss)
    {
        var go = Make("LyngLyng");
        go.tag = "hostile";
        // Lady LyngLyng starts at y = -8. The intro assertion expects her at -9 or lower after the
        // jump.
        go.transform.position = new Vector3(0, -8, 0);
        go.AddComponent<BoxCollider2D>();
        go.AddComponent<AudioSource>();
        var animator = go.AddComponent<Animator>();
        // Six clips named lyng0 to lyng5. The intro is expected to play lyng0 and then lyng1 as
        // one-shots.
        go.AddComponent<LyngLyngSounds>().lynglyngSounds = Enumerable.Range(0, 6).Select(i => new AudioClip("lyng" + i, 1)).ToArray();
        // The "center" child ends up 1 above her. The spotlight is expected to follow this point,
        // not her pivot.
        Make("center", go).transform.localPosition = new Vector3(0, 1, 0);
        boss = go.AddComponent<LyngLyngBehavior>();
        boss.maxHealth = boss.health = 100;
        boss.animator = animator;
        boss.flightPath = Make("FlightPath").AddComponent<Animator>();
        var spot = Make("FocusSpot");
        // The spotlight starts scaled to 9.5 and aimed at the Stage object. The intro moves it
        // onto her.
        spot.transform.localScale = new Vector3(9.5f, 9.5f, 1);
        boss.LyngLyngFocusSpot = spot.AddComponent<LyngLyngFocusSpotLightBehavior>();
        boss.LyngLyngFocusSpot.targetTransform = Make("Stage").transform;
        boss.lynglyngfocusTotalBlackAnimator = Make("TotalBlack").AddComponent<Animator>();
        boss.lyngLyngFansAnimator = Make("Fans").AddComponent<Animator>();
        boss.lightShow = Inactive("LightShow");
        boss.dialog3 = Inactive("Dialog3");
        boss.slimeEmitter = Inactive("SlimeEmitter");
        // The dummy bridge and the original limit start active, and the boss is expected to turn
        // them off when the scene starts.
        boss.dummyBridge = Make("DummyBridge");
        boss.originalLimit = Make("OriginalLimit");
        boss.newLimit = Inactive("NewLimit");
        // The cockroach bridge is a trigger at x = 50 with its collider off, so the player cannot
        // ride it until ReactivateBridge.
        boss.bridge = Trigger("CockroachBridge", 50);
        boss.bridge.GetComponent<Collider2D>().enabled = false;
        var ride = boss.bridge.AddComponent<CockroachTrigger>();
        // The ride's timer is 0.5 s. J33 waits 0.6 s to see the player in TRANSITIONING.
        ride.timer = 0.5f;
        ride.stageAnimator = Make("PlatformStage").AddComponent<Animator>();
        ride.wallForDown = Make("WallForDown");
        ride.wallForUp = Inactive("WallForUp");
        return go;
    }

    [Fact]
    public void J33_LadyLyngLyng()
    {
        GameObject lyng = null, gulgor = null;
        LyngLyngBehavior boss = null;
        Host.Build(() =>
        {
            // The player stands at (20, -9). It needs an Animator so the ride's transition state
            // can be read from it.
            gulgor = Gulgor(20, -9);
            gulgor.AddComponent<Animator>();
            lyng = LyngLyng(out boss);
        });
        Host.RunFrames(1);
        // While she is there, the real bridge and the new limit replace the dummy and the old limit.
        Assert.False(boss.dummyBridge.activeSelf);
        Assert.False(boss.originalLimit.activeSelf);
        Assert.True(boss.newLimit.activeSelf);
        // Before the intro starts the fight, the boss is expected to ignore strikes.
        Strike(lyng, 10);
        Assert.Equal(100f, boss.CurrentHealth);

        // The intro: the spotlight moves onto her and grows, she jumps down and the fight starts.
        boss.LadyLyngLyngJump();
        // RunUntil returns whether "started" became true within 10 s of game time. The assert
        // fails if the intro never finishes.
        Assert.True(Host.RunUntil(() => boss.animator.GetBool("started"), 10f));
        var audio = lyng.GetComponent<AudioSource>();
        // Exactly two one-shots are expected, in order, by the end of the intro.
        Assert.Equal(new[] { "lyng0", "lyng1" }, audio.oneShots.Select(c => c.name));
        Assert.True(boss.lynglyngfocusTotalBlackAnimator.GetCurrentAnimatorStateInfo(0).IsName("LynglyngFocusSpotToTransparent"));
        Assert.True(boss.animator.GetBool("Jump"));
        Assert.True(boss.lightShow.activeSelf);
        Assert.True(boss.dialog3.activeSelf);
        Assert.True(boss.flightPath.GetBool("flying"));
        // She started at y = -8 and is expected at -9 or lower after jumping down.
        Assert.True(lyng.transform.position.y <= -9f);
        Host.RunFrames(1);
        // After one more frame the spotlight sits on her "center" child.
        Assert.Equal(lyng.transform.Find("center").position, boss.LyngLyngFocusSpot.transform.position);

        // Her states set the flight speed.
        boss.animator.AddBehaviour<LyngLyngStateMachineBehavior>();
        boss.animator.Play("LyngLyng_Erratic");
        Host.RunFrames(1);
        // The Erratic state is expected to set the flight path animator's speed to 1.
        Assert.Equal(1f, boss.flightPath.speed);
        boss.FanAttack();
        Assert.True(boss.lyngLyngFansAnimator.GetBool("attack"));

        Strike(lyng, 10);
        Assert.Equal(90f, boss.CurrentHealth);

        // At zero she dies as the flight path reaches its turn, with the achievement.
        Social.SetSignedIn(true);
        boss.animator.Play("LyngLyng_Hurt");
        // Normalised time 0.3 is 0.2 away from the turn at 0.5, so the killing hit below leaves
        // "dead" false.
        boss.flightPath.Play("LyngLyng_Flight", 0, 0.3f);
        Strike(lyng, 1000);
        Assert.False(boss.animator.GetBool("dead"));
        // 0.52 is within 0.05 of the turn at 0.5. One frame there lets the pending death happen.
        boss.flightPath.Play("LyngLyng_Flight", 0, 0.52f);
        Host.RunFrames(1);
        Assert.True(boss.animator.GetBool("dead"));
        Assert.Equal(100.0, Social.progress["ACHIEVEMENT_ID_PLACEHOLDER"]);
        boss.ReleaseSlime();
        Host.RunFrames(1);
        Assert.False(boss.lightShow.activeSelf);
        Assert.False(boss.lyngLyngFansAnimator.gameObject.activeSelf);
        // Her slime clone is expected 2 above her.
        Assert.Equal(lyng.transform.position + Vector3.up * 2, Object.FindObjectsOfType<Transform>().Single(t => t.name == "SlimeEmitter(Clone)").position);

        // The cockroach bridge: reactivated, it carries the player down once.
        boss.ReactivateBridge();
        var ride = boss.bridge.GetComponent<CockroachTrigger>();
        gulgor.transform.position = boss.bridge.transform.position;
        Host.RunFrames(1);
        // Touching the bridge parents the player to it, and the bridge's collider is turned off so
        // the ride starts only once.
        Assert.Equal(boss.bridge.transform, gulgor.transform.parent);
        Assert.False(boss.bridge.GetComponent<Collider2D>().enabled);
        // 0.6 s is past the ride's 0.5 s timer.
        Host.RunSeconds(0.6f);
        var player = gulgor.GetComponent<Player>();
        Assert.Equal(Player.PlayerStates.TRANSITIONING, player.pstate);
        Assert.True(gulgor.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("gulgor_idle_transition"));
        Assert.True(ride.stageAnimator.GetBool("play"));
        // Jumping the stage animator to its end state stands in for the platform animation
        // finishing.
        ride.stageAnimator.Play("anim_platformForFightEnabled");
        Host.RunSeconds(1f);
        Assert.Equal(Player.PlayerStates.DONETRANSITIONING, player.pstate);
        // When the transition is done the player is unparented from the bridge.
        Assert.Null(gulgor.transform.parent);
        Assert.Empty(Host.Errors);
    }
}

/// <summary>
/// Checks single rules of the bosses in isolation, building them with Step09_BossesB's builders
/// plus a bare tentacle.
/// </summary>
public class Step09_BossesB_Rules : GameTest
{
    /// <summary>
    /// A tentacle with no collider and no set maximum health, enough for state-machine motion only.
    /// </summary>
    static GameObject Tentacle(float x)
    {
        var t = Make("Tentacle");
        t.transform.position = new Vector3(x, 0, 0);
        t.AddComponent<Animator>();
        t.AddComponent<SquidTentacleBehavior>().currentHealth = 50;
        return t;
    }

    // Facing the player is a turn about y only: the boss must not lean about z or x.
    [Theory]
    [InlineData("Sludgketon_Float")]
    [InlineData("Sludgketon_Stomp")]
    [InlineData("SquidBody_Idle")]
    [InlineData("GiantAlligator_Idle 0")]
    [InlineData("GiantAlligator_Spin")]
    [InlineData("SquidTentacleAxe_Idle")]
    [InlineData("SquidTentacleAxe_Impale")]
    public void Boss_FacingKeepsUpright(string state)
    {
        GameObject boss = null;
        Host.Build(() =>
        {
            Step09_BossesB.Settings();
            Make("LevelCamera");
            Step09_BossesB.Gulgor(20);
            // The state name's prefix picks the builder. Every tentacle state falls through to the
            // bare tentacle.
            boss = state.StartsWith("Sludgketon") ? Step09_BossesB.Sludgketon(0, out _)
                : state.StartsWith("SquidBody") ? Step09_BossesB.Squid(0, out _)
                : state.StartsWith("GiantAlligator") ? Step09_BossesB.Alligator(0, out _) : Tentacle(0);
        });
        var animator = boss.GetComponent<Animator>();
        if (state.StartsWith("Sludgketon")) animator.AddBehaviour<SludgketonStateMachineBehavior>();
        else if (state.StartsWith("SquidBody")) animator.AddBehaviour<SquidBodyStateMachineBehavior>();
        else if (state.StartsWith("GiantAlligator")) animator.AddBehaviour<GiantAlligatorStateMachineBehavior>();
        else animator.AddBehaviour<SquidTentacleStateMachineBehavior>();
        // A 10 s state length keeps the state from ending during the 20 frames that follow.
        animator.SetStateLength(state, 10f);
        Host.RunFrames(1);
        animator.Play(state);
        Host.RunFrames(20);
        var e = boss.transform.eulerAngles;
        // The player at x = 20 is to the right of a boss at 0, which gives a y angle of 180. Only
        // y may change; z and x must stay 0.
        Assert.Equal(180f, e.y, 2);
        Assert.Equal(0f, e.z, 2);
        Assert.Equal(0f, e.x, 2);
    }

    // The impale aims at the player, then slides the way it faces.
    [Theory]
    [InlineData(20f)]
    [InlineData(-20f)]
    public void SquidTentacle_ImpaleSlidesTowardPlayer(float playerX)
    {
        GameObject tentacle = null;
        Host.Build(() =>
        {
            // The player is placed either side of a tentacle at 0, so the slide's direction must
            // come from the player's side.
            Step09_BossesB.Gulgor(playerX);
            tentacle = Tentacle(0);
        });
        var animator = tentacle.GetComponent<Animator>();
        animator.AddBehaviour<SquidTentacleStateMachineBehavior>();
        Host.RunFrames(1);
        animator.Play("SquidTentacleAxe_Impale");
        Host.RunFrames(60);
        Assert.Equal(Mathf.Sign(playerX), Mathf.Sign(tentacle.transform.position.x));
        // After 60 frames the tentacle is expected about 2.4 from its start, on the player's side.
        Assert.InRange(Mathf.Abs(tentacle.transform.position.x), 2.2f, 2.6f);
    }

    // Each revive restores half the previous restore; a double revive doubles the pool and
    // restores it in full, recolouring the bar.
    [Fact]
    public void Sludgketon_Revives()
    {
        SludgketonBehavior boss = null;
        Image bar = null;
        Host.Build(() =>
        {
            Step09_BossesB.Settings();
            Make("LevelCamera");
            Step09_BossesB.Sludgketon(0, out boss);
            bar = Make("Bar").AddComponent<Image>();
            boss.barImages = new[] { bar };
        });
        Host.RunFrames(1);
        // From 100 of 100, the first restore is 50 and the second is half of that, 25.
        boss.Revive();
        Assert.Equal(50f, boss.CurrentHealth);
        boss.Revive();
        Assert.Equal(25f, boss.CurrentHealth);
        // Double revive doubles the maximum from 100 to 200 and restores all 200, turning the bar
        // red.
        boss.DoubleRevive();
        Assert.Equal(200f, boss.CurrentHealth);
        Assert.Equal(200f, boss.MaxHealth);
        Assert.Equal(Color.red, bar.color);
        // The next single revive restores 100, half of the 200 just restored.
        boss.Revive();
        Assert.Equal(100f, boss.CurrentHealth);
    }

    // Death waits for the flight path to come within 0.05 of a turn, at 0 or 0.5 of its loop.
    [Theory]
    [InlineData(0.02f, true)]
    [InlineData(0.47f, true)]
    [InlineData(0.25f, false)]
    public void LyngLyng_DiesOnlyAtATurn(float flightTime, bool dies)
    {
        LyngLyngBehavior boss = null;
        Host.Build(() =>
        {
            Step09_BossesB.Gulgor(20);
            Step09_BossesB.LyngLyng(out boss);
        });
        // Speed 0 freezes the flight path at the normalised time passed to Play, so the distance
        // to a turn is fixed.
        boss.flightPath.speed = 0;
        boss.flightPath.Play("LyngLyng_Flight", 0, flightTime);
        // Health is set directly rather than by a strike, so only the turn rule decides the
        // outcome.
        boss.health = 0;
        // Cases: 0.02 is 0.02 from the turn at 0, and 0.47 is 0.03 from the turn at 0.5, so both
        // die. 0.25 is 0.25 from either turn, so it does not.
        Host.RunFrames(2);
        Assert.Equal(dies, boss.animator.GetBool("dead"));
    }

    // The phage counts a puzzle once, and only with every receptee matched and every ring stopped.
    [Theory]
    [InlineData("solved", 1)]
    [InlineData("wrong colour", 0)]
    [InlineData("ring spinning", 0)]
    public void VirusPuzzle_CountedOnceWhenComplete(string setup, int counted)
    {
        Animator sludg = null;
        VirusPuzzleBehavior[] rings = null;
        VirusPuzzleRecepteeBehavior[] receptees = null;
        GameObject[] receptors = null;
        Host.Build(() =>
        {
            Make("ButtonCamera").AddComponent<Camera>();
            // A bare animator stands in for the boss. Only its "puzzlesSolved" integer is read.
            sludg = Make("Sludgketon").AddComponent<Animator>();
            Step09_BossesB.Puzzle(sludg, out rings, out receptees, out receptors);
        });
        Host.RunFrames(1);
        // Receptor 0 is recoloured Blue while receptee 0 keeps colour index 0. This case expects
        // no count.
        if (setup == "wrong colour") receptors[0].GetComponent<VirusPuzzleReceptorBehavior>().receptorColor = VirusPuzzleReceptorBehavior.ReceptorColor.Blue;
        for (int i = 0; i < 3; i++) receptors[i].transform.position = receptees[i].transform.position;
        // Skipping the first ring leaves ring 0 spinning in the "ring spinning" case.
        foreach (var ring in rings.Skip(setup == "ring spinning" ? 1 : 0)) Step09_BossesB.StopByDrag(ring);
        // Ring 0 is given rotation 50 while it is still spinning.
        if (setup == "ring spinning") rings[0].rotation = 50;
        // Ten frames give the phage many chances to count. The solved case still expects exactly
        // 1, so a completed puzzle is counted once.
        Host.RunFrames(10);
        Assert.Equal(counted, sludg.GetInteger("puzzlesSolved"));
    }
}
