using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Handles patrol, turning, chasing, hit reactions and death for one foe. It writes Enemy.eState,
/// and EnemyAttack reacts to that state.
/// </summary>
public class EnemyController : MonoBehaviour
{
    public bool hasSpawner;
    public bool emptyID;

    // spawner doesn't contain unique id
    public SpawnableUniqueID myID;
    GameData gameData;
    private Rigidbody2D rb;
    private Transform target;
    private PlayerMovement pMovement;
    private Player player;
    private AnimationClass anim;
    private Enemy enemy;
    private Collider2D col;
    private EnemyAttack enemyAttack;

    public bool facingRight;
    public bool detected;
    public bool near;
    public bool anticipateForAnAttack;

    private float deathTimer;
    private float hitDuration;
    private float moveSpeed;
    private float moveSpeedHolder;
    private float moveSpeedAgre;

    private float rotateTimer;
    private float currTimer;
    private float gapClose;
    private float distanceCovered;
    private float distance;
    private float initialDistance;

    private bool isHit;
    private bool died;
    private bool damaged;
    private float currHitDuration;

    public float jumpStrength;
    private float canBeHitTimer;
    private float canBeHitHolder;

    public float anticipationTimer = 0.5f;
    private float anticipateClose;
    public bool doneChasing;
    public bool attackNow;
    private float anticipationTimerHolder;
    public float playerCurrentDistance;

    public bool unaffectedByHits;

    public bool suicideMode;

    public GameObject slimeEmitter;
    public int maxSlimeTokenDrop;

    private void Awake()
    {
        if(GameObject.FindGameObjectWithTag("GameDataHandler") != null)
        {
            gameData = GameObject.FindGameObjectWithTag("GameDataHandler").GetComponent<GameData>();
        }
        
        if(!hasSpawner)
        {
            myID = GetComponent<SpawnableUniqueID>();
        }
        
        rb = GetComponent<Rigidbody2D>();
        enemy = GetComponent<Enemy>();
        anim = GetComponent<AnimationClass>();

        col = GetComponent<Collider2D>();
        enemyAttack = GetComponent<EnemyAttack>();
    }

    private void Start()
    {
        // An empty uniqueID means the defeat is not recorded in GameData.
        emptyID = myID.uniqueID.Equals(string.Empty) ? true : false;

        // Foes already marked dead skip setup. Update's branches dereference target, pMovement and
        // player, which are left unset here.
        if(!myID.dead)
        {
            target = GameObject.Find("Player_Gulgor").GetComponent<Transform>();
            pMovement = target.GetComponent<PlayerMovement>();
            player = target.GetComponent<Player>();

            distanceCovered = (enemy.eType == Enemy.EnemyType.WALKING) ? enemy.distanceCovered : 0f;
            rotateTimer = enemy.rotationTimer;
            anticipateClose = enemy.distanceToPrepare;
            gapClose = enemy.gapClose;
            moveSpeed = enemy.moveSpeed;
            // The chase speed is the patrol speed plus the modifier. For example, 2 + 1.5 gives
            // 3.5. moveSpeed is overwritten with this once chasing starts, so later patrol walks
            // use the faster speed.
            moveSpeedAgre = (moveSpeed) + enemy.moveSpeedModifier;
            deathTimer = enemy.deathTimer;
            hitDuration = enemy.hitDurationTimer;
            currTimer = 0f;

            anticipationTimerHolder = anticipationTimer;
            // Time a foe stays hittable once Enemy sets canBeHit.
            canBeHitTimer = 0.2f;
            canBeHitHolder = canBeHitTimer;

            
        }
    }

    private void Update() 
    {
        if(enemy.health > 0f)
        {
            isHit = enemy.isHit;

            // Facing is applied every frame, so any code that changes facingRight takes effect on
            // the next Update.
            RotateObject();

            if (!detected)
            {
                // passive or active?
                switch (enemy.eType)
                {
                    // ACTIVE
                    case Enemy.EnemyType.WALKING:
                        switch (enemy.eState)
                        {
                            case Enemy.EnemyState.IDLE:
                                StopMovement();

                                if (!isHit)
                                {
                                    // Patrolling foes wait rotateTimer seconds and then turn, and
                                    // walking foes then start a walk in the new direction.
                                    if (currTimer < rotateTimer)
                                    {
                                        currTimer += Time.deltaTime;
                                    }

                                    else if (currTimer >= rotateTimer)
                                    {
                                        if (facingRight)
                                        {
                                            facingRight = false;
                                        }

                                        else if (!facingRight)
                                        {
                                            facingRight = true;
                                        }

                                        currTimer = 0f;
                                        enemy.eState = Enemy.EnemyState.WALKING;
                                    }
                                }

                                else if (isHit)
                                {
                                    damaged = false;
                                    currTimer = 0f;
                                    enemy.eState = Enemy.EnemyState.DAMAGED;
                                }

                                break;

                            case Enemy.EnemyState.WALKING:

                                anim.Move(moveSpeed);

                                // initialDistance adds up elapsed seconds, not units, so
                                // distanceCovered works as a walk duration. For example, 2 at
                                // moveSpeed 1.5 is a walk of about 3 units.
                                if (distanceCovered > initialDistance && !isHit)
                                {
                                    if (!facingRight)
                                    {
                                        rb.velocity = new Vector2(-moveSpeed, rb.velocity.y);
                                        initialDistance += Time.deltaTime;
                                    }

                                    else if (facingRight)
                                    {
                                        rb.velocity = new Vector2(moveSpeed, rb.velocity.y);
                                        initialDistance += Time.deltaTime;
                                    }
                                }

                                else if (distanceCovered <= initialDistance && !isHit)
                                {
                                    if (!facingRight)
                                    {
                                        enemy.eState = Enemy.EnemyState.IDLE;
                                        initialDistance = 0f;
                                    }

                                    else
                                    {
                                        enemy.eState = Enemy.EnemyState.IDLE;
                                        initialDistance = 0f;
                                    }
                                }

                                else if (isHit)
                                {
                                    damaged = false;
                                    enemy.eState = Enemy.EnemyState.DAMAGED;
                                }

                                break;
                        }
                        break;

                    // PASSIVE	
                    case Enemy.EnemyType.STATIONARY:
                        switch (enemy.eState)
                        {
                            case Enemy.EnemyState.IDLE:

                                StopMovement();

                                if (!isHit)
                                {
                                    // Stationary foes only turn in place and never enter WALKING
                                    // on their own.
                                    if (currTimer < rotateTimer)
                                    {
                                        currTimer += Time.deltaTime;
                                    }

                                    else if (currTimer >= rotateTimer)
                                    {
                                        if (facingRight)
                                        {
                                            facingRight = false;
                                        }

                                        else
                                        {
                                            facingRight = true;
                                        }

                                        currTimer = 0f;
                                    }
                                }

                                else if (isHit)
                                {
                                    damaged = false;
                                    currTimer = 0f;
                                    enemy.eState = Enemy.EnemyState.DAMAGED;
                                }
                                break;
                        }
                        break;
                    
                }
            }

            else if (detected)
            {
                // Detection always forces chasing. detected is cleared again as soon as the chase
                // branch runs.
                enemy.eState = Enemy.EnemyState.CHASING;
            }


            if (enemy.eState == Enemy.EnemyState.DAMAGED)
            {
                // Used for demon boss
                if (!unaffectedByHits)
                {
                    // Used for suicidal skeletons
                    if(!suicideMode)
                    {
                        switch (enemy.eStatus)
                        {
                            case Enemy.EnemyStatus.NORMAL:

                                if (!damaged)
                                {
                                    damaged = true;
                                    anim.Move(0f);
                                    rb.velocity = new Vector2(0f, rb.velocity.y);
                                    anim.Damaged();

                                    // The knockback follows the hero's facing, not the hero's
                                    // position. Its horizontal size is rb.mass + 0.5 with a fixed
                                    // upward push of 1.
                                    if (pMovement.facingRight)
                                    {
                                        rb.AddForce(new Vector2((rb.mass + 0.5f), 1f), ForceMode2D.Impulse);
                                        enemy.isHit = false;
                                        isHit = false;
                                    }

                                    else if (!pMovement.facingRight)
                                    {
                                        rb.AddForce(new Vector2(-(rb.mass + 0.5f), 1f), ForceMode2D.Impulse);
                                        enemy.isHit = false;
                                        isHit = false;
                                    }
                                }

                                if (hitDuration > currHitDuration)
                                {
                                    // Longer stunned duration once the stun upgrade is complete
                                    currHitDuration += Time.deltaTime * ((UnlockableSkill.allUnlockableSkills["hammerPlusStun"].IsComplete) ? 0.33f : 1f);
                                }

                                else if (hitDuration <= currHitDuration)
                                {
                                    currHitDuration = 0f;
                                    damaged = false;
                                    // Setting chooseAttack makes EnemyAttack treat the next
                                    // ATTACKING phase as already chosen. That phase then goes to
                                    // its cooldown or reset branch first. A foe that attacks
                                    // through its own script, as the spider does, has none.
                                    if (enemyAttack != null) enemyAttack.chooseAttack = true;
                                    enemy.eState = Enemy.EnemyState.CHASING;
                                }
                                break;

                            // The STUNNED status gets no knockback and no upgrade multiplier.
                            case Enemy.EnemyStatus.STUNNED:

                                if (!damaged)
                                {
                                    damaged = true;
                                    anim.Move(0f);
                                    rb.velocity = new Vector2(0f, rb.velocity.y);
                                    anim.Damaged();
                                    enemy.isHit = false;
                                    isHit = false;
                                }
                                if (hitDuration > currHitDuration)
                                {
                                    currHitDuration += Time.deltaTime;
                                }

                                else if (hitDuration <= currHitDuration)
                                {
                                    currHitDuration = 0f;
                                    damaged = false;
                                    enemy.eState = Enemy.EnemyState.CHASING;
                                }

                                break;
                        }
                    }
                }
                
                else if(unaffectedByHits)
                {
                    Debug.Log("in here");
                    enemy.isHit = false;
                    enemy.eState = Enemy.EnemyState.CHASING;
                }

                if(suicideMode)
                {
                    enemy.isHit = false;
                    enemy.eState = Enemy.EnemyState.CHASING;
                }
                
            }

            if (enemy.eState == Enemy.EnemyState.CHASING)
            {
                detected = false;
                distance = Vector2.Distance(this.transform.position, target.position);
                distance = (distance / 100.0f) * 100.0f;
                // near means within gapClose. Being near sets attackNow, which starts an attack.
                near = (distance > gapClose) ? near = false : true;
                
                if (isHit)
                {
                    damaged = false;
                    enemy.eState = Enemy.EnemyState.DAMAGED;
                }

                else if(!isHit)
                {
                    if (pMovement.isGrounded)
                    {
                        doneChasing = false;

                        // OnAnticipation
                        if (anticipateForAnAttack && player.pstate == Player.PlayerStates.WALKING)
                        {
                            // if close to player -> wait for anticipation timer before setting attackNow to true
                            if (anticipationTimer > 0f)
                            {
                                // The foe does not attack until the hero has kept walking in for
                                // anticipationTimer seconds.
                                anticipationTimer -= Time.deltaTime;
                            }

                            else if(anticipationTimer <= 0f)
                            {
                                // attack when timer reaches 0f
                                // this is done later to work symbiotically with the other if statements
                                attackNow = true;
                            }

                            // if the player suddenly runs away -> set anticipation back to false and attack back to false, and also reset the timer
                            if(playerCurrentDistance < distance)
                            {
                                anticipateForAnAttack = false;
                                attackNow = false;
                                anticipationTimer = anticipationTimerHolder;
                                playerCurrentDistance = 0f;
                            }
                        }

                        // OFFAnticipation
                        else if(anticipateForAnAttack && player.pstate != Player.PlayerStates.WALKING)
                        {
                            anticipateForAnAttack = false;
                            attackNow = false;
                            anticipationTimer = anticipationTimerHolder;
                            playerCurrentDistance = 0f;
                        }


                        // ANTICIPATION
                        // Dependent on whether or not the anticipation is false (since we eventually use that to determine whether we should attack or not) 
                        // and also attackNow is false, because when attackNow is false, then it will cause for the enemy to keep attacking,
                        // and when anticipateForAnAttack is true, it only serves to stop the enemy from moving -> enabling it to attack again.
                        // so we only set anticipation (to true) when AND ONLY WHEN the enemy has completed an attack (meaning attackNow is false).
                        if(!anticipateForAnAttack && !attackNow)
                        {
                            // if the player is walking, and therefore walking towards us
                            if(player.pstate == Player.PlayerStates.WALKING)
                            {
                                // if the player is walking towards us

                                if ((facingRight && pMovement.movingLeft) || (!facingRight && pMovement.movingRight))
                                {
                                    // Anticipation starts only inside distanceToPrepare but
                                    // outside gapClose, and only while the hero walks toward the
                                    // foe.
                                    anticipateForAnAttack = (distance < anticipateClose && !near) ? true : false;
                                }
                            }

                            if (anticipateForAnAttack)
                            {
                                // get the player's current distance
                                playerCurrentDistance = distance;
                            }
                        }


                        // When the enemy is close to the player -> attack, otherwise don't
                        if(near)
                        {
                            attackNow = true;
                        }

                        else if(!near && !anticipateForAnAttack)
                        {
                            attackNow = false;
                        }

                        // if we don't want to stop, and only if not attacking -> we want them to chase
                        if (!attackNow && enemy.eState != Enemy.EnemyState.ATTACKING)
                        {
                            // if the player is to the right of the enemy -> face right, and add force to the right
                            if (target.position.x > this.transform.position.x)
                            {
                                facingRight = true;
                                anim.Move(moveSpeed);
                                moveSpeed = moveSpeedAgre;
                                rb.velocity = new Vector2(moveSpeed, rb.velocity.y);
                            }

                            // otherwise, if the player is to the left of the enemy -> face left, and add force to the left
                            else if (target.position.x < this.transform.position.x)
                            {
                                facingRight = false;
                                anim.Move(moveSpeed);
                                moveSpeed = moveSpeedAgre;
                                rb.velocity = new Vector2(-moveSpeed, rb.velocity.y);
                            }
                        }
                    }

                    else if (!pMovement.isGrounded && !near)
                    {
                        // if the player is airborne and the enemy is not close to the player

                        if (!facingRight)
                        {
                            if (!doneChasing)
                            {
                                // if the player's current position is greater than the enemy (x+1 enables the enemy to stop before the player instead of colliding with it (although it will do that the farthest it can go))
                                // it needs to move to face the player (add force to the right to close the distance since the enemy is to the right)
                                if (target.position.x + 1f > this.transform.position.x)
                                {
                                    StopMovement();
                                    doneChasing = true;

                                }

                                else if (target.position.x + 1f < this.transform.position.x)
                                {
                                    anim.Move(moveSpeed);
                                    moveSpeed = moveSpeedAgre;
                                    rb.velocity = new Vector2(-moveSpeed, rb.velocity.y);
                                }
                            }

                            // done chasing
                            else if (doneChasing)
                            {
                                // if the player is approaching the enemy
                                if (target.position.x + 1f < this.transform.position.x)
                                {
                                    doneChasing = false;
                                }

                                // if the player's position has exceeded the enemy's position -> turn to face the player (meaning no longer spamming turn back and forth)
                                if (target.position.x - 0.5f > this.transform.position.x)
                                {
                                    facingRight = true;
                                    doneChasing = false;
                                }
                            }
                        }

                        // if the enemy is facing to the right 
                        else if (facingRight)
                        {
                            if (!doneChasing)
                            {
                                // if the player's current position is lower than the enemy (x-1 enables the enemy to stop before the player instead of colliding with it (although it will do that the farthest it can go))
                                // it needs to move to face the player (since the enemy is to the left)
                                if (target.position.x - 1f > this.transform.position.x)
                                {
                                    anim.Move(moveSpeed);
                                    moveSpeed = moveSpeedAgre;
                                    rb.velocity = new Vector2(moveSpeed, rb.velocity.y);
                                }

                                else if (target.position.x - 1f < this.transform.position.x)
                                {
                                    StopMovement();
                                    doneChasing = true;
                                }
                            }

                            // done chasing
                            else if (doneChasing)
                            {
                                if (target.position.x - 1f > this.transform.position.x)
                                {
                                    doneChasing = false;
                                }

                                if (target.position.x + 0.5f < this.transform.position.x)
                                {
                                    facingRight = false;
                                    doneChasing = false;
                                }
                            }
                        }
                    }

                    // if airborne but player is near -> attack
                    else if(!pMovement.isGrounded && near)
                    {
                        attackNow = true;
                    }


                    // ATTACK NOW
                    // when the enemy is close, attack !! -> we only want them to attack when they are near and the player is grounded, if not then don't
                    if (attackNow && enemy.eState != Enemy.EnemyState.ATTACKING)
                    {
                        attackNow = false;
                        enemy.eState = Enemy.EnemyState.ATTACKING;
                    }

                    // if the player is transitioning -> reset the anticipation
                    else if (attackNow && player.pstate == Player.PlayerStates.TRANSITIONING)
                    {
                        anticipateForAnAttack = false;
                        attackNow = false;
                        anticipationTimer = anticipationTimerHolder;
                        playerCurrentDistance = 0f;

                    }

                }

                // this refers to when the enemy goes back to CHASING after killing the player, in which we assign the previous state back
                if (player.Health <= 0f || player.pstate == Player.PlayerStates.TRANSITIONING)
                {
                    enemy.eState = enemy.prevState;
                }
            }
        }


        // died ensures the death coroutine runs only once, because the health check stays true
        // every frame afterward.
        if (enemy.health <= 0f && !died)
        {
            died = true;
            StartCoroutine(DeathRoutine());
        }


        // canBeHit is set by Enemy and cleared after canBeHitHolder seconds. This runs even when
        // health is zero, unless died is set.
        if(enemy.canBeHit && !died)
        {
            // if it can be hit runs off a timer and then restores back to false again
            // adjust timers accordingly per each enemy that needs this function
            // range normally between 0.1 - 0.5

            if (canBeHitTimer > 0f)
            {
                canBeHitTimer -= Time.deltaTime;
            }

            else if (canBeHitTimer <= 0f)
            {
                canBeHitTimer = canBeHitHolder;
                enemy.canBeHit = false;
            }
        }

    }

    /**********************
    * DEATH COROUTINE
    *********************/
    IEnumerator DeathRoutine()
    {
        
        StopMovement();
        // The collider is disabled and the body made kinematic, so the corpse cannot be hit or
        // pushed while the death animation plays.
        col.enabled = false;
        rb.isKinematic = true;
        anim.Dead();


        // slimeEmitter has to be assigned, since a new emitter is created from it on every death.
        GameObject slimeTokenEmitter = Instantiate(slimeEmitter);

        // only on map 6 if !!!
        if (GameObject.FindGameObjectWithTag("GameDataHandler") != null && gameData.data.currentMapNumber.Equals(6))
        {
            ParticleSystem.VelocityOverLifetimeModule vel = slimeTokenEmitter.GetComponent<ParticleSystem>().velocityOverLifetime;
            vel.y = new ParticleSystem.MinMaxCurve()
            {
                constantMax = 2.75f
            };

        }
        
        // maxSlimeTokenDrop caps how many drop particles this foe emits.
        slimeTokenEmitter.GetComponent<ParticleSystem>().maxParticles = maxSlimeTokenDrop;

        // The drops start a third of a unit above the foe's pivot.
        slimeTokenEmitter.transform.position = this.transform.position + Vector3.up / 3f;
        slimeTokenEmitter.SetActive(true);

        yield return new WaitForSeconds(deathTimer);

        /* TIER 2 DELETION - if enemy has a normal ID (from FindObjectsOfType())*/
        if (!emptyID && GameObject.FindGameObjectWithTag("GameDataHandler") != null)
        {
            // The trimmed ID is recorded so this foe is treated as defeated. Nothing is recorded
            // for an empty ID or when there is no GameDataHandler.
            gameData.notSpawnable.Add(myID.uniqueID.Trim());
        }

        // The object is deactivated, not destroyed.
        this.gameObject.SetActive(false);
    }

    private bool ShouldFaceRight(float myPos, float targetPos, bool shouldAttackWhenNear)
    {
        if (targetPos > myPos)
        {
            facingRight = true;
            return true;
        }

        else if (targetPos < myPos)
        {
            facingRight = false;
        }

        return false;
    }

    public void StopMovement()
    {
        // Only horizontal velocity is cleared, so gravity and falls continue.
        rb.velocity = new Vector2(0f, rb.velocity.y);
        anim.Move(0f);

    }

    /**********************************
     * ENEMY JUMP METHOD WITH FORCE
     * ********************************/
    public void Jump(bool shouldJump)
    {
        if (facingRight && shouldJump)
        {
            shouldJump = false;

            // since its jumping to the right, it needs a positive force added to the x, and added to the y
            rb.AddForce(new Vector2(jumpStrength, 2f), ForceMode2D.Impulse);
        }

        else if (shouldJump)
        {
            shouldJump = false;

            // since its jumping to the left, it needs a negative force to be added to the x, and added to the y
            rb.AddForce(new Vector2(-jumpStrength, 2f), ForceMode2D.Impulse);
        }
    }

    /// <summary>
    /// Facing right is shown by a negative x scale, so the sprite art itself faces left. Abs keeps
    /// the size the same while the sign flips.
    /// </summary>
    private void RotateObject()
    {
        if (facingRight)
        {
            transform.localScale = new Vector3(Mathf.Abs(transform.localScale.x) * -1, transform.localScale.y, transform.localScale.z);
        }

        else if (!facingRight)
        {
            transform.localScale = new Vector3(Mathf.Abs(transform.localScale.x), transform.localScale.y, transform.localScale.z);
        }
    }

    
}
