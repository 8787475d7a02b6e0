/*
 * Runs an enemy's attack phase while the Enemy component is in the ATTACKING state. Update sends
 * the normal, jumpy, ninja and suicidal patterns to their routines, and FixedUpdate runs the
 * charging pattern because it applies impulses. Each routine starts an animation through
 * AnimationClass once, guarded by chooseAttack, then counts currTimer up to attackTimer before
 * handing the enemy back to CHASING. OnAttack and OffAttack switch the child HitBox, and a
 * reported hit spawns a pooled effect picked by attackCounter. Start copies timing and counts from
 * Enemy, so Enemy's values must already be set by then.
 */
using UnityEngine;

public class EnemyAttack : MonoBehaviour
{
    public enum EnemyAttackPattern
    {
        CHARGING,
        NORMAL,
        JUMPY,
        NINJA,
        SUICIDAL
    };
    /// <summary>
    /// Set per enemy in the inspector; it selects which routine runs each frame and which extra
    /// components Start fetches.
    /// </summary>
    public EnemyAttackPattern enemyPattern = EnemyAttackPattern.NORMAL;

    private enum AttackType
    {
        SINGULAR,
        MULTIPLE
    };
    /// <summary>
    /// SINGULAR always plays clip index 0, while MULTIPLE draws a clip index from RandomizeAttack
    /// each time an attack starts.
    /// </summary>
    private AttackType attackType = AttackType.SINGULAR;

    private AnimationClass anim;
    private EnemyController controller;
    private Enemy enemy;
    private HitBox hitBox;
    private Rigidbody2D rb;

    public GameObject attackEffectHolder;
    /// <summary>
    /// Indexed by attackCounter when a hit lands, so an enemy whose attacks reach index 1 needs at
    /// least two ClonePooler children under the holder.
    /// </summary>
    private ClonePooler[] effectPooler;
    private SpawnedBehavior spawn;

    /***********************
     *  VARIABLES
     * *********************/
    private float attackTimer;
    private float forceMove;
    private int numberOfAttacks;
    /// <summary>
    /// Index of the clip last passed to anim.MeleeAttack1, reused by Update to pick which effect
    /// pooler serves the hit effect.
    /// </summary>
    private int attackCounter;
    /// <summary>
    /// False means the next ATTACKING frame starts a new attack; true means one is under way and
    /// the cooldown is counting. EnemyController also sets it to true when a stun ends.
    /// </summary>
    public bool chooseAttack;
    /// <summary>
    /// When true, RandomizeAttack takes the draw modulo 2 instead of modulo numberOfAttacks.
    /// </summary>
    private bool oddNumberOfAttack;
    private bool isHit;

    /// <summary>
    /// Shared by every pattern and by each charging phase; each phase change resets it to zero so
    /// the next phase times from scratch.
    /// </summary>
    public float currTimer;
    public float chargeInitTimer;
    public float launchTimer;
    public bool initialState;
    public bool chargeBoxOn;

    public bool launchState;
    public float meleeClose;

    public float canJumpTimer;
    /// <summary>
    /// Holds the inspector wind-up so JumpyMode can restore canJumpTimer after each jump.
    /// </summary>
    private float canJumpTimerHolder;
    /// <summary>
    /// Length of the window between starting the jumpy animation and applying the jump impulse.
    /// </summary>
    private float isJumpingTimer;
    private bool jumpyAttack;

    private Player player;

    private MosquitoSounds mosquitoSounds;
    public bool getPreviousPosition;
    public bool layTrap;

    private GameObject attackInstance;

    private Animator enemyAnimator;
    public float disappearingTimer;
    private float disappearingTimerHolder;

    public ClonePooler clonePooler;
    public bool playHittingSound;
    public GameObject explosionParts;


    private void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
        controller = GetComponent<EnemyController>();
        enemy = GetComponent<Enemy>();
        anim = GetComponent<AnimationClass>();

        hitBox = GetComponentInChildren<HitBox>();
        // Needs a scene object named Player_Gulgor carrying a Player component; if the object is
        // missing, Find returns null and the GetComponent call throws.
        player = GameObject.Find("Player_Gulgor").GetComponent<Player>();

        if(attackEffectHolder != null)
        {
            effectPooler = attackEffectHolder.GetComponentsInChildren<ClonePooler>();
        }
    }

    void Start()
    {
        Application.targetFrameRate = 60; // This limits the target framerate to 60 frames per second
        attackTimer = enemy.attackTimer;
        numberOfAttacks = enemy.numberOfAttacks;
        forceMove = enemy.forceMove;

        // Determine the AttackType based on numberOfAttacks
        attackType = (numberOfAttacks > 1) ? AttackType.MULTIPLE : (numberOfAttacks == 0) ? AttackType.SINGULAR : attackType;

        // Example: 3 attacks gives true and 4 gives false. A count of exactly 1 leaves attackType
        // at its SINGULAR default, so only counts above 1 use RandomizeAttack.
        oddNumberOfAttack = (numberOfAttacks % 2 == 0) ? false : true;

        // The hitbox starts disabled so the enemy deals no damage until OnAttack arms it.
        hitBox.gameObject.SetActive(false);
        canJumpTimerHolder = canJumpTimer;
        isJumpingTimer = 0.1f;

        // Only NinjaMode and SuicideMode read animator state, so every other pattern leaves
        // enemyAnimator null.
        if(enemyPattern.Equals(EnemyAttackPattern.NINJA) || enemyPattern.Equals(EnemyAttackPattern.SUICIDAL))
        {
            enemyAnimator = GetComponent<Animator>();
        }

        if(enemyPattern.Equals(EnemyAttackPattern.NINJA))
        {
            mosquitoSounds = GetComponent<MosquitoSounds>();
        }

        disappearingTimerHolder = disappearingTimer;
    }

    void Update()
    {
        // Once health reaches zero all attack logic stops, and EnemyController's own Update starts
        // the death routine.
        if (enemy.health > 0f)
        {
            // Cached each frame because FixedUpdate reads this copy rather than enemy.isHit.
            isHit = enemy.isHit;

            if (enemy.eState == Enemy.EnemyState.ATTACKING)
            {
                if (isHit)
                {
                    // Clearing this lets a ninja that is hit mid-sequence start its animation
                    // again on its next attack.
                    getPreviousPosition = false;
                    enemy.eState = Enemy.EnemyState.DAMAGED;
                }

                else if (!isHit)
                {
                    switch (enemyPattern)
                    {
                        // Each Update pattern turns toward the player before running. JUMPY skips
                        // StopMovement here because JumpyMode holds the enemy still itself during
                        // its wind-up.
                        case EnemyAttackPattern.NORMAL:
                            controller.StopMovement();

                            if (player.transform.position.x > enemy.transform.position.x)
                            {
                                controller.facingRight = true;
                            }

                            else
                            {
                                controller.facingRight = false;
                            }

                            NormalMode();
                            break;

                        case EnemyAttackPattern.JUMPY:

                            if (player.transform.position.x > enemy.transform.position.x)
                            {
                                controller.facingRight = true;
                            }

                            else
                            {
                                controller.facingRight = false;
                            }

                            JumpyMode();

                            break;

                        case EnemyAttackPattern.NINJA:

                            controller.StopMovement();

                            if (player.transform.position.x > enemy.transform.position.x)
                            {
                                controller.facingRight = true;
                            }

                            else
                            {
                                controller.facingRight = false;
                            }

                            NinjaMode();

                            break;

                        case EnemyAttackPattern.SUICIDAL:

                            controller.StopMovement();

                            if (player.transform.position.x > enemy.transform.position.x)
                            {
                                controller.facingRight = true;
                            }

                            else
                            {
                                controller.facingRight = false;
                            }

                            SuicideMode();
                            break;

                    }
                }
            }

            // The flag is consumed and cleared below, so one reported hit spawns at most one
            // effect. Only attackCounter 0 and 1 spawn an effect, and any other index just sets
            // playHittingSound.
            if (hitBox.hitSomething)
            {
                playHittingSound = true;
                if (attackEffectHolder != null)
                {
                    if (attackCounter == 0)
                    {
                        attackInstance = effectPooler[0].AquireFromPool();
                        // Placed at the player's x but at the enemy's own height and depth, with
                        // the enemy's scale so the effect mirrors with its facing. It is
                        // deactivated after 0.2 s.
                        attackInstance.transform.position = new Vector3(player.transform.position.x, this.transform.position.y, this.transform.position.z);
                        attackInstance.transform.localScale = this.transform.localScale;
                        spawn = attackInstance.GetComponent<SpawnedBehavior>();
                        spawn.shouldDeactivate = true;
                        spawn.deactivationTimer = 0.2f;
                    }

                    if (attackCounter == 1)
                    {
                        attackInstance = effectPooler[1].AquireFromPool();
                        attackInstance.transform.position = new Vector3(player.transform.position.x, this.transform.position.y, this.transform.position.z);
                        attackInstance.transform.localScale = this.transform.localScale;
                        spawn = attackInstance.GetComponent<SpawnedBehavior>();
                        spawn.shouldDeactivate = true;
                        spawn.deactivationTimer = 0.2f;
                    }
                }

                hitBox.hitSomething = false;
            }
        }
    }

    void FixedUpdate()
    {
        // charging should go under FixedUpdate to add force
        if(enemy.health > 0f)
        {
            if (enemy.eState == Enemy.EnemyState.ATTACKING)
            {
                if (isHit)
                {
                    enemy.eState = Enemy.EnemyState.DAMAGED;
                }

                else
                {
                    // Only CHARGING is handled here, because its impulses belong in the physics
                    // step. The other patterns run from Update.
                    switch (enemyPattern)
                    {
                        case EnemyAttackPattern.CHARGING:
                            ChargingMode();
                            break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Random.Range with int arguments excludes the upper bound, so the draw is 1 to 9. Example: a
    /// draw of 7 becomes 1 with an odd count, or 3 with numberOfAttacks of 4.
    /// </summary>
    private int RandomizeAttack()
    {
        int randomNumber = Random.Range(1, 10);

        // if the number of attacks is set to an odd number, mod by 2 (which will result to 1 if randomnumber is odd, 0 if even)
        // if the number of attacks is set to an even number, mod by the number before entering the RandomizeAttack
        randomNumber = (oddNumberOfAttack) ? (randomNumber % 2) : (randomNumber % numberOfAttacks) ;

        return randomNumber;
    }

    /// <summary>
    /// For every pattern except SUICIDAL, the hitbox is armed only while the enemy lives and the
    /// player is not TRANSITIONING, and is forced off otherwise. SUICIDAL always arms it.
    /// </summary>
    public void OnAttack()
    {
        if(!enemyPattern.Equals(EnemyAttackPattern.SUICIDAL))
        {
            if (enemy.health > 0f && player.pstate != Player.PlayerStates.TRANSITIONING)
            {
                hitBox.gameObject.SetActive(true);
                hitBox.initiateAttack = true;
            }

            else if (enemy.health <= 0f || player.pstate == Player.PlayerStates.TRANSITIONING)
            {
                hitBox.gameObject.SetActive(false);
                hitBox.initiateAttack = false;
            }
        }
        
        else if(enemyPattern.Equals(EnemyAttackPattern.SUICIDAL))
        {
            // this should always run on suicide mode, the check for player.pstate is handled in the enemy script already
            hitBox.gameObject.SetActive(true);
            hitBox.initiateAttack = true;
        }
    }

    /// <summary>
    /// Disarms the hitbox unconditionally, and ChargingMode calls it when a launch ends or the
    /// enemy dies.
    /// </summary>
    public void OffAttack()
    {
        hitBox.gameObject.SetActive(false);
        hitBox.initiateAttack = false;
    }

    /// <summary>
    /// On the first ATTACKING frame it picks and plays a clip. Later frames count the cooldown and
    /// then return to CHASING. Example: an attackTimer of 1 at 60 fps waits about 60 frames.
    /// </summary>
    void NormalMode()
    {
        if (!chooseAttack)
        {
            attackCounter = (attackType == AttackType.MULTIPLE) ? RandomizeAttack() : 0;

            anim.MeleeAttack1(attackCounter);
            chooseAttack = true;
        }

        else
        {
            if (enemy.eState != Enemy.EnemyState.CHASING)
            {
                if (currTimer < attackTimer)
                {
                    currTimer += Time.deltaTime;
                }

                else
                {
                    currTimer = 0f;
                    chooseAttack = false;
                    enemy.eState = Enemy.EnemyState.CHASING;
                }
            }

            else if (enemy.eState == Enemy.EnemyState.CHASING)
            {
                currTimer = 0f;
                chooseAttack = false;
            }
        }
    }

    /// <summary>
    /// Plays clip 0, then waits until layer 0 is in the anim_skeleton_attack state and past 90% of
    /// its normalized time. Setting health to zero then makes EnemyController run its death routine
    /// on its next Update.
    /// </summary>
    void SuicideMode()
    {
        if(!chooseAttack)
        {
            attackCounter = 0;
            anim.MeleeAttack1(attackCounter);
            chooseAttack = true;
        }

        else
        {
            if(enemyAnimator.GetCurrentAnimatorStateInfo(0).IsName("anim_skeleton_attack"))
            {
                if(enemyAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.9f)
                {
                    // wait for the animation to end before killing skeleton
                    chooseAttack = false;
                    enemy.health = 0f;
                }
            }
        }
    }

    /// <summary>
    /// The ninja sequence is gated twice: getPreviousPosition stops the clip from restarting, and
    /// chooseAttack stays false until the trap state finishes, so the teleport and trap checks run
    /// every frame in between.
    /// </summary>
    void NinjaMode()
    {
        if(!chooseAttack)
        {
            if(!getPreviousPosition)
            {
                attackCounter = (attackType == AttackType.MULTIPLE) ? RandomizeAttack() : 0;
            
                anim.MeleeAttack1(attackCounter);
                // getPreviousPosition stops the animation from restarting while the clips play. It
                // is cleared when the cooldown finishes or a hit cancels the attack.
                getPreviousPosition = true;
            }
            
            if(getPreviousPosition)
            {
                // Past 90% of the teleport state, the enemy snaps half a unit beside the player on
                // the side it faces, at the player's height. This repeats each frame until the
                // state changes.
                if (enemyAnimator.GetCurrentAnimatorStateInfo(0).IsName("anim_mosquito_teleport"))
                {
                    if (enemyAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.9f)
                    {
                        if (controller.facingRight)
                        {
                            this.transform.position = new Vector3 (player.transform.position.x - 0.5f, player.transform.position.y, player.transform.position.z);
                        }

                        else if (!controller.facingRight)
                        {
                            this.transform.position = new Vector3 (player.transform.position.x + 0.5f, player.transform.position.y, player.transform.position.z);
                        }
                    }
                }

                if(enemyAnimator.GetCurrentAnimatorStateInfo(0).IsName("anim_mosquito_trap"))
                {
                    // The trap clone is taken from clonePooler at the pooler's own position.
                    // Setting chooseAttack then ends the sequence and starts the cooldown, so the
                    // drop happens once.
                    if(enemyAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.9f)
                    {
                        mosquitoSounds.PoopSound(true);
                        GameObject clone = clonePooler.AquireFromPool();
                        clone.transform.position = clonePooler.transform.position;

                        chooseAttack = true;
                    }
                }
            }
        }

        else
        {
            if (enemy.eState != Enemy.EnemyState.CHASING)
            {
                if (currTimer < attackTimer)
                {
                    currTimer += Time.deltaTime;
                }

                else
                {
                    getPreviousPosition = false;
                    currTimer = 0f;
                    chooseAttack = false;
                    enemy.eState = Enemy.EnemyState.CHASING;
                }
            }

            else if (enemy.eState == Enemy.EnemyState.CHASING)
            {
                chooseAttack = false;
                currTimer = 0f;
            }
        }
    }

    /// <summary>
    /// Runs in three steps: a wind-up of canJumpTimer seconds with the enemy held still, a 0.1 s
    /// window that starts the clip once, then a jump impulse followed by the shared cooldown.
    /// </summary>
    void JumpyMode()
    {
        if(!chooseAttack)
        {
            if(canJumpTimer > 0f)
            {
                canJumpTimer -= Time.deltaTime;
                controller.StopMovement();

                // Redrawn every wind-up frame, so the clip that plays comes from the last draw
                // before the timer runs out.
                attackCounter = (attackType == AttackType.MULTIPLE) ? RandomizeAttack() : 0;
            }
            
            else if(canJumpTimer <= 0f)
            {
                if(isJumpingTimer > 0f)
                {
                    isJumpingTimer -= Time.deltaTime;

                    if(!jumpyAttack)
                    {
                        jumpyAttack = true;
                        anim.MeleeAttack1(attackCounter);
                    }
                }
                
                else
                {
                    // Both timers are restored before jumping so the next attack repeats the same
                    // wind-up and window.
                    isJumpingTimer = 0.1f;
                    chooseAttack = true;
                    jumpyAttack = false;
                    canJumpTimer = canJumpTimerHolder;
                    controller.Jump(true);
                }
            }
        }

        else
        {
            if (enemy.eState != Enemy.EnemyState.CHASING)
            {
                if (currTimer < attackTimer)
                {
                    currTimer += Time.deltaTime;
                }

                else if (currTimer >= attackTimer)
                {
                    currTimer = 0f;
                    chooseAttack = false;
                    enemy.eState = Enemy.EnemyState.CHASING;
                }
            }

            else if (enemy.eState == Enemy.EnemyState.CHASING)
            {
                chooseAttack = false;
                currTimer = 0f;
            }
        }
        
    }

    /// <summary>
    /// Runs from FixedUpdate, where Unity's Time.deltaTime returns the fixed step, so currTimer
    /// advances in physics steps. The phases are wind-up, launch, then rest, and each resets
    /// currTimer.
    /// </summary>
    void ChargingMode()
    {
        if(enemy.health > 0f)
        {
            if(!initialState)
            {
                controller.StopMovement();

                if (currTimer < chargeInitTimer)
                {
                    currTimer += Time.deltaTime;
                }

                else if (currTimer >= chargeInitTimer)
                {
                    currTimer = 0f;
                    initialState = true;
                    // Both flags are set together, so the launch block below starts on this same
                    // physics step.
                    launchState = true;
                }
            }


            if (launchState)
            {
                anim.ChargingAttackON(0);

                // chargeBoxOn keeps OnAttack to one call per launch, even though the charging
                // animation call above repeats every step.
                if(!chargeBoxOn)
                {
                    chargeBoxOn = true;

                    if (enemy.health > 0f)
                    {
                        OnAttack();
                    }

                    else if (enemy.health <= 0f || player.pstate == Player.PlayerStates.TRANSITIONING)
                    {
                        OffAttack();
                    }
                }

                // An impulse is added on every physics step of the launch, so speed builds up.
                // Example: forceMove 2 on a mass of 1 adds 2 units per second of speed per step,
                // about five times over a 0.1 s launch at a 0.02 s step.
                if (controller.facingRight)
                {
                    rb.AddForce(new Vector2(forceMove, 0f), ForceMode2D.Impulse);
                }

                else if (!controller.facingRight)
                {
                    rb.AddForce(new Vector2(-forceMove, 0f), ForceMode2D.Impulse);
                }

                if (currTimer < launchTimer)
                {
                    currTimer += Time.deltaTime;
                }

                else if (currTimer >= launchTimer)
                {
                    currTimer = 0f;

                    OffAttack();
                    anim.ChargingAttackOFF();
                    controller.StopMovement();

                    launchState = false;
                }
            }
            else if (initialState)
            {
                if (currTimer < attackTimer)
                {
                    currTimer += Time.deltaTime;
                }

                else if (currTimer >= attackTimer)
                {
                    if (player.transform.position.x > enemy.transform.position.x)
                    {
                        controller.facingRight = true;
                    }

                    else
                    {
                        controller.facingRight = false;
                    }

                    currTimer = 0f;
                    initialState = false;

                    // Cleared so the next launch arms the hitbox again.
                    chargeBoxOn = false;
                    enemy.eState = Enemy.EnemyState.CHASING;
                }
            }
            
        }

        else if (enemy.health <= 0f || player.pstate == Player.PlayerStates.TRANSITIONING)
        {
            // With the enemy dead, the hitbox is disarmed and the timer is cleared so no launch
            // carries over.
            OffAttack();
            currTimer = 0f;
        }
    }
}
