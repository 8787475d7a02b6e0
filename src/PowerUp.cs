/*
 * Handles a power-up pickup. When the object named Player_Gulgor touches it, a sound plays and the
 * pickup effects are hidden. If the object is tagged powerup, its id goes to GameData, the
 * player's stock for its type goes up by one and the inventory UI reloads. Update then animates
 * the item into the player. Normal mode snaps it to a point on the player and slides it down to
 * the player's y before dissolving. Ducking mode hides it and dissolves in place. The object
 * deactivates once the Dissolve state has played past its end.
 */
using UnityEngine;
using UnityEngine.UI;

public class PowerUp : MonoBehaviour {

    //*naming the powerups in the powerup scriptble object must match this powerUpType else errors!

    public enum PowerUpType
    {
        bones,
        cigarette,
        clothes,
        condom,
        nappy,
        poo,
        rubbish,
        tampon,
    }
    
    /// <summary>
    /// The default None makes Update do nothing until a pickup chooses a mode.
    /// </summary>
    enum StartUpType {
        None,
        Normal,
        Ducking
    }

    Animator anim;
    Collider2D powerUpcol;

    AudioSource pickUp;

    Player player;
    PlayerMovement movement;
    public AudioClip pickupClip;


    /// <summary>
    /// Both heights are refreshed every frame in the Normal branch. The Ducking branch reuses the
    /// last yPos_stomach it recorded.
    /// </summary>
    float yPos_pickUp;
    float yPos_stomach;

    /// <summary>
    /// ground marks the one-time snap to the pickup point, toStomach the slide down, and
    /// startAnimating the dissolve phase.
    /// </summary>
    bool ground;
    bool toStomach;
    bool startAnimating;

    Transform powerUpPos;

    Vector3 stepTowardsStomach;

    /// <summary>
    /// Set on pickup and cleared on the next Update, once that Update has picked a start-up mode.
    /// </summary>
    public bool isDesolving;
    bool startTransition;
    float threshHoldValue;

    public GameObject inventoryCanvas;
    public ConsumableItemButtonBehavior consumablesItemButtonBehavior;


    public GameObject[] pickUpEffects;
    public PowerUpType powerUpType;

    StartUpType startUpType;

    SpriteRenderer spriteRenderer;
    public bool pickedUp;


    ObjectUniqueID myId;
    public bool emptyID;
    GameData gameData;


    void Awake()
    {
        myId = GetComponent<ObjectUniqueID>();

        //to skip for powerups in trigger one tut scene
        //to protect it from using gameData when tag is diff 
        if(GameObject.FindGameObjectWithTag("GameDataHandler") != null)
        {
            // gameData stays null when no object carries the GameDataHandler tag, so later uses
            // check for that first.
            gameData = GameObject.FindGameObjectWithTag("GameDataHandler").GetComponent<GameData>();
        }
        

        anim = GetComponent<Animator>();
        powerUpcol = GetComponent<Collider2D>();
        pickUp = GetComponent<AudioSource>();


        player = GameObject.Find("Player_Gulgor").GetComponent<Player>();
        movement = player.GetComponent<PlayerMovement>();

        spriteRenderer = GetComponent<SpriteRenderer>();
        consumablesItemButtonBehavior = GameObject.Find("InventoryHandler").GetComponent<ConsumableItemButtonBehavior>();

    }

	void Start () {
        if (GetComponent<AudioSource>() != null)
        {
            pickUp.clip = pickupClip;
            pickUp.loop = false;
            pickUp.playOnAwake = false;
        }
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.name.Equals("Player_Gulgor"))
        {
            pickUp.PlayOneShot(pickupClip);
            pickedUp = true;
            isDesolving = true;
            // Turning the collider off stops a second touch from counting the same item twice.
            powerUpcol.enabled = false;
            foreach(GameObject effect in pickUpEffects)
            {
                if (effect.activeSelf)
                {
                    effect.SetActive(false);
                }
            }
            // Objects with other tags still play the sound and dissolve, but are not recorded or
            // stocked.
            if (gameObject.tag.Equals("powerup"))
            {

                // Objects without an id are logged and are not added to GameData.
                if (myId.uniqueID != string.Empty)
                {
                    if(GameObject.FindGameObjectWithTag("GameDataHandler") != null) {
                        gameData.itemToBeProcessed.Add(myId.uniqueID);
                    }
                }
                else
                {
                    Debug.Log("add an id to this object");
                }

                string word = gameObject.name;

                // The enum name is the dictionary key. For example, PowerUpType.poo adds to
                // stockedPowerUps["poo"].
                player.stockedPowerUps[powerUpType.ToString()].stock += 1;
                consumablesItemButtonBehavior.ReloadPowerUpUI();

            }
        }

    }

    void Update ()
    {
        if (isDesolving)
        {
            // DUCKING or TRANSITIONING selects Ducking, and any other state selects Normal.
            if (player.pstate != Player.PlayerStates.DUCKING && player.pstate != Player.PlayerStates.TRANSITIONING)
            {
                isDesolving = false;
                startUpType = StartUpType.Normal;
            }
            else if (player.pstate == Player.PlayerStates.DUCKING || player.pstate == Player.PlayerStates.TRANSITIONING)
            {
                isDesolving = false;
                startUpType = StartUpType.Ducking;
            }
        }

        switch (startUpType)
        {
            case StartUpType.Normal:
                
                // Child index 7 of the player supplies the height where the item first appears.
                powerUpPos = player.transform.GetChild(7).GetComponent<Transform>();
                yPos_pickUp = powerUpPos.position.y;
                yPos_stomach = player.transform.position.y;

                Vector3 pickUpPosition = new Vector3(player.transform.position.x, yPos_pickUp, transform.position.z);
                Vector3 stomachPosition = new Vector3(player.transform.position.x, yPos_stomach, transform.position.z);

                if (!startAnimating)
                {
                    //transitioning
                    if (movement.isGrounded)
                    {
                        // Runs on the first grounded frame only. It moves the item to the pickup
                        // point at half scale and starts the slide.
                        if (!ground)
                        {
                            transform.position = pickUpPosition;
                            transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
                            ground = true;
                            toStomach = true;
                        }

                        if (toStomach)
                        {
                            // Both heights are rounded to two decimals, so 1.234 counts as 1.23.
                            // The slide stops once the item is within that rounding of the
                            // player's y.
                            float round_curr_posY = Mathf.Round(transform.position.y * 100) / 100;
                            float curr_posY = Mathf.Round(player.transform.position.y * 100) / 100;


                            if (round_curr_posY < curr_posY)
                            {
                                // MoveTowards moves 1 unit per second. An item at y 0.40 takes
                                // about 0.6 seconds to reach a player at y 1.00.
                                stepTowardsStomach = Vector3.MoveTowards(transform.position, stomachPosition, 1 * Time.deltaTime);
                                transform.position = new Vector3(player.transform.position.x, stepTowardsStomach.y, transform.position.z);
                            }

                            if (round_curr_posY >= curr_posY)
                            {
                                toStomach = false;
                                startAnimating = true;

                            }
                        }

                    }

                    else if (!movement.isGrounded)
                    {                 
                        transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
                        startAnimating = true;
                    }
                }
                else if (startAnimating)
                {
                    transform.position = stomachPosition;

                    anim.SetTrigger("Dissolve");
                }
                
                if (anim.GetCurrentAnimatorStateInfo(0).IsName("Dissolve"))
                {
                    // A normalizedTime above 1 means the Dissolve clip has played through once.
                    if (anim.GetCurrentAnimatorStateInfo(0).normalizedTime > 1)
                    {
                        isDesolving = false;
                        gameObject.SetActive(false);
                    }
                }

                // If the player ducks mid-sequence, the item switches to the Ducking branch for
                // the rest of the pickup.
                if (player.pstate == Player.PlayerStates.DUCKING)
                {
                    startUpType = StartUpType.Ducking;
                }
                break;
            case StartUpType.Ducking:
                Vector3 duckingPosition = new Vector3(player.transform.position.x, yPos_stomach, transform.position.z);

                transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
                transform.position = duckingPosition;

                // Setting alpha to 0 makes the ducking dissolve invisible, so the item just
                // disappears.
                spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, 0f);
                anim.SetTrigger("Dissolve");

                if (anim.GetCurrentAnimatorStateInfo(0).IsName("Dissolve"))
                {
                    if (anim.GetCurrentAnimatorStateInfo(0).normalizedTime > 1)
                    {
                        isDesolving = false;
                        gameObject.SetActive(false);
                    }
                }
                break;
        }  

    }

}
