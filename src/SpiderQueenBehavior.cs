/*
 * Runs the spider queen boss. On load it either caches the player and the web-wall animators or,
 * if the saved boss health is already zero or less, hides the whole boss room. Each frame Update
 * copies health into the save data. While the queen lives it moves her according to her animator
 * state; once she dies it spawns a slime once and tears the room down through DeactivateObjects.
 * StartFight sets the animator flag that CurrentHealth's setter checks, so damage only lands after
 * it has been called, and ActivateObjects and DeactivateObjects show and then hide
 * itemsToActivateDuringFight around the fight.
 */
using System;
using UnityEngine;

public class SpiderQueenBehavior : MonoBehaviour, IHealth
{
    private Animator animator;

    // IHEALTH START
    public float health;
    /// <summary>
    /// Template that is cloned once on death and placed two units above the queen.
    /// </summary>
    public GameObject slimeEmitter;
    // IHEALTH START

    // giant black spider stats
    public GameObject normalSpider;
    /// <summary>
    /// Each entry needs an Animator, because Start caches one per entry. Entry 0 stands in for all
    /// of them when DeactivateObjects checks progress.
    /// </summary>
    public GameObject[] itemsToActivateDuringFight;
    public GameObject mainObject;
    private GameObject gulgor;
    private Transform gulgorTransform;
    private Animator[] webWallAnimator;
    private GameData gameData;
    /// <summary>
    /// Set after the "done" triggers fire, so they are sent only once.
    /// </summary>
    private bool play;
    /// <summary>
    /// Guards the one-time slime spawn in Update.
    /// </summary>
    private bool dead;
    /// <summary>
    /// Counts every summon over this object's life and is never lowered, so at most eight spiders
    /// are summoned in total.
    /// </summary>
    private int summonedSpiders = 0;
    private int maxSummonedSpiders = 8;

    public float maxHealth;

    /// <summary>
    /// Starts at DateTime.MinValue, so the ten-second gap in SummonSpiders is already met on the
    /// first call.
    /// </summary>
    private DateTime lastSummonTime;

    void Awake()
    {
        gameData = GameObject.FindGameObjectWithTag("GameDataHandler").GetComponent<GameData>();
        animator = GetComponent<Animator>();
    }

    void Start()
    {
        //set nest boss spider IK's active
        switch (gameData.data.boss_spider_health > 0)
        {
            // Boss still alive in the save. The player transform and the web-wall animators are
            // only cached on this branch, so Update and DeactivateObjects depend on it having run.
            case true:

                //cache our gulgor reference and transform
                gulgor = GameObject.Find("Player_Gulgor");
                gulgorTransform = gulgor.transform;
                webWallAnimator = new Animator[itemsToActivateDuringFight.Length];

                //lets cache animators for webWalls to deactive stuff.
                for (int i = 0; i < itemsToActivateDuringFight.Length; i++)
                {
                    webWallAnimator[i] = itemsToActivateDuringFight[i].GetComponent<Animator>();
                }
                break;
            case false:
                // Always true here, since this is the false branch of the same test. A defeated
                // boss hides mainObject, so no fight is set up.
                switch (gameData.data.boss_spider_health <= 0)
                {
                    case true:
                        mainObject.SetActive(false);
                        break;
                }
                break;
        }
    }

    //triggering animation bool value 
    public void StartFight()
    {
        // CurrentHealth's setter ignores writes until this bool is set.
        animator.SetBool("started", true);
    }

    public void ActivateObjects()
    {
        foreach (GameObject item in itemsToActivateDuringFight)
        {
            item.SetActive(true);
        }
    }

    //deactivating all walls when boss is defeated!!! 
    public void DeactivateObjects()
    {
        //trigger walls to go existential 
        if (!play)
        {
            //we are triggering the ani for weird webWall 
            foreach (Animator anim in webWallAnimator)
            {
                anim.SetTrigger("done");
            }
            // Marks the triggers as sent, since DeactivateObjects is called again every frame
            // after death.
            play = true;
        }

        //disabling objects for boss room once fight is completed
        if (webWallAnimator[0].GetCurrentAnimatorStateInfo(0).IsName("anim_webWall"))
        {
            // Only the first wall's progress is checked. Once its anim_webWall clip is past 90%,
            // every item is hidden.
            if (webWallAnimator[0].GetCurrentAnimatorStateInfo(0).normalizedTime > .9f)
            {
                foreach (GameObject item in itemsToActivateDuringFight)
                {
                    item.SetActive(false);
                }
            }
        }

        //disabling entire boss room
        if (itemsToActivateDuringFight[0].activeInHierarchy == false)
        {
            // Once the first item is inactive in the hierarchy, the whole room is switched off.
            mainObject.SetActive(false);
        }
    }

    /// <summary>
    /// Health is written back to the save data every frame before anything else, so the save
    /// follows damage even during the death teardown.
    /// </summary>
    void Update()
    {
        //cache a animator state info. I know not to be lazy!!
        AnimatorStateInfo stateInfo = animator.GetCurrentAnimatorStateInfo(0);

        //assume this is its base const position
        float yConstantPosition = -4.0f;

        //ts sets boss health to the health var
        gameData.data.boss_spider_health = health;

        //dead 
        switch (health > 0)
        {
            case true:
                //handling the movement and triggers for attacking and hting gulgroa
                if (stateInfo.IsName("SpiderQueen_Move"))
                {
                    //closing the distance to gulgor
                    if (Mathf.Abs(gulgorTransform.position.x - transform.position.x) <= 0.25f)
                    {
                        // Movement stops within 0.25 units of the player's x, but Idle only
                        // restarts it beyond 0.5 units. This gap keeps the queen from switching
                        // between the two states on every frame near the player.
                        animator.SetBool("moving", false);
                    }
                    else
                    {
                        // Steps 2 × 1.5 = 3 units per second toward the player's x, e.g. 0.06
                        // units in a 0.02 s frame, with y pinned to the base height.
                        float newX = transform.position.x + ((transform.position.x < gulgorTransform.position.x) ? 2 : -2) * Time.deltaTime * 1.5f;
                        transform.position = new Vector3(newX, yConstantPosition, transform.position.z);
                    }
                }

                /*boss idling*/
                else if (stateInfo.IsName("SpiderQueen_Idle"))
                {
                    // Idle snaps back to the base height and also resets z to 0.
                    transform.position = new Vector3(transform.position.x, yConstantPosition, 0.0f);
                    if (Mathf.Abs(gulgorTransform.position.x - transform.position.x) > 0.5f)
                    {
                        animator.SetBool("moving", true);
                    }
                }
                else if (!stateInfo.IsName("SpiderQueen_Rappel"))
                {
                    // In Rappel the position is left to the animation. The two scripted states
                    // below use the fractional part of normalizedTime, so each loop of the clip
                    // repeats the same path.
                    if (stateInfo.IsName("SpiderQueen_Attack"))
                    {
                        float moveRate = (animator.GetCurrentAnimatorStateInfo(0).normalizedTime) % 1;

                        // Attack phases by clip fraction: the first quarter holds y at -4, the
                        // second drops 3 units per second, the third holds, and the last quarter
                        // rises 3 units per second.
                        if (moveRate < .25f)
                        {
                            transform.position = new Vector3(transform.position.x, -4.0f, transform.position.z);
                        }
                        else if (moveRate < .5f)
                        {
                            transform.position += Vector3.down * 3.0f * Time.deltaTime;
                        }
                        else if (moveRate >= .75)
                        {
                            transform.position += Vector3.up * 3.0f * Time.deltaTime;
                        }
                    }

                    else if (stateInfo.IsName("SpiderQueen_Weave"))
                    {
                        float moveRate = (animator.GetCurrentAnimatorStateInfo(0).normalizedTime) % 1;

                        // Weave phases by clip fraction: hold until 0.5, sink 4/s until 0.6, rise
                        // 16/s until 0.75, sink 8/s until 0.9, then snap back to -4. For a 1 s
                        // clip that is -0.4, +2.4 and -1.2, a net 0.8 up that the final snap
                        // removes.
                        if (moveRate < .5f)
                        {
                        }
                        else if (moveRate < .6f)
                        {
                            transform.position = new Vector3(transform.position.x, transform.position.y + (Time.deltaTime * -4.0f), transform.position.z);
                        }
                        else if (moveRate < .75f)
                        {
                            transform.position = new Vector3(transform.position.x, transform.position.y + (Time.deltaTime * 16.0f), transform.position.z);
                        }
                        else if (moveRate < .9f)
                        {
                            transform.position = new Vector3(transform.position.x, transform.position.y + (Time.deltaTime * -8.0f), transform.position.z);
                        }
                        else
                        {
                            transform.position = new Vector3(transform.position.x, yConstantPosition, transform.position.z);
                        }
                    }

                }

                // The integer Random.Range excludes its upper bound, so this is a 1 in 175 chance
                // per frame. At 60 fps that is about one attack every three seconds, and only from
                // Idle or Move.
                if (UnityEngine.Random.Range(0, 175) == 0)
                {
                    if (stateInfo.IsName("SpiderQueen_Idle") || stateInfo.IsName("SpiderQueen_Move"))
                    {
                        animator.SetTrigger("attacking");
                    }
                }
                break;
            case false:
                // Achievement progress is reported only for a signed-in local user, and the result
                // callback ignores success.
                if(Social.localUser.authenticated)
                {
                    Social.ReportProgress("YOUR_ACHIEVEMENT_ID", 100.0f, success => { } );
                }
                // spawning the slime once on death
                if (!dead)
                {
                    dead = true;
                    var slime = Instantiate(slimeEmitter);
                    slime.transform.position = transform.position + Vector3.up * 2;
                    slime.SetActive(true);
                }

                // Called every frame after death; its own play flag and state checks move the
                // teardown forward.
                DeactivateObjects();
                break;
        }
    }

    //IHEALTH
    public float CurrentHealth
    {
        get
        {
            return health;
        }
        set
        {
            // Writes made before StartFight are dropped, so the queen cannot be hurt before the
            // fight starts. Code that writes the health field directly is not subject to this
            // check.
            if (animator.GetBool("started"))
            {
                health = value;
            }
        }
    }

    public float MaxHealth
    {
        get
        {
            return maxHealth;
        }
    }

    public bool IsEnergyImmune
    {
        get
        {
            return false;
        }
    }

    /*spawning spiders*/
    public void SummonSpiders()
    {
        // Random.Range(1, 3) yields 1 or 2, so only half of the eligible calls summon. The cap of
        // eight and the ten-second gap must also hold, and the new spider is placed on the
        // player's position.
        if (UnityEngine.Random.Range(1, 3) == 1 && summonedSpiders < maxSummonedSpiders && DateTime.Now - lastSummonTime > TimeSpan.FromSeconds(10))
        {
            lastSummonTime = DateTime.Now;

            GameObject Spider = Instantiate(normalSpider);
            Spider.transform.position = gulgorTransform.position;
            Spider.SetActive(true);

            summonedSpiders++;
        }
    }
}
