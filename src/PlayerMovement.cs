/*
 * Runs the player's movement and state machine from one coroutine, started in Start, that does one
 * pass per frame while Health is above zero. Each pass reads ground detection and input from the
 * on-screen stick and the A/D/W/S keys, sets horizontal velocity and the jump and down intent
 * flags, and then switches on player.pstate to apply that state's physics, collider and animation
 * and to pick the next state. Other components work with it through public fields such as isHit,
 * isReadyForTeleport, goingUp, ladderPosition and transitionNotKinematic. When health runs out the
 * loop ends, the death handling runs and the respawn handler's Resetter coroutine is started.
 * Update separately drives forced movement during transitions, and MakeInvulnerable and
 * MakeVulnerable switch the colliders and physics off and on.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class PlayerMovement : MonoBehaviour
{
    /// <summary>
    /// Component references filled in Awake. GameObject.Find returns null for a missing object and
    /// GetComponent returns null for a missing component, so a missing DpadPanel, RespawnHandler or
    /// required component throws as soon as it is used.
    /// </summary>
    AnimationClass animationClass;
    Player player;
    Rigidbody2D rb;
    BoxCollider2D playerBox;
    CircleCollider2D circleCol;
    AlmostGroundedDetection almostGroundedDetection;
    AnalogController analog;
    PlayerCombos combo;
    RespawnPlayer respawner;
    GulgorChange change;
    PlayerAttacks attacks;

    /// <summary>
    /// First child of the player, which also holds playerBox. The loop copies the root's tag onto
    /// it every frame.
    /// </summary>
    GameObject playerTop;

    Transform tempRotation;

    /// <summary>
    /// Made non-interactable on death. It may be left unassigned, which is why both death branches
    /// check it for null.
    /// </summary>
    public Button inventoryButton;

    /// <summary>
    /// Set false on every frame of the laser transformation and true when that transformation ends
    /// or is interrupted by a hit.
    /// </summary>
    public bool laserDone = false;

    /// <summary>
    /// When true, RotatePlayer uses a scale of 0.5 instead of 1 on every axis while keeping the
    /// facing sign.
    /// </summary>
    public bool resizePlayer = false;
    /// <summary>
    /// Follows almostGroundedDetection except during TRANSITIONING and DONETRANSITIONING, when it
    /// is forced true.
    /// </summary>
    public bool isGrounded = false;
    /// <summary>
    /// Knock-back impulse used by DAMAGED: x is ±force and y is force minus 0.5, so the default 1.5
    /// gives (±1.5, 1.0). After each hit it is reset to horizontalStaggerHolder, so a change made
    /// elsewhere lasts for one hit only.
    /// </summary>
    public float horizontalStaggerForce = 1.5f;
    /// <summary>
    /// Set to -1 by leftward movement and 1 by rightward movement. DAMAGED pushes the player the
    /// other way: a value below zero gives a positive x impulse.
    /// </summary>
    public float lastHorizontalPos = 0f;
    public float rechargeTimer = 0f;

    /// <summary>
    /// moveSpeed is the speed actually applied. moveSpeedHolder keeps the normal speed so states
    /// that change moveSpeed, such as ducking, can put it back.
    /// </summary>
    float moveSpeed;
    float moveSpeedHolder;
    float jumpPower;
    float initJump;
    float horizontal;
    /// <summary>
    /// Standing height and y offset of playerBox, captured in Start. IDLE restores these values
    /// every frame and DUCKING halves the height.
    /// </summary>
    public float box_ySize;
    public float box_yOffset;
    float jumpTime;
    public bool canMove = false;
    public bool isHit = false;
    public bool movingRight = false;
    public bool movingLeft = false;
    public bool facingRight = false;
    /// <summary>
    /// Latched intents. The input functions set them and the state machine consumes them, for
    /// example IDLE sets jumpButton back to false when it starts a jump.
    /// </summary>
    public bool jumpButton = false;
    public bool downButton = false;
    float moveValue;
    /// <summary>
    /// Set while a dialog is open so that canMove is turned back on once, on the first frame after
    /// the dialog closes.
    /// </summary>
    bool downWithPrevDialog;

    /// <summary>
    /// Ladder and doorway flags set outside this class. With isReadyForTeleport true, goingUp,
    /// goingDown and goingThrough decide whether the jump or down input leads to CLIMBING,
    /// DESCENDING or GOINGTHROUGH, and ladderPosition is the x the player is snapped to.
    /// </summary>
    public bool isReadyForTeleport = false;
    public bool goingUp = false;
    public bool goingDown = false;
    public bool goingThrough = false;
    public float ladderPosition;

    float horizontalStaggerHolder;

    /// <summary>
    /// Input latches for MemoryInput. keyDown is held while a recorded key is down and blocks stick
    /// recording. touchDown is held while the stick is off centre and blocks keyboard recording.
    /// </summary>
    public bool keyDown = false;
    public bool touchDown = false;

    public enum LastInput
    {
        NONE, DOWN, UP, LEFT, RIGHT, ANY
    }

    float ladderSpeed;

    public bool done = false;
    public bool storeData = false;

    public bool doingSpecial;


    public Vector3 playerPosHolder;

    public Vector3 goal;

    /// <summary>
    /// Starting value of player.shredderTimer, captured in Start before any countdown. Both
    /// shredderTimer and finisherTimer are reset to this value when the axe special ends.
    /// </summary>
    float timerHolder;

    /// <summary>
    /// cancel becomes true when the axe finisher is triggered. From then on the finisher countdown
    /// runs in place of the shredder countdown. cancelAvailable copies combo.finisher_axe each
    /// frame.
    /// </summary>
    bool cancelAvailable;
    bool cancel;

    /// <summary>
    /// Most recent directional input and the one before it, kept by MemoryInput. The axe special
    /// reads currentInput == DOWN to start the finisher.
    /// </summary>
    public LastInput currentInput;
    public LastInput lastInput;

    /// <summary>
    /// Position that Update advances during TRANSITIONING. Update adds to it, so it has to hold the
    /// player's starting point before forced movement begins.
    /// </summary>
    public Vector3 defaultLocationOnTransition;

    /// <summary>
    /// When true, TRANSITIONING keeps the rigidbody dynamic instead of kinematic. DONETRANSITIONING
    /// sets it back to false.
    /// </summary>
    public bool transitionNotKinematic;

    /// <summary>
    /// Countdowns for the melee and ranged transformations, with their starting values kept so each
    /// can be refilled after it runs out.
    /// </summary>
    float transformingTimer, rangeTransformingTimer;
    float transformingHolder, rangeTransformingHolder;

    void Awake()
    {
        // The analog stick is the first child of the object named DpadPanel.
        analog = GameObject.Find("DpadPanel").transform.GetChild(0).GetComponent<AnalogController>();
        player = GetComponent<Player>();
        rb = GetComponent<Rigidbody2D>();
        playerBox = transform.GetChild(0).GetComponent<BoxCollider2D>();
        animationClass = GetComponent<AnimationClass>();
        almostGroundedDetection = GetComponentInChildren<AlmostGroundedDetection>();
        combo = GetComponent<PlayerCombos>();
        respawner = GameObject.Find("RespawnHandler").GetComponent<RespawnPlayer>();
        change = GetComponent<GulgorChange>();
        attacks = GetComponent<PlayerAttacks>();
        circleCol = GetComponent<CircleCollider2D>();

        playerTop = transform.GetChild(0).gameObject;
    }

    void Start()
    {
        // Tuning values are copied from Player once, although the loop later re-reads moveSpeed
        // each frame.
        moveSpeed = player.moveSpeed;
        moveSpeedHolder = moveSpeed;
        jumpPower = player.jumpPower;
        initJump = player.initJump;
        ladderSpeed = player.ladderSpeed;

        // Captured here, before any state can change the collider, so these values hold the
        // standing size.
        box_yOffset = playerBox.offset.y;
        box_ySize = playerBox.size.y;

        jumpTime = player.jumpTime;

        horizontalStaggerHolder = horizontalStaggerForce;

        canMove = true;
        facingRight = true;


        timerHolder = player.shredderTimer;
        // The melee transformation always lasts a fixed 0.5 seconds, while the ranged one uses
        // player.transformingTimer.
        transformingTimer = .5f;
        rangeTransformingTimer = player.transformingTimer;

        transformingHolder = transformingTimer;
        rangeTransformingHolder = rangeTransformingTimer;

        // The movement loop runs as a coroutine rather than in Update, so a state can pause the
        // whole loop, as DAMAGED does with its 0.5-second wait.
        StartCoroutine(UpdatePlayerMovement());
    }

    /// <summary>
    /// Main per-frame loop. Its steps run in a fixed order: grounded check, then input
    /// (MemoryInput, movement, jump, crouch), then attacks, then the state switch, then rotation,
    /// then the hit override. A state set by AttackController is therefore handled in the same
    /// pass, while a state set inside the switch is usually handled on the next pass.
    /// </summary>
    public IEnumerator UpdatePlayerMovement()
    {



        while (player.Health > 0)
        {
            // The speed is re-read from Player every frame, so changes made elsewhere take effect
            // at once, except while ducking, which keeps the slow speed its state sets.
            if (player.pstate != Player.PlayerStates.DUCKING)
            {
                moveSpeed = player.moveSpeed;
                moveSpeedHolder = moveSpeed;
            }

            // The root tag is set to "Untagged" during the axe special and the scatter
            // transformation. Copying it here keeps the top child in step with the root.
            playerTop.tag = gameObject.tag;

            // During transitions isGrounded is forced true, so the input functions and attack
            // logic treat the player as standing.
            if(player.pstate != Player.PlayerStates.DONETRANSITIONING && player.pstate != Player.PlayerStates.TRANSITIONING)
            {
                isGrounded = almostGroundedDetection.isAlmostGrounded;
            }

            else
            {
                isGrounded = true;
            }

            // The animator always gets the real detection value, even while isGrounded is forced
            // true.
            animationClass.Grounded(almostGroundedDetection.isAlmostGrounded);
            // The raw axis is used only for the airborne ranged-attack velocity in
            // AttackController.
            horizontal = Input.GetAxis("Horizontal");
            if (!player.dialogAreOn)
            {
                analog.enabled = true;



                MemoryInput();

                // This runs on the first frame after a dialog closes. It turns control back on
                // regardless of what canMove was before the dialog opened.
                if (downWithPrevDialog)
                {
                    canMove = true;
                    downWithPrevDialog = false;
                }

                // JumpFunction runs before CrouchFunction. A jump intent set in this pass
                // therefore stops CrouchFunction from changing downButton.
                if (canMove)
                {
                    HorizontalMovement();
                    JumpFunction();
                    CrouchFunction();
                }

                // The walk animation follows the actual horizontal velocity, so knock-back and the
                // axe push also animate.
                animationClass.Move(rb.velocity.x);

                if (player.attack)
                {
                    AttackController();
                }
            }
            else if (player.dialogAreOn)
            {
                // While a dialog is open, the stick is disabled and reset and every movement
                // intent is cleared, so no input carries over once the dialog closes.
                analog.enabled = false;
                analog.reset = true;

                movingLeft = false;
                movingRight = false;
                downWithPrevDialog = true;
                jumpButton = false;
                downButton = false;

                canMove = false;
                moveValue = 0;

                currentInput = LastInput.NONE;
            }



            switch (player.pstate)
            {
                // IDLE brings back gravity, normal speed and the standing collider on every frame.
                // Later assignments in this case override earlier ones: a jump overrides WALKING,
                // and a combo overrides everything else.
                case Player.PlayerStates.IDLE:
                    rb.gravityScale = 1;
                    animationClass.Stand();
                    moveSpeed = moveSpeedHolder;

                    playerBox.offset = new Vector2(playerBox.offset.x, box_yOffset);
                    playerBox.size = new Vector2(playerBox.size.x, box_ySize);

                    change.skillActivate = false;

                    // For example, a stick push sets x velocity to moveSpeed. If the player is
                    // grounded, the next pass handles WALKING.
                    if (rb.velocity.x != 0 && isGrounded)
                    {
                        player.pstate = Player.PlayerStates.WALKING;
                    }

                    if (isGrounded)
                    {
                        // Without a teleport point the inputs jump or duck. With one, jump leads
                        // to CLIMBING or GOINGTHROUGH, and if both goingUp and goingThrough are
                        // set, GOINGTHROUGH wins because it is assigned last.
                        if (!isReadyForTeleport)
                        {
                            if (jumpButton)
                            {
                                jumpButton = false;
                                player.pstate = Player.PlayerStates.JUMPING;
                                StartCoroutine(Jump());

                            }

                            if (downButton)
                            {
                                animationClass.Duck();
                                player.pstate = Player.PlayerStates.DUCKING;
                            }
                        }

                        else if (isReadyForTeleport)
                        {
                            if (jumpButton)
                            { 
                                if (goingUp)
                                {
                                    player.pstate = Player.PlayerStates.CLIMBING;
                                }

                                if (goingThrough)
                                {
                                    player.pstate = Player.PlayerStates.GOINGTHROUGH;
                                }
                            }

                            if (downButton && goingDown)
                            {
                                player.pstate = Player.PlayerStates.DESCENDING;
                            }
                        }
                    }


                    else if (rb.velocity.y < 0 && !isGrounded)
                    {
                        player.pstate = Player.PlayerStates.FALLING;
                    }

                    if (combo.doCombo)
                    {
                        animationClass.InitiateSpecial();
                        player.pstate = Player.PlayerStates.SPECIALCOMBO;
                    }



                    // The root tag goes back to "Player" except when previousWeaponEye is
                    // PORCUSPIKE, where it is left unchanged.
                    if (player.previousWeaponEye != Player.WeaponEye.PORCUSPIKE)
                    {
                        gameObject.tag = "Player";
                    }

                    break;

                // WALKING mirrors IDLE's grounded checks. It has no teleport or combo checks and
                // does not restore the collider or speed.
                case Player.PlayerStates.WALKING:
                    rb.gravityScale = 1;
                    if (rb.velocity.x == 0 && isGrounded)
                    {
                        player.pstate = Player.PlayerStates.IDLE;
                    }

                    if (isGrounded)
                    {


                        if (jumpButton)
                        {
                            jumpButton = false;
                            StartCoroutine(Jump());
                            player.pstate = Player.PlayerStates.JUMPING;
                        }

                        if (downButton)
                        {
                            player.pstate = Player.PlayerStates.DUCKING;
                        }
                    }

                    else if (rb.velocity.y < 0 && !isGrounded)
                    {
                        player.pstate = Player.PlayerStates.FALLING;
                    }
                    break;

                case Player.PlayerStates.JUMPING:

                    // Climbing can start in mid-air when a ladder point with goingUp is reached
                    // during a jump.
                    if (isReadyForTeleport && goingUp)
                    {
                        player.pstate = Player.PlayerStates.CLIMBING;
                    }

                    if (isGrounded)
                    {
                        player.pstate = Player.PlayerStates.IDLE;
                    }
                    break;

                case Player.PlayerStates.FALLING:

                    if (isGrounded)
                    {
                        player.pstate = Player.PlayerStates.IDLE;

                    }

                    break;

                case Player.PlayerStates.DUCKING:
                    // Ducking uses a fixed slow speed until the state is left.
                    moveSpeed = 1.5f;

                    if (isReadyForTeleport && goingDown)
                    {
                        player.pstate = Player.PlayerStates.DESCENDING;
                    }

                    // For example, a standing height of 2 becomes 1, with the offset fixed at 0.1.
                    // Releasing down returns to IDLE, which restores the full box.
                    if (isGrounded)
                    {
                        if (downButton)
                        {
                            animationClass.Duck();

                            playerBox.offset = new Vector2(playerBox.offset.x, 0.1f);

                            playerBox.size = new Vector2(playerBox.size.x, box_ySize / 2);

                        }
                        if (!downButton)
                        {
                            player.pstate = Player.PlayerStates.IDLE;
                        }
                    }

                    else if (!isGrounded)
                    {
                        if (downButton)
                        {
                            moveSpeed = moveSpeedHolder;
                            animationClass.Stand();

                            downButton = false;
                            player.pstate = Player.PlayerStates.FALLING;
                        }

                        else
                        {
                            moveSpeed = moveSpeedHolder;
                            animationClass.Stand();
                            player.pstate = Player.PlayerStates.FALLING;
                        }
                    }
                    break;

                case Player.PlayerStates.HACKANDSLASH:

                    // Horizontal velocity is zeroed while the attack flag is held. Once the attack
                    // flag clears, control comes back and the state returns to IDLE.
                    if (player.attack)
                    {
                        rb.velocity = new Vector2(0, rb.velocity.y);


                    }

                    else if (!player.attack)
                    {
                        canMove = true;
                        player.pstate = Player.PlayerStates.IDLE;
                    }

                    if (combo.doCombo)
                    {
                        animationClass.InitiateSpecial();
                        player.pstate = Player.PlayerStates.SPECIALCOMBO;
                    }

                    break;

                // The state waits for the attack to end. Horizontal movement is not stopped here.
                case Player.PlayerStates.FIREGROUNDED:

                    if (!player.attack)
                    {
                        canMove = true;
                        player.pstate = Player.PlayerStates.IDLE;
                    }
                    break;

                case Player.PlayerStates.FIRENOTGROUNDED:
                    // This state only acts while airborne. Control stays on, and once the attack
                    // flag clears the state becomes FALLING, which returns to IDLE on landing.
                    if (!isGrounded)
                    {

                        canMove = true;

                        if (!player.attack)
                        {
                            player.pstate = Player.PlayerStates.FALLING;

                        }

                    }


                    break;

                case Player.PlayerStates.DAMAGED:
                    {

                        // Example: after moving left, lastHorizontalPos is -1, so the default
                        // force 1.5 pushes by (1.5, 1.0), away from the facing side. isHit is
                        // cleared so that the hit override after the switch does not re-enter this
                        // state.
                        canMove = false;
                        rb.velocity = new Vector2(0, rb.velocity.y);
                        animationClass.Move(0);
                        animationClass.Damaged();
                        if (lastHorizontalPos < 0)
                        {
                            rb.AddForce(new Vector2(horizontalStaggerForce, horizontalStaggerForce - 0.5f), ForceMode2D.Impulse);
                            isHit = false;
                            horizontalStaggerForce = horizontalStaggerHolder;

                        }

                        else if (lastHorizontalPos >= 0)
                        {
                            rb.AddForce(new Vector2(horizontalStaggerForce * -1, horizontalStaggerForce - 0.5f), ForceMode2D.Impulse);
                            isHit = false;
                            horizontalStaggerForce = horizontalStaggerHolder;
                        }

                        // This wait pauses the whole loop, including grounded updates and input,
                        // for 0.5 seconds. Then control returns and the state becomes IDLE.
                        yield return new WaitForSeconds(.5f);

                        canMove = true;
                        player.pstate = Player.PlayerStates.IDLE;

                        break;
                    }

                // The rigidbody is made kinematic so gravity does not act. x snaps to
                // ladderPosition once, and the player rises ladderSpeed units per second: at
                // ladderSpeed 2 and 60 fps, that is about 0.033 per frame. No case here moves on
                // from CLIMBING, so pstate changes only when it is set outside this loop or by the
                // hit override.
                case Player.PlayerStates.CLIMBING:

                    canMove = false;
                    goingUp = false;
                    jumpButton = false;
                    rb.isKinematic = true;
                    animationClass.ResetJump();

                    if (isReadyForTeleport)
                    {
                        transform.position = new Vector2(ladderPosition, transform.position.y);

                        isReadyForTeleport = false;
                    }

                    animationClass.Climb();
                    transform.Translate(new Vector3(0, ladderSpeed * Time.deltaTime, 0));
                    break;

                case Player.PlayerStates.DESCENDING:

                    canMove = false;
                    downButton = false;
                    goingDown = false;
                    rb.isKinematic = true;
                    animationClass.ResetJump();

                    // Same snap as climbing. The one-time flag is cleared so the x position is not
                    // snapped again on later frames.
                    if (isReadyForTeleport)
                    {
                        transform.position = new Vector2(ladderPosition, transform.position.y);

                        isReadyForTeleport = false;
                    }



                    animationClass.Climb();
                    transform.Translate(new Vector3(0, -ladderSpeed * Time.deltaTime, 0));
                    break;

                // The player is frozen and kinematic, and the teleport point is consumed. No case
                // here leaves GOINGTHROUGH.
                case Player.PlayerStates.GOINGTHROUGH:

                    canMove = false;
                    jumpButton = false;
                    rb.isKinematic = true;
                    goingThrough = false;
                    animationClass.ResetJump();
                    animationClass.Move(0);
                    rb.velocity = new Vector2(0, rb.velocity.y);

                    isReadyForTeleport = false;

                    break;

                case Player.PlayerStates.TRANSFORMING:

                    // Melee transformation: a 0.5-second lock while grounded. Leaving the ground
                    // goes to IDLE without refilling transformingTimer, so a later melee
                    // transformation starts from whatever time was left.
                    if (player.attackstate == Player.PlayerAttackState.MELEE)
                    {
                        if (isGrounded)
                        {
                            if (transformingTimer > 0)
                            {
                                transformingTimer -= Time.deltaTime;
                                canMove = false;

                                animationClass.Move(0);
                                rb.velocity = new Vector2(0, rb.velocity.y);
                                isReadyForTeleport = false;
                            }

                            else if (transformingTimer <= 0)
                            {
                                canMove = true;
                                animationClass.Move(0);

                                transformingTimer = transformingHolder;
                                player.pstate = Player.PlayerStates.IDLE;
                            }
                        }

                        else
                        {
                            player.pstate = Player.PlayerStates.IDLE;
                        }
                    }

                    if (player.attackstate == Player.PlayerAttackState.RANGE)
                    {
                        // Ranged transformation runs only while grounded and not hit. When
                        // airborne and not hit, neither branch runs and the countdown stops. Hits
                        // are handled here because the hit override after the switch skips
                        // TRANSFORMING.
                        if (isGrounded && !isHit)
                        {

                            if (player.energyEye != Player.EnergyEye.LASER)
                            {
                                if (rangeTransformingTimer > 0)
                                {
                                    rangeTransformingTimer -= Time.deltaTime;
                                    canMove = false;

                                    animationClass.Move(0);
                                    rb.velocity = new Vector2(0, rb.velocity.y);
                                    isReadyForTeleport = false;

                                    // While scatter is transforming, the root is untagged, and the
                                    // top child follows through the tag copy. The tag goes back to
                                    // "Player" when the countdown ends.
                                    if (player.energyEye == Player.EnergyEye.SCATTER)
                                    {
                                        gameObject.tag = "Untagged";

                                    }
                                }

                                else if (rangeTransformingTimer <= 0)
                                {
                                    if (player.energyEye == Player.EnergyEye.SCATTER)
                                    {
                                        gameObject.tag = "Player";

                                    }

                                    change.skillActivate = false;
                                    canMove = true;
                                    attacks.specialAttack = false;
                                    animationClass.Move(0);

                                    rangeTransformingTimer = rangeTransformingHolder;
                                    player.pstate = Player.PlayerStates.IDLE;
                                }
                            }

                            else if (player.energyEye == Player.EnergyEye.LASER)
                            {
                                // The laser runs one second longer than the other energy types:
                                // with a timer of 1.5, it lasts until the timer reaches -1, which
                                // is 2.5 seconds.
                                if (rangeTransformingTimer + 1 > 0)
                                {
                                    rangeTransformingTimer -= Time.deltaTime;
                                    canMove = false;

                                    animationClass.Move(0);
                                    laserDone = false;
                                    rb.velocity = new Vector2(0, rb.velocity.y);
                                    isReadyForTeleport = false;
                                }

                                else if (rangeTransformingTimer + 1 <= 0)
                                {
                                    laserDone = true;
                                    change.skillActivate = false;
                                    canMove = true;
                                    attacks.specialAttack = false;
                                    animationClass.Move(0);

                                    rangeTransformingTimer = rangeTransformingHolder;
                                    player.pstate = Player.PlayerStates.IDLE;
                                }
                            }
                        }

                        else if (isHit)
                        {
                            // A hit cancels the transformation, refills its timer and goes to
                            // DAMAGED. DAMAGED is the state that clears isHit.
                            change.skillActivate = false;
                            attacks.specialAttack = false;
                            laserDone = true;

                            animationClass.Move(0);
                            rangeTransformingTimer = rangeTransformingHolder;
                            player.pstate = Player.PlayerStates.DAMAGED;

                        }
                    }

                    break;

                case Player.PlayerStates.SPECIALCOMBO:

                    // Only NORMAL and AXE are handled. For any other weaponEye this inner switch
                    // does nothing and the state stays SPECIALCOMBO.
                    switch (player.weaponEye)
                    {
                        // The NORMAL special ends at once: physics and control come back and the
                        // state returns to IDLE.
                        case Player.WeaponEye.NORMAL:
                            canMove = true;
                            rb.isKinematic = false;
                            rb.velocity = new Vector2(0, rb.velocity.y);

                            animationClass.Move(0);
                            animationClass.ResetSpecial();
                            animationClass.ResetFinisher();
                            doingSpecial = false;
                            player.pstate = Player.PlayerStates.IDLE;
                            break;

                        case Player.WeaponEye.AXE:
                            if (combo.finisher_axe)
                            {
                                cancelAvailable = true;
                            }

                            else
                            {
                                cancelAvailable = false;
                            }
                            // Shredder phase: the player is untagged and stopped, and the timer
                            // counts down. Inside the finisher window, a DOWN input with the
                            // guillotine skill unlocked starts the finisher. Outside that window,
                            // attack presses are swallowed.
                            if (player.shredderTimer > 0 && cancel == false)
                            {
                                gameObject.tag = "Untagged";
                                canMove = false;
                                rb.velocity = new Vector2(0, rb.velocity.y);
                                animationClass.InitiateSpecial();
                                doingSpecial = true;

                                player.shredderTimer -= Time.deltaTime;

                                if (cancelAvailable)
                                {
                                    bool isUnlocked = UnlockableSkill.allUnlockableSkills["axeGuilottineFinisher"].IsComplete;

                                    if (currentInput == LastInput.DOWN && isUnlocked)
                                    {
                                        player.attack = false;
                                        animationClass.Finisher();
                                        combo.doingFinisherMove = true;
                                        cancel = true;
                                    }
                                }

                                else
                                {
                                    if (player.attack)
                                    {
                                        player.attack = false;

                                    }
                                }


                            }

                            else if (player.shredderTimer <= 0 && cancel == false)
                            {
                                attacks.TurnOffAllAttack();
                                player.shredderTimer = timerHolder;
                                canMove = true;
                                rb.isKinematic = false;
                                rb.velocity = new Vector2(0, rb.velocity.y);
                                animationClass.Move(0);
                                animationClass.ResetSpecial();
                                animationClass.ResetFinisher();
                                doingSpecial = false;
                                combo.doCombo = false;
                                cancel = false;
                                player.pstate = Player.PlayerStates.IDLE;
                                gameObject.tag = "Player";
                            }

                            // Once the finisher has started, its own timer counts down and the
                            // shredder branches above no longer run. When it runs out, both timers
                            // are refilled and everything resets as on shredder timeout.
                            if (cancel)
                            {
                                if (player.finisherTimer > 0)
                                {
                                    player.finisherTimer -= Time.deltaTime;
                                }

                                else if (player.finisherTimer <= 0)
                                {
                                    attacks.TurnOffAllAttack();
                                    player.finisherTimer = timerHolder;
                                    player.shredderTimer = timerHolder;


                                    cancel = false;
                                    canMove = true;
                                    rb.isKinematic = false;
                                    combo.doingFinisherMove = false;
                                    rb.velocity = new Vector2(0, rb.velocity.y);
                                    animationClass.ResetSpecial();
                                    animationClass.ResetFinisher();
                                    animationClass.Move(0);
                                    doingSpecial = false;
                                    combo.doCombo = false;
                                    gameObject.tag = "Player";
                                    player.pstate = Player.PlayerStates.IDLE;

                                }
                            }

                            // Push in combo.rightDirection at 2 units per second, doubled to 4
                            // when the forward-momentum upgrade is complete. It does not apply
                            // during the finisher or after doingSpecial is cleared.
                            if (doingSpecial && !cancel)
                            {
                                rb.velocity = new Vector2((combo.rightDirection ? 2f : -2f) * (UnlockableSkill.allUnlockableSkills["axeShredderPlusForwardMomentum"].IsComplete ? 2 : 1), rb.velocity.y);
                            }

                            break;

                    }



                    break;

                case Player.PlayerStates.SPECIALSKILL:

                    // The player is held in place. SPECIALSKILL is left only when pstate is set
                    // elsewhere.
                    canMove = false;
                    rb.velocity = new Vector3(0, rb.velocity.y);
                    isReadyForTeleport = false;

                    break;

                case Player.PlayerStates.TRANSITIONING:

                    animationClass.ResetJump();


                    canMove = false;
                    jumpButton = false;

                    // Kinematic by default, so outside physics cannot move the player during a
                    // transition. Update also zeros velocity every frame in this state.
                    if (!transitionNotKinematic)
                        rb.isKinematic = true;

                    else if (transitionNotKinematic)
                    {
                        rb.isKinematic = false;
                    }

                    animationClass.Move(0);

                    break;

                // Lasts one pass: physics and control come back, the next transition goes back to
                // being kinematic by default, and the state becomes IDLE.
                case Player.PlayerStates.DONETRANSITIONING:

                    canMove = true;
                    transitionNotKinematic = false;

                    animationClass.Move(0);


                    rb.isKinematic = false;
                    player.pstate = Player.PlayerStates.IDLE;

                    break;

            }

            // Runs after the switch, so facing follows this pass's movement flags, including ones
            // set by states.
            RotatePlayer();

            // Runs after the switch, so a hit overrides whatever state was chosen this pass.
            // TRANSFORMING is left out because it handles hits itself, and TRANSITIONING is left
            // out because hits there are thrown away.
            if (isHit && player.pstate != Player.PlayerStates.TRANSFORMING && player.pstate != Player.PlayerStates.TRANSITIONING)
            {

                player.pstate = Player.PlayerStates.DAMAGED;


            }

            else if (isHit && player.pstate == Player.PlayerStates.TRANSITIONING || isHit && player.pstate == Player.PlayerStates.DONETRANSITIONING)
            {
                // During a transition the hit is thrown away and the player stays in
                // TRANSITIONING.
                isHit = false;
                player.pstate = Player.PlayerStates.TRANSITIONING;
            }

            yield return null;
        }

       


        // The first death pass marks player.resurrecting. A death while already resurrecting also
        // calls respawner.ResetValues. Both paths stop the player, untag it, play the death
        // animation unless the death came from water, and wait one second before starting the
        // respawn coroutine on this component.
        if (player.health <= 0 && !player.resurrecting)
        {
            if (inventoryButton != null)
            {
                inventoryButton.interactable = false;
            }

            player.resurrecting = true;
            isHit = false;
            canMove = false;
            rb.velocity = Vector2.zero;

            if (!player.deathByWater)
            {
                animationClass.Dead();
            }


            gameObject.tag = "Untagged";

            yield return new WaitForSeconds(1f);



            StopCoroutine(UpdatePlayerMovement());

            StartCoroutine(respawner.Resetter());
        }

        else if (player.health <= 0 && player.resurrecting)
        {
            if (inventoryButton != null)
            {
                inventoryButton.interactable = false;
            }
            canMove = false;
            isHit = false;
            rb.velocity = Vector2.zero;

            if (!player.deathByWater)
            {
                animationClass.Dead();
            }


            gameObject.tag = "Untagged";

            respawner.ResetValues();

            yield return new WaitForSeconds(1f);



            StopCoroutine(UpdatePlayerMovement());

            StartCoroutine(respawner.Resetter());
        }


    }



    /// <summary>
    /// Forced transition movement runs here rather than in the loop. Each frame, velocity is zeroed
    /// and the stored point advances by the forced velocity times deltaTime. For example, (2, 0, 0)
    /// over a 0.5-second frame moves it 1 unit. The transform is set to that point, overriding any
    /// other movement.
    /// </summary>
    void Update()
    {
        if(player.pstate == Player.PlayerStates.TRANSITIONING)
        {
            GetComponent<Rigidbody2D>().velocity = Vector3.zero;


            if (player.forcedMovementOnTransition != Vector3.zero)
            {
                defaultLocationOnTransition += player.forcedMovementOnTransition * Time.deltaTime;

                transform.position = defaultLocationOnTransition;
               
            }
        }
    }

    /// <summary>
    /// The upward velocity arrives initJump seconds after the jump state is entered. For example,
    /// with initJump 0.1 and jumpPower 6, velocity becomes (current x, 6) after 0.1 seconds.
    /// </summary>
    IEnumerator Jump()
    {
        yield return new WaitForSeconds(initJump);
        rb.velocity = new Vector2(rb.velocity.x, jumpPower);
        animationClass.ResetJump();
    }

    /// <summary>
    /// Runs only while player.attack is true, before the state switch, so a state it sets is
    /// handled in the same pass. Grounded melee becomes HACKANDSLASH, except during SPECIALCOMBO.
    /// Grounded ranged becomes FIREGROUNDED. An airborne melee attack changes nothing.
    /// </summary>
    void AttackController()
    {
        if (isGrounded)
        {
            if (player.attackstate == Player.PlayerAttackState.MELEE && player.pstate != Player.PlayerStates.SPECIALCOMBO)
            {
                player.pstate = Player.PlayerStates.HACKANDSLASH;
                canMove = false;
                animationClass.Move(0);
            }

            else if (player.attackstate == Player.PlayerAttackState.RANGE)
            {
                player.pstate = Player.PlayerStates.FIREGROUNDED;
            }
        }

        if (!isGrounded)
        {
            if (player.attackstate == Player.PlayerAttackState.RANGE)
            {
                canMove = true;
                animationClass.Move(0);
                // Airborne shots keep steering through the raw axis: an axis value of 0.5 with
                // moveSpeed 4 gives an x velocity of 2.
                rb.velocity = new Vector2(horizontal * moveSpeed, rb.velocity.y);
                player.pstate = Player.PlayerStates.FIRENOTGROUNDED;
            }
        }
    }

    /// <summary>
    /// The stick is read first and the keyboard second, so a held key overrides the stick. A stick
    /// x between -0.3 and 0.3 that is not exactly zero leaves the previous velocity unchanged. Only
    /// an exact (0, 0) stops the player.
    /// </summary>
    void HorizontalMovement()
    {
        if (analog.inputPosition.x > 0.3f) //Moving Right
        {
            movingRight = true;
            movingLeft = false;
            moveValue = moveSpeed;
            rb.velocity = new Vector2(moveValue, rb.velocity.y);
        }

        else if (analog.inputPosition.x < -0.3f) //Moving Left
        {
            movingRight = false;
            movingLeft = true;
            moveValue = -moveSpeed;
            rb.velocity = new Vector2(moveValue, rb.velocity.y);
        }

        else if (analog.inputPosition.x == 0 && analog.inputPosition.y == 0) //Not moving
        {
            movingLeft = false;
            movingRight = false;
            moveValue = 0;
            rb.velocity = new Vector2(moveValue, rb.velocity.y);
        }

        // D is ignored while movingLeft is set, whether by the stick or by A. Because this is an
        // else-if chain, a held D also keeps the A branches from being checked. Key releases stop
        // movement only on the frame of release.
        if (Input.GetKey(KeyCode.D) && !movingLeft)
        {
            movingRight = true;
            movingLeft = false;
            moveValue = moveSpeed;
            rb.velocity = new Vector2(moveValue, rb.velocity.y);
        }

        else if (Input.GetKeyUp(KeyCode.D))
        {
            movingRight = false;
            moveValue = 0;
            rb.velocity = new Vector2(moveValue, rb.velocity.y);
        }

        else if (Input.GetKey(KeyCode.A) && !movingRight) //Moving Left
        {
            movingLeft = true;
            movingRight = false;
            moveValue = -moveSpeed;
            rb.velocity = new Vector2(moveValue, rb.velocity.y);

        }

        else if (Input.GetKeyUp(KeyCode.A))
        {
            movingLeft = false;
            moveValue = 0;
            rb.velocity = new Vector2(moveValue, rb.velocity.y);

        }
    }

    void JumpFunction()
    {
        // A new jump intent is set only while grounded with no jump or duck pending. Holding W or
        // pushing the stick up therefore starts another jump on each landing, once the previous
        // intent has been used.
        if (isGrounded && !jumpButton && !downButton)
        {
            if (analog.inputPosition.y > 0.3f)
            {
                animationClass.Jump();
                jumpButton = true;
            }

            else if (Input.GetKeyDown(KeyCode.W) || Input.GetKey(KeyCode.W))
            {
                animationClass.Jump();
                jumpButton = true;
            }
        }

        else if (!isGrounded)
        {
            jumpButton = false;

        }
    }

    void CrouchFunction()
    {
        // The stick sets or clears downButton each frame, and a stick y of exactly -0.3 leaves it
        // as it was. A held S then forces it true, so the keyboard wins. Releasing S clears it.
        if (isGrounded && !jumpButton)
        {

            if (analog.inputPosition.y < -0.3f)
            {
                downButton = true;
            }

            else if (analog.inputPosition.y > -0.3f)
            {
                downButton = false;
            }

            if (Input.GetKey(KeyCode.S))
            {
                downButton = true;
            }

            else if (Input.GetKeyUp(KeyCode.S))
            {
                downButton = false;
            }

        }

        else if (!isGrounded && !jumpButton)
        {
            downButton = false;
        }
    }

    /// <summary>
    /// Facing is shown by the sign of the x scale. When neither movement flag is set, the scale and
    /// facing stay as they were. lastHorizontalPos, set here, decides the knock-back direction in
    /// DAMAGED.
    /// </summary>
    void RotatePlayer()
    {
        if (movingLeft)
        {

            lastHorizontalPos = -1;

            facingRight = false;

            if (!resizePlayer)
                transform.localScale = new Vector3(-1, 1, 1);

            else
            {
                transform.localScale = new Vector3(-0.5f, 0.5f, 0.5f);
            }
        }

        else if (movingRight)
        {
            lastHorizontalPos = 1;

            facingRight = true;

            if (!resizePlayer)
                transform.localScale = new Vector3(1, 1, 1);

            else
            {
                transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
            }
        }
    }

    /// <summary>
    /// Finds the children topCollider, faceCollider and AlmostGrounded by name and turns them off.
    /// It also disables the first Collider2D on the root and makes the body kinematic so gravity
    /// stops acting.
    /// </summary>
    public void MakeInvulnerable()
    {
        Collider2D myCollider = GetComponent<Collider2D>();
        Rigidbody2D myRB = GetComponent<Rigidbody2D>();
        GameObject topCollider = transform.Find("topCollider").gameObject;
        GameObject faceCollider = transform.Find("faceCollider").gameObject;
        GameObject almostGrounded = transform.Find("AlmostGrounded").gameObject;

        myRB.isKinematic = true;
        myCollider.enabled = false;
        topCollider.SetActive(false);
        faceCollider.SetActive(false);
        almostGrounded.SetActive(false);

    }

    /// <summary>
    /// Turns on invulnerability only when the named skill is complete.
    /// </summary>
    public void MakeInvulnerableOnUpgrade(string skill)
    {
        if (UnlockableSkill.allUnlockableSkills[skill].IsComplete)
        {
            MakeInvulnerable();
        }
    }

    /// <summary>
    /// Reverses MakeInvulnerable. The body stays kinematic during TRANSITIONING, so the
    /// transition's physics setting survives.
    /// </summary>
    public void MakeVulnerable()
    {
        Collider2D myCollider = GetComponent<Collider2D>();
        Rigidbody2D myRB = GetComponent<Rigidbody2D>();
        GameObject topCollider = transform.Find("topCollider").gameObject;
        GameObject faceCollider = transform.Find("faceCollider").gameObject;
        GameObject almostGrounded = transform.Find("AlmostGrounded").gameObject;

        if (player.pstate != Player.PlayerStates.TRANSITIONING)
        myRB.isKinematic = false;

        myCollider.enabled = true;
        topCollider.SetActive(true);
        faceCollider.SetActive(true);
        almostGrounded.SetActive(true);
    }

    /// <summary>
    /// Records the latest directional input, moving the previous one into lastInput. Nothing is
    /// recorded during transitions. A key press sets currentInput and latches keyDown. The release
    /// of any of the four keys clears the latch, stores currentInput as lastInput and sets
    /// currentInput to NONE.
    /// </summary>
    void MemoryInput()
    {
        if (player.pstate == Player.PlayerStates.TRANSITIONING)
            return;

        if (!touchDown)

        {
            #region KEYBOARD ACTIONS
            if (Input.GetKey(KeyCode.A) && !keyDown) //MOVE LEFT
            {

                keyDown = true;
                currentInput = LastInput.LEFT;
            }

            else if (Input.GetKeyUp(KeyCode.A) && keyDown) //MOVE LEFT
            {


                keyDown = false;
                lastInput = currentInput;
                currentInput = LastInput.NONE;
            }

            if (Input.GetKey(KeyCode.D) && !keyDown) //MOVE RIGHT
            {

                keyDown = true;
                currentInput = LastInput.RIGHT;
            }

            else if (Input.GetKeyUp(KeyCode.D) && keyDown) //MOVE RIGHT
            {
                keyDown = false;
                lastInput = currentInput;
                currentInput = LastInput.NONE;
            }

            // W and S are not recorded while a teleport point is active, so ladder input does not
            // show up as UP or DOWN.
            if ((Input.GetKey(KeyCode.W) && !keyDown) && !isReadyForTeleport) //JUMP
            {

                keyDown = true;
                currentInput = LastInput.UP;
            }

            else if (Input.GetKeyUp(KeyCode.W) && keyDown) //JUMP
            {

                keyDown = false;
                lastInput = currentInput;
                currentInput = LastInput.NONE;
            }

            if ((Input.GetKey(KeyCode.S) && !keyDown) && !isReadyForTeleport) //CROUCH
            {


                keyDown = true;
                currentInput = LastInput.DOWN;
            }
            #endregion

            else if (Input.GetKeyUp(KeyCode.S) && keyDown) //CROUCH
            {

                keyDown = false;
                lastInput = currentInput;
                currentInput = LastInput.NONE;
            }
        }



        // The stick is recorded only when no key is latched. The first direction past 0.3 latches
        // touchDown, checked in the order right, left, up, down. lastInput changes only when the
        // direction differs. The stick must return to exactly (0, 0) to release the latch and
        // record NONE.
        if (!keyDown)
        {
            if (analog.inputPosition.x > 0.3f && !touchDown)  // MOVE RIGHT
            {
                touchDown = true;
                if (currentInput != LastInput.RIGHT)
                {
                    lastInput = currentInput;
                    currentInput = LastInput.RIGHT;
                }
            }



            else if (analog.inputPosition.x < -0.3f && !touchDown) // MOVE LEFT
            {
                touchDown = true;
                if (currentInput != LastInput.LEFT)
                {
                    lastInput = currentInput;
                    currentInput = LastInput.LEFT;
                }
            }

            else if (analog.inputPosition.y > 0.3f && !touchDown) // JUMP                                                                              
            {
                touchDown = true;

                if (currentInput != LastInput.UP)
                {
                    lastInput = currentInput;
                    currentInput = LastInput.UP;
                }
            }

            else if (analog.inputPosition.y < -0.3f && !touchDown)
            {
                touchDown = true;

                if (currentInput != LastInput.DOWN)
                {
                    lastInput = currentInput;
                    currentInput = LastInput.DOWN;
                }
            }

            else if (analog.inputPosition.x == 0 && analog.inputPosition.y == 0 && touchDown)
            {
                touchDown = false;

                if (currentInput != LastInput.NONE)
                {
                    lastInput = currentInput;
                    currentInput = LastInput.NONE;
                }
            }

        }
    }
}
