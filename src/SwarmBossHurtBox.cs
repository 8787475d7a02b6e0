/*
 * Health core of the swarm boss. It exposes health through IHealth and copies it into GameData
 * every frame, and Start disables the boss handler when the saved health is already 0 or less.
 * Player hit boxes deal damage on collision, but writes to CurrentHealth take effect only after
 * SetCanBeDamagedToTrue has been called. While health is at or below zero, Update runs the death
 * sequence every frame: a one-time setup of the slime emitter and camera handoff, then hiding the
 * swarms, stopping the triad, growing the white image and sinking the core. The sequence ends by
 * switching off the whole boss.
 */
using UnityEngine;

public class SwarmBossHurtBox : MonoBehaviour, IHealth {
    [Header("Internal")]
    public float health = 200;
    GameObject swarmBoss;
    SwarmTriadBehavior triangle;
    Animator triangleAnimator;
    RatKingEncounterCutsceneScripts cutsceneController;
    SpriteRenderer spriteRender;
    StoryItem storyItem;
    GameData gameData;

    [Header("Objects")]
    public SpriteRenderer cImage;
    public GameObject rSwarm;
    public GameObject gSwarm;
    public GameObject bSwarm;
    public GameObject storyItemToDrop;
    public GameObject slimeEmitter;
    public GameObject bossHandler;
    public GameObject emitterPos;

    [Header("Properties")]
    public int maxSlimeTokenDrop;

    private float storyItemLastYposition;

    private bool isNowPanningBackToPlayerAfterDeath;
    private bool canBeDamaged;

    public void SetCanBeDamagedToTrue()
    {
        canBeDamaged = true;
    }

    public float CurrentHealth
    {
        get
        {
            return health;
        }
        set
        {
            if(canBeDamaged)
                health = value;
        }
    }
    public float MaxHealth{
        get{
            return maxHealth;
        }
    }
    public float maxHealth;
    public bool IsEnergyImmune{
        get{
            return false;
        }
    }

    // Use this for initialization
    void Awake () {
        gameData = GameObject.FindGameObjectWithTag("GameDataHandler").GetComponent<GameData>();
        cutsceneController = GameObject.Find("swarmBossEncounterHandler").GetComponent<RatKingEncounterCutsceneScripts>();
        // The grandparent is the boss root that the death sequence deactivates at the end.
        swarmBoss = transform.parent.transform.parent.gameObject;
        spriteRender = GetComponent<SpriteRenderer>();
        triangle = GetComponentInParent<SwarmTriadBehavior>();
        triangleAnimator = triangle.GetComponent<Animator>();
        if(storyItemToDrop != null)
            storyItem = storyItemToDrop.GetComponent<StoryItem>();
    }

    void Start () {
        if (gameData.data.boss_swarm_health <= 0) {
            CurrentHealth = 0;
            bossHandler.SetActive(false);
        }

    }

    // Update is called once per frame
    void Update () {

        // Copied every frame, so the saved value always follows the live health.
        gameData.data.boss_swarm_health = CurrentHealth;

        if (CurrentHealth <= 0) {
            // While the local user is signed in, this report repeats on every frame of the death
            // sequence.
            if (Social.localUser.authenticated)
                Social.ReportProgress("ACHIEVEMENT_ID_PLACEHOLDER", 100.0, (bool success) => { });

            // prevent panning from retriggering
            if (!isNowPanningBackToPlayerAfterDeath)
            {
                // Setting the flag first limits this block to the first death frame.
                isNowPanningBackToPlayerAfterDeath = true;
                // Records the item's starting height (the core's own without an item). The core
                // sinks to this height below.
                storyItemLastYposition = storyItem != null ? storyItem.gameObject.transform.position.y : transform.position.y;
                
                // how to spawn clones
                GameObject emitter = Instantiate(slimeEmitter);
                emitter.transform.position = emitterPos.transform.position;
                // The emitter's particle cap sets how many slime tokens drop.
                emitter.GetComponent<ParticleSystem>().maxParticles = maxSlimeTokenDrop;
                
                cutsceneController.TransferTargetFromCenteringObjectToPlayer();
            }

            rSwarm.SetActive(false);
            gSwarm.SetActive(false);
            bSwarm.SetActive(false);

            triangle.enabled = false;
            triangleAnimator.enabled = false;

            cImage.color = Color.white;
            // The scale grows 8 per second on x and y. Example: from 1, passing 60 takes about 7.4
            // seconds.
            cImage.transform.localScale = new Vector3(cImage.transform.localScale.x + Time.deltaTime * 8, cImage.transform.localScale.y + Time.deltaTime * 8, 1);

            spriteRender.color = new Color(1, 1, 1, 0);

            if (storyItemToDrop != null)
            {
                storyItemToDrop.transform.position = new Vector3(gameObject.transform.position.x, transform.position.y, transform.position.z);
                storyItemToDrop.SetActive(true);
            }

            // The core sinks 1 unit per second to the recorded height, carrying the item with it.
            // Without an item, the recorded height is the core's own, so nothing sinks.
            if (gameObject.transform.position.y > storyItemLastYposition)
            {
                gameObject.transform.Translate(Vector3.down * Time.deltaTime);
                storyItemToDrop.transform.position = gameObject.transform.position;
            }            

            // The sequence ends when the image passes 60 wide or the item has been picked up. An
            // item not yet picked up is told to show itself first.
            if (cImage.transform.localScale.x > 60 || (storyItem != null && storyItem.pickedUp))
            {
                if (storyItem != null && !storyItem.pickedUp)
                    storyItem.showItems = true;


                swarmBoss.SetActive(false);
                cutsceneController.SuddenTurnOffDramaticPanning();
            }
        }
    }

    public void OnCollisionEnter2D(Collision2D collision)
    {
        HitBox hitBox = collision.gameObject.GetComponent<HitBox>();
        if (hitBox != null)
        {
            // Only hit boxes of the PLAYER type do damage, by the amount hitBox.damage() returns.
            if (hitBox.hitBoxType == HitBox.HitBoxType.PLAYER)
                CurrentHealth -= hitBox.damage();
        }
    }

}
