/*
 * Spawns a pooled splash effect at the water surface when this box enters water, or when the
 * player lands on it while it floats, and carries the player along by parenting them to the box's
 * rigidbody. The trigger callbacks only set flags. Update consumes initializeEffect once: it takes
 * a clone from the sibling ClonePooler, places it at the box's x and the water's splash height,
 * and plays a sound. It then counts effectTimer down and returns the clone. effectTimerHolder
 * keeps the starting value so each countdown restarts from it.
 */
using UnityEngine;
using UnityEngine.Events;

public class BoxController : MonoBehaviour {

    public float effectTimer;
    public bool onWater, playerOnTop;

    public bool initializeEffect;

    bool run = false;

    ClonePooler effectPooler;

    GameObject effectObject;
    PooledClone effectClone;

    SpriteRenderer effectSprite;
    public Transform floaterSplashPos;
    Rigidbody2D parentRb;
    int effectSpriteSortHolder;

    float effectTimerHolder;

    ObjectBoxAudio myAudio;

    // Use this for initialization
    void Awake () {
        // Both lookups go through transform.parent, so this component must sit on a child of the
        // floating object.
        effectPooler = transform.parent.GetComponentInChildren<ClonePooler>();
        parentRb = transform.parent.GetComponent<Rigidbody2D>();
        myAudio = GetComponent<ObjectBoxAudio>();


    }

    void Start() {
        effectTimerHolder = effectTimer;
    }

    void OnTriggerEnter2D (Collider2D col)
    {
        if (col.tag.Equals("Water"))
        {
            onWater = true;
            // The water collider's first child marks the surface height that the splash uses for
            // its y.
            floaterSplashPos = col.transform.GetChild(0).GetComponent<Transform>();

            if (initializeEffect == false)
                initializeEffect = true;

        }

        if(col.name.Equals("Player_Gulgor"))
        {
            playerOnTop = true;

            if (col.gameObject.GetComponent<PlayerMovement>().resizePlayer == false)
                col.gameObject.GetComponent<PlayerMovement>().resizePlayer = true;

            // Parenting to the rigidbody's object makes the player move with the box until exit
            // sets the parent back to null.
            col.transform.parent = parentRb.gameObject.transform;

            // A landing player only queues a splash when the box is already floating.
            if (initializeEffect == false && onWater == true)
                initializeEffect = true;
        }
    }

    void OnTriggerExit2D (Collider2D col)
    {
        if (col.tag.Equals("Water"))
        {
            onWater = false;

            // Clearing the flag drops a splash request that Update has not consumed yet.
            initializeEffect = false;
        }

        if (col.name.Equals("Player_Gulgor"))
        {

            if (col.gameObject.GetComponent<PlayerMovement>().resizePlayer == true)
                col.gameObject.GetComponent<PlayerMovement>().resizePlayer = false;

            col.transform.parent = null;
            playerOnTop = false;
            initializeEffect = false;
        }
    }

    // Update is called once per frame
    void Update() {

        if (initializeEffect)
        {
            // Takes one splash from the pool per trigger and returns it after effectTimer runs
            // out. A splash still running goes back first.
            if (run)
            {
                effectTimer = effectTimerHolder;
                effectClone.ReturnToPool();
                effectClone.gameObject.SetActive(false);
            }
            effectObject = effectPooler.AquireFromPool();
            effectClone = effectObject.GetComponent<PooledClone>();
            effectSprite = effectObject.GetComponent<SpriteRenderer>();
            effectSpriteSortHolder = effectSprite.sortingOrder;

            //place and play splash
            effectObject.transform.position = new Vector3 (transform.position.x, floaterSplashPos.position.y, transform.position.z);

            myAudio.OnWaterSound();

            initializeEffect = false;
            run = true;

        }

        if (run)
        {
            // Example: with effectTimer 0.5 at 60 frames per second, the clone stays out for about
            // 30 frames.
            if (effectTimer > 0)
                effectTimer -= Time.deltaTime;

            else if (effectTimer <= 0)
            {
                effectTimer = effectTimerHolder;
                effectClone.ReturnToPool();
                effectClone.gameObject.SetActive(false);
                // Dropping the references leaves run false and nothing held until the next trigger
                // acquires a new clone.
                effectClone = null;
                effectObject = null;
                run = false;

            }
            
        }

    }
}
