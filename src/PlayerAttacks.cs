/*
 * Runs the player's melee and ranged attacks from one coroutine that repeats every frame while the
 * player has health. OnAttackDown only records a pending press; the coroutine turns it into
 * player.attack. It then plays a combo-counted melee swing through NormalAttack, or fires pooled
 * projectiles through RangeAttack, DeployProjectile, DeployMissile and DeployLaser, depending on
 * attack state and equipped eye. The specialAttack flag and its timers let each attack or skill
 * shot start only once until its timer runs out. The same loop also swaps the player's tag and
 * movement for the porcuspike weapon and lets the melee combo count fall back to 1 after a pause.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerAttacks : MonoBehaviour
{
    private PlayerMovement pMovement;
    private AnimationClass animClass;
    private Player player;
    private PlayerCombos combo;
    private GulgorChange changer;
    private WarningAudio wAudio;

    public GameObject bulletChooser;
    /// <summary>
    /// Filled in Awake from bulletChooser's children. Its index pairs with bulletLoader's: 0 is the
    /// plain shot, 1 the wave, 2 the scatter missiles and 3 the laser.
    /// </summary>
    public ClonePooler[] clonePooler;
    /// <summary>
    /// Spawn points whose position and rotation are copied onto each clone at launch, indexed like
    /// clonePooler.
    /// </summary>
    public Transform[] bulletLoader;
    public GameObject hitBoxHolder;
    /// <summary>
    /// Filled in Awake from hitBoxHolder's children and indexed with Player.WeaponEye cast to int,
    /// so the child order must match that enum's values; the porcuspike box is also addressed
    /// directly as index 3.
    /// </summary>
    public HitBox[] hitBox;
    /// <summary>
    /// Horizontal projectile speed. DeployProjectile overwrites it with a signed value on every
    /// shot, which is why the unsigned value is kept in bulletHolder.
    /// </summary>
    public float bulletVelocity;
    private float baseAttackReset;

    /// <summary>
    /// Seconds left before the current melee swing or plain shot may end; counted down in the
    /// coroutine while specialAttack is set.
    /// </summary>
    public float attackTimer;
    private float waitAttackTimer;
    /// <summary>
    /// Next melee animation step, cycling from 1 up to the weapon's attack limit; PlayerCombos
    /// reads it to detect a full chain.
    /// </summary>
    public int attackCount = 1;
    /// <summary>
    /// Seconds since the last swing while shouldReset is set; at 1 second attackCount returns to 1.
    /// </summary>
    public float attackHolder;
    private bool shouldReset;
    public bool hasAttack;
    /// <summary>
    /// Unsigned copy of bulletVelocity, taken in Start.
    /// </summary>
    private float bulletHolder;
    /// <summary>
    /// Facing taken from PlayerMovement each frame. The deploy methods treat zero or more as facing
    /// right.
    /// </summary>
    private float lastPos;
    /// <summary>
    /// Cooldown between accepted melee presses, counted down while canPress is false and refilled
    /// to 0.5 when it runs out.
    /// </summary>
    private float keypressThresholdTimer = 0.5f;
    private bool dialogOn;
    /// <summary>
    /// Set by OnAttackDown and consumed on the first frame the coroutine's guard allows an attack
    /// to start.
    /// </summary>
    private bool buttonPressed;
    /// <summary>
    /// Becomes true once the primed skill shot has fired, so the countdown's zero branch launches
    /// it only once.
    /// </summary>
    private bool notRangeAttack;
    private int attackLimit;
    /// <summary>
    /// False during the melee press cooldown. A melee press consumed in that window is dropped, not
    /// queued.
    /// </summary>
    public bool canPress;
    /// <summary>
    /// Busy flag shared by the attack section and the skill section: set when either starts
    /// something, it blocks new starts from both until the attack timer block clears it.
    /// </summary>
    public bool specialAttack;

    /// <summary>
    /// Tags swapped onto the player object: the first while porcuspike is equipped, the second when
    /// the player leaves it.
    /// </summary>
    private string invulnerable = "Untagged";
    private string vulnerable = "Player";

    //For Combo Skill
    private int totalBlobs;
    public GameObject laserChargeHitBox;
    public GameObject flyingPlatformForAerialEnergyAttacks;
    /// <summary>
    /// Which skill shot fires when waitAttackTimer runs out: 1 wave, 2 scatter, 3 laser. The same
    /// number is used as the pooler and loader index.
    /// </summary>
    private int chooseSpecialRange;

    /// <summary>
    /// Caches sibling components and the child hit boxes and poolers, so they are ready before
    /// Start assigns damage and starts the loop.
    /// </summary>
    private void Awake()
    {
        player = GetComponent<Player>();
        pMovement = GetComponent<PlayerMovement>();
        animClass = GetComponent<AnimationClass>();
        hitBox = hitBoxHolder.GetComponentsInChildren<HitBox>();
        combo = GetComponent<PlayerCombos>();

        clonePooler = bulletChooser.GetComponentsInChildren<ClonePooler>();
        changer = GetComponent<GulgorChange>();
        wAudio = GetComponentInChildren<WarningAudio>();
    }

    // Use this for initialization
    void Start()
    {
        baseAttackReset = 0.5f;

        // Every hit box starts inactive; OnAttack switches one on for a swing.
        for (int a = 0; a < hitBox.Length; a++)
        {
            hitBox[a].gameObject.SetActive(false);
        }

        // The attack loop runs as this coroutine rather than in Update.
        StartCoroutine(UpdatePlayerAttack());

        bulletHolder = bulletVelocity;

        attackCount = 1;

        // Each delegate reads the unlock flag at the moment it is called, so a skill completed
        // later raises damage without reassigning the delegate. For example, with the unlock, a
        // normal spike hit deals MeleeNormalDamage + 8.
        hitBox[(int)Player.WeaponEye.NORMAL].damage = () => player.MeleeNormalDamage + ((UnlockableSkill.allUnlockableSkills["spikeAttackPlusDamage"].IsComplete) ? 8 : 0);
        // PlayerCombos reassigns the axe delegate every frame while the axe is equipped, so this
        // one stays in force only until then.
        hitBox[(int)Player.WeaponEye.AXE].damage = () => player.MeleeAxeDamage + ((UnlockableSkill.allUnlockableSkills["axePlusDamage"].IsComplete) ? 15 : 0);
        hitBox[(int)Player.WeaponEye.HAMMER].damage = () => player.MeleeHammerDamage + ((UnlockableSkill.allUnlockableSkills["hammerPlusDamage"].IsComplete) ? 20 : 0);
        hitBox[(int)Player.WeaponEye.PORCUSPIKE].damage = () => player.MeleePorcuDamage + ((UnlockableSkill.allUnlockableSkills["spikeAttackPlusDamage"].IsComplete) ? 25 : 0);

        // Lets the first melee press through.
        canPress = true;
    }




    //IEnumerator for all player attack control
    public IEnumerator UpdatePlayerAttack()
    {
        // Repeats once per frame. When Health drops to zero or below, the loop exits and the
        // coroutine ends.
        while (player.Health > 0)
        {
            // Everything inside the dialog check pauses while a dialog is open; the porcuspike and
            // combo-timeout sections further down still run.
            dialogOn = player.dialogAreOn;
            lastPos = pMovement.lastHorizontalPos;
            //check if dialogue is on or off
            if (!dialogOn)
            {
                //prevent attack from going to infinity when changes occurs from mousebuttondow to mousebutton
                #region -- Pressing The CTRL Or Mouse Button fo attack
                if (buttonPressed && player.pstate != Player.PlayerStates.DUCKING && !player.attack && player.pstate != Player.PlayerStates.TRANSITIONING)
                {
                    // Reached only when the player is not ducking, transitioning or already
                    // attacking; otherwise the press stays pending for a later frame. Clearing it
                    // first means it is used at most once, even if no attack starts.
                    buttonPressed = false;

                    // A ranged press starts an attack only with the normal energy eye. The LASER,
                    // SCATTER and WAVE eyes are handled by the skill section below.
                    if (player.attackstate == Player.PlayerAttackState.RANGE)
                    {
                        if (player.energyEye == Player.EnergyEye.NORMAL)
                        {
                            player.attack = true;
                        }
                        else
                        {
                            player.attack = false;
                        }
                    }
                    else if (player.attackstate == Player.PlayerAttackState.MELEE && canPress)
                    {
                        player.attack = true;
                        // Starts the press cooldown counted down just below.
                        canPress = false;
                    }
                }
                #endregion
                #region -- Can press is for resetting every key press to know if the key has been pressed for at least once
                // Example: a melee press at time 0 sets canPress false. Once about half a second
                // of frame time has passed, the timer is refilled to 0.5 and the next press is
                // accepted.
                if (!canPress)
                {
                    if(keypressThresholdTimer > 0)
                    {
                        keypressThresholdTimer -= Time.deltaTime;
                    }
                    else
                    {
                        keypressThresholdTimer = 0.5f;
                        canPress = true;
                    }
                }
                #endregion

                //main attack huehuehue
                #region -- main attack w/ weapon and normal  attack
                //check melee or range attack
                if (player.attack)
                {
                    // Each melee weapon starts one swing per attack: specialAttack blocks re-entry
                    // until attackTimer, set from that weapon's timer, runs out.
                    if (player.attackstate == Player.PlayerAttackState.MELEE)
                    {
                        switch (player.weaponEye)
                        {
                            case Player.WeaponEye.NORMAL: //normal spike
                                if (!specialAttack)
                                {
                                    specialAttack = true;
                                    // Passes the weapon's own combo length and swing time, and
                                    // raises skillActivate, which the skill section reads.
                                    NormalAttack(attackCount, player.normal_attackLimit, player.normal_attackTimer);
                                    changer.skillActivate = true; //for skill activation
                                }
                                break;
                            case Player.WeaponEye.AXE:
                                if (!specialAttack)
                                {
                                    specialAttack = true;
                                    NormalAttack(attackCount, player.axe_attackLimit, player.axe_attackTimer);
                                    changer.skillActivate = true; //for skill activation
                                }
                                break;
                            case Player.WeaponEye.HAMMER:
                                if (!specialAttack)
                                {
                                    specialAttack = true;
                                    NormalAttack(attackCount, player.hammer_attackLimit,player.hammer_attackTimer);
                                    changer.skillActivate = true; //for skill activation
                                }
                                break;
                            case Player.WeaponEye.PORCUSPIKE:
                                // Porcuspike starts no swing here: the attack flag drops at once
                                // and only skillActivate is raised.
                                player.attack = false;
                                changer.skillActivate = true; //for skill activation
                                break;
                        }
                    }
                    else if (player.attackstate == Player.PlayerAttackState.RANGE && player.Energy > 0)
                    {
                        switch (player.energyEye)
                        {
                            case Player.EnergyEye.NORMAL:
                                if (!specialAttack)
                                {
                                    // Energy is paid once per shot, when the shot starts, using
                                    // the normal eye's configured consumption.
                                    player.Energy -= changer.energyEyeDurations[Player.EnergyEye.NORMAL].energyConsumption;
                                    specialAttack = true;
                                    // The plain shot may be fired in the air and uses projectile
                                    // index 0.
                                    RangeAttack(player.rangeNormalTimer, true, 0);
                                }
                                break;
                        }
                    }
                    else
                    {
                        // Only reports no energy, and not for a shot whose timer still runs; a
                        // MELEE state never reaches this branch because MELEE is caught above.
                        if(player.Energy <= 0 && !specialAttack)
                        {
                            player.attack = false;
                            wAudio.InsufficientEnergy();
                        }
                    }
                    
                    // Ending block for both swings and shots; it runs only while player.attack is
                    // set. Once attackTimer reaches zero, both flags clear and the next press or
                    // skill shot may start.
                    if (specialAttack)
                    {
                        if (attackTimer > 0)
                        {
                            attackTimer -= Time.deltaTime;
                        }
                        else
                        {
                            attackTimer = 0;
                            specialAttack = false;
                            player.attack = false;
                        }
                    }
                }
                #endregion
                #region -- while skill is activated, player will be able to perform combo attack with speacial laser and mini volley skills
                //Skill Activation
                if (changer.skillActivate && !pMovement.isGrounded)
                {
                    //Gulgor will create a flying platform to leave for the player to land on if the player performs aerial attack
                    if ((UnlockableSkill.allUnlockableSkills["slimeBeamAerialLaser"].IsComplete && player.attackstate == Player.PlayerAttackState.RANGE) ||
                        (UnlockableSkill.allUnlockableSkills["axeAerialMeleePod"].IsComplete && player.attackstate == Player.PlayerAttackState.MELEE))
                    {
                        flyingPlatformForAerialEnergyAttacks.SetActive(true);
                    }
                }
                // Skill shots fire only on the ground. Each eye primes a delay and a shot number
                // once, guarded by specialAttack, and the countdown below fires the shot when the
                // delay ends.
                if(changer.skillActivate && pMovement.isGrounded)
                {
                    //aerial energy attacks will not work if player is grounded
                    switch (player.energyEye)
                    {
                        case Player.EnergyEye.LASER:
                            if (!specialAttack)
                            {
                                chooseSpecialRange = 3;
                                specialAttack = true;
                                notRangeAttack = false;
                                // The rapid fire unlock shortens the delay: a rangeLaserTimer of 1
                                // second becomes 0.4 seconds.
                                waitAttackTimer = player.rangeLaserTimer / ((UnlockableSkill.allUnlockableSkills["slimeBeamRapidFire"].IsComplete) ? 2.5f : 1);
                            }
                            break;
                        case Player.EnergyEye.SCATTER:
                            if (!specialAttack)
                            {
                                chooseSpecialRange = 2;
                                // The missile count is captured when the shot is primed, not when
                                // it fires.
                                totalBlobs = player.numberOfMissiles;
                                specialAttack = true;
                                notRangeAttack = false;
                                waitAttackTimer = player.rangeScatterTimer;
                            }
                            break;
                        case Player.EnergyEye.WAVE:
                            if (!specialAttack)
                            {
                                chooseSpecialRange = 1;
                                specialAttack = true;
                                notRangeAttack = false;
                                waitAttackTimer = player.rangeWaveTimer;
                            }
                            break;
                    }

                    // Runs only while skillActivate is set and the player is grounded, so leaving
                    // the ground pauses the countdown.
                    if (specialAttack)
                    {
                        if (waitAttackTimer > 0)
                        {
                            waitAttackTimer -= Time.deltaTime;
                        }
                        else if (waitAttackTimer <= 0)
                        {
                            waitAttackTimer = 0;

                            // The shot fires once here. specialAttack stays set afterwards and is
                            // cleared only by the attack timer block above.
                            if (!notRangeAttack)
                            {
                                notRangeAttack = true;
                                SpecialRangeAttack(chooseSpecialRange);
                            }
                        }
                    }
                }
                #endregion
            }
            #region -- check if weaponeye is equipped to porcuspike
            // Runs even during a dialog. While porcuspike is equipped, the Player tag is removed
            // and movement stays locked.
            if (player.weaponEye == Player.WeaponEye.PORCUSPIKE)
            {
                gameObject.tag = invulnerable;
                pMovement.canMove = false;
            }
            else
            {
                // Undoes the porcuspike state on the first frame another weapon is equipped,
                // unless the player is resurrecting, in which case it waits for a later frame.
                // Updating previousWeaponEye stops this from repeating.
                if (player.previousWeaponEye == Player.WeaponEye.PORCUSPIKE)
                {
                    if (!player.resurrecting)
                    {
                        player.previousWeaponEye = player.weaponEye;
                        pMovement.canMove = true;
                        gameObject.tag = vulnerable;
                        // The porcuspike box is shut here because TurnOffAllAttack and OffAttack
                        // only cover boxes 0 to 2.
                        hitBox[3].initiateAttack = false;
                        hitBox[3].gameObject.SetActive(false);
                    }
                }
            }
            #endregion
            #region -- for animation purposes
            // Combo timeout: after a swing, one idle second returns attackCount to 1. Each new
            // swing zeroes attackHolder, so swings at 0 and 0.6 seconds keep the chain, while no
            // swing until 1.6 seconds resets it. In the SPECIALCOMBO state the reset is immediate.
            if (shouldReset)
            {
                
                if (player.pstate != Player.PlayerStates.SPECIALCOMBO)
                {
                    if (attackHolder < 1 )
                    {
                        attackHolder += Time.deltaTime;
                    }
                    else if (attackHolder >= 1 )
                    {
                        attackHolder = 0;
                        attackCount = 1;
                        shouldReset = false;
                    }
                }
                else
                {
                    attackHolder = 0;
                    attackCount = 1;
                    shouldReset = false;
                }
                
            }
            #endregion
            yield return null;
        }
        if (player.Health >= 0)//player dead
        {
            StopCoroutine(UpdatePlayerAttack());
        }
    }

    //Rangle attack deployment and prediction
    void RangeAttack(float attackTimer, bool airAttacks, int number)
    {
        // Fires first, then stores the parameter in the field of the same name, hence this.
        AttackRange(airAttacks, number);
        this.attackTimer = attackTimer;
    }
    //For skill activation with speacial attacks
    void SpecialRangeAttack(int number)
    {
        // The number selects both the skill and the pooler index: 1 is the wave (ground only), 2
        // the scatter missiles, 3 the laser. Any other value does nothing.
        if (number.Equals(1))
        {
            AttackRange(false, number);
        }
        else if (number.Equals(2))
        {
            DeployMissile(2, totalBlobs);
        }
        else if (number.Equals(3))
        {
            DeployLaser(3);
        }
        
    }

    //Normal attack deployment and prediction
    void NormalAttack(int count, int attackLimit, float attackTimer)
    {
        // The animation plays with the count before AttackReset advances it, so a limit of 3 gives
        // steps 1, 2, 3 and then 1 again.
        animClass.MeleeAttack1(count);
        AttackReset(attackLimit);
        this.attackTimer = attackTimer;
    }

    /// <summary>
    /// On the ground a projectile always launches, and the grounded fire animation is skipped while
    /// skillActivate is set. In the air it launches only when canAttackOnAir is true; otherwise
    /// nothing happens.
    /// </summary>
    void AttackRange(bool canAttackOnAir, int projectileNumber)
    {
        if (pMovement.isGrounded)
        {
            if (!changer.skillActivate)
            {
                animClass.FireGrounded();
            }

            DeployProjectile(projectileNumber);
        }
        else if (!pMovement.isGrounded && canAttackOnAir)
        {
            animClass.FireNotGrounded();
            DeployProjectile(projectileNumber);
        }

    }
    //For scatter skill
    void DeployMissile(int num, int missileNumber)
    {
        // The first defaultMissileNumber clones are pushed right and the rest are pushed left.
        bool isEven;
        int defaultMissileNumber;

        if(missileNumber % 2 == 0)
        {
            isEven = true;
            // For even n, n - n/2 equals n/2, so 6 missiles give 3 right and 3 left.
            defaultMissileNumber = missileNumber - (missileNumber / 2);
        }
        else
        {
            // For odd n the integer half sends the middle missile left: 13 missiles push indices 0
            // to 5 right and 6 to 12 left.
            isEven = false;
            //#13 missiles /2 = 6
            //deploymissile( 0 1 2 3 4 5 (6) 7 8 9 10 11 12 ) 6 - 6 to the left and 6 back to the right
            defaultMissileNumber = (missileNumber / 2);
        }

        // A count of zero spawns nothing. Each clone is a reused pool object, so its damage and
        // stop flags are set again before launch.
        for (int i = 0; i < missileNumber; i ++)
        {
            GameObject clone = clonePooler[num].AquireFromPool();
            
            clone.transform.position = bulletLoader[num].position;
            clone.transform.rotation = bulletLoader[num].rotation;
            clone.GetComponent<MissileBehavior>().canDamage = true;
            clone.GetComponent<MissileBehavior>().shouldStop = false;

            if (isEven)
            {
                if (i < defaultMissileNumber)
                {
                    // Random impulse of 2 to 5 on each axis, up and to the right; the other group
                    // mirrors x.
                    clone.GetComponent<Rigidbody2D>().AddForce(new Vector2(Random.Range(2f, 5f), Random.Range(2f, 5f)), ForceMode2D.Impulse);
                }
                else if (i >= defaultMissileNumber)
                {
                    clone.GetComponent<Rigidbody2D>().AddForce(new Vector2(-1 * Random.Range(2f, 5f), Random.Range(2f, 5f)), ForceMode2D.Impulse);
                }
            }
            else
            {
                if (i < defaultMissileNumber)
                {
                    clone.GetComponent<Rigidbody2D>().AddForce(new Vector2(Random.Range(2f, 5f), Random.Range(2f, 5f)), ForceMode2D.Impulse);
                }
                else if (i >= defaultMissileNumber)
                {
                    clone.GetComponent<Rigidbody2D>().AddForce(new Vector2(-1 * Random.Range(2f, 5f), Random.Range(2f, 5f)), ForceMode2D.Impulse);
                }
            }
            
            clone.GetComponent<AnimationClass>().Scatter();
        }
    }

    //For Laser skill
    void DeployLaser(int num)
    {
        // Reuses a pooled laser and resets its scale and end points on every reuse instead of
        // keeping the pooled state.
        GameObject clone = clonePooler[num].AquireFromPool();

        clone.transform.position = bulletLoader[num].position;
        clone.transform.localRotation = bulletLoader[num].localRotation;
        clone.transform.localScale = new Vector3(1, 1, 1);

        LaserBehavior laserB = clone.GetComponent<LaserBehavior>();

        laserB.originPos = Vector3.zero;
        laserB.endPos = Vector3.zero;

        // A lastPos of exactly 0 takes the right branch.
        if (lastPos >= 0)
        {
            laserB.directionRight = true;
            laserB.start = true;
        }
        else if (lastPos <= 0)
        {
            laserB.directionRight = false;
            laserB.start = true;
        }
    }

    //for wave attack, bullet is distributed
    void DeployProjectile(int num)
    {

        // With the defaults, one full-size projectile is fired; this is the plain shot at index 0.
        int numberOfBullets = 1;
        float projectileScaleX = 1f;
        float projectileScaleY = 1f;

        //3 payload for wave attack when unlocked
        if(num == 1)
        {
            // Wave count from unlocks: 1, plus 1 for the second wave, plus 1 each for the third
            // and fourth, so from 1 to 4.
            numberOfBullets =  (UnlockableSkill.allUnlockableSkills["slimeWaveFourthWave"].IsComplete ? 1 : 0) 
                + (UnlockableSkill.allUnlockableSkills["slimeWaveThirdWave"].IsComplete ? 1 : 0) 
                + (UnlockableSkill.allUnlockableSkills["slimeWaveSecondWave"].IsComplete ? 2 : 1);
            // Total size grows with the count. Height is 1.5 per wave with the plus-height unlock,
            // otherwise 0.5.
            projectileScaleX = numberOfBullets * 0.5f;
            projectileScaleY = numberOfBullets * (UnlockableSkill.allUnlockableSkills["slimeWavePlusHeight"].IsComplete ? 1.5f : 0.5f);
        }

        for(int i = 0; i < numberOfBullets; i++)
        {

            // Each later wave is smaller: with 3 waves and no height unlock, i = 0, 1, 2 give
            // scale and height of 1.5, 1.0 and 0.5.
            float scale = (projectileScaleX / numberOfBullets) * (numberOfBullets - i);
            float height = (projectileScaleY /  numberOfBullets) * (numberOfBullets - i);
            GameObject clone = clonePooler[num].AquireFromPool();
            clone.GetComponent<BulletBehavior>().origin = gameObject;
            // Each later wave starts 1.5 units further behind the facing direction and one unit
            // further along Vector3.back, so it trails the first.
            clone.transform.position = bulletLoader[num].position + ((lastPos >= 0 ? Vector3.right : Vector3.left) * i) * -1.5f + (Vector3.back * i);
            clone.transform.localRotation = bulletLoader[num].localRotation;

            // Facing sets both the sign of the speed and a flipped x scale for left-facing shots.
            if (lastPos >= 0)
            {
                bulletVelocity = bulletHolder;
                clone.transform.localScale = new Vector3(scale, height, 1);
            }
            else if (lastPos <= 0)
            {
                bulletVelocity = -bulletHolder;
                clone.transform.localScale = new Vector3(-1 * scale, height, 1);
            }

            // Velocity is horizontal only; vertical velocity starts at zero.
            clone.GetComponent<Rigidbody2D>().velocity = new Vector2(bulletVelocity, 0);
        }
    }


    //key handlers
    public void OnAttackDown()
    {
        // Only records the press. The coroutine checks it again, adding the transitioning check,
        // before starting an attack.
        if (player.pstate != Player.PlayerStates.DUCKING && !player.attack)
        {
            buttonPressed = true;
        }
    }
    //For melee attack hit box
    public void OnAttack()
    {
        // Activates the current weapon's hit box and marks it as attacking, using the enum value
        // as the array index.
        switch (player.weaponEye)
        {
            case Player.WeaponEye.NORMAL:
                hitBox[(int)Player.WeaponEye.NORMAL].initiateAttack = true;
                hitBox[(int)Player.WeaponEye.NORMAL].gameObject.SetActive(true);
                break;
            case Player.WeaponEye.AXE:
                hitBox[(int)Player.WeaponEye.AXE].initiateAttack = true;
                hitBox[(int)Player.WeaponEye.AXE].gameObject.SetActive(true);
                break;
            case Player.WeaponEye.HAMMER:
                hitBox[(int)Player.WeaponEye.HAMMER].initiateAttack = true;
                hitBox[(int)Player.WeaponEye.HAMMER].gameObject.SetActive(true);
                break;
            case Player.WeaponEye.PORCUSPIKE:
                hitBox[(int)Player.WeaponEye.PORCUSPIKE].initiateAttack = true;
                hitBox[(int)Player.WeaponEye.PORCUSPIKE].gameObject.SetActive(true);
                break;
        }
    }
    public void TurnOffAllAttack()
    {
        // Turns off boxes 0 to 2 without clearing initiateAttack; the porcuspike box at 3 is left
        // as it is.
        hitBox[0].gameObject.SetActive(false);
        hitBox[1].gameObject.SetActive(false);
        hitBox[2].gameObject.SetActive(false);
    }
    public void OffAttack()
    {
        // Same effect as TurnOffAllAttack.
        hitBox[0].gameObject.SetActive(false);
        hitBox[1].gameObject.SetActive(false);
        hitBox[2].gameObject.SetActive(false);
    }

    //melee attack count. Resetting melee attack for animation purposes so it would not continue to apply the next animation count
    void AttackReset(int attackLimit)
    {
        // Cycles attackCount from 1 up to attackLimit and back to 1, then restarts the idle
        // timeout. A limit of 1 or less keeps the count at 1.
        if (attackCount < attackLimit)
        {
            attackCount++;
        }
        else if (attackCount >= attackLimit)
        {
            attackCount = 1;
        }

        shouldReset = true;
        attackHolder = 0;
    }
}
