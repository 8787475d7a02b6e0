/*
 * Handles one pooled slime token; its sprite, PooledClone and Rigidbody2D come from the parent
 * side. An untouched token returns to the pool after aliveTimer seconds. Touching the player adds
 * pickupSize to both static point totals, hides the token and sets isPicked for SlimeTokenAudio;
 * after deactivationTimer the token restores its state, deactivates its parent and returns to the
 * pool. Touching Water returns it at once.
 */
using UnityEngine;

public class SlimeTokenPickupBehavior : MonoBehaviour
{    
    private PooledClone pooledCloneBehavior;
    #region slimeSize
    public int pickupSize = 1;
    #endregion

    #region timer
    private Collider2D owncol;
    public bool deactivate;
    #endregion
    #region aliveTimer
    public float aliveTimer = 5f;
    #endregion

    # region deactivationTimer
    float deactivationTimer = .7f, deactivationTimerHolder;
    #endregion

    SpriteRenderer spriteRender;
    Rigidbody2D rb;

    public bool isPicked;


    private void Awake()
    { 
        spriteRender = GetComponentInParent<SpriteRenderer>();
        pooledCloneBehavior = GetComponentInParent<PooledClone>();
        rb = GetComponentInParent<Rigidbody2D>();
        owncol = GetComponent<Collider2D>();
    }
    // Use this for initialization
    void Start()
    {
        #region Initialization
        // Start sets 0.8, replacing the 0.7 initializer, and the holder keeps it for every reuse
        // because Start runs once per component.
        deactivationTimer = .8f;
        deactivationTimerHolder = deactivationTimer;
        #endregion
    }

    // Update is called once per frame
    void Update()
    {
        // The lifetime counts down only while not picked up, so a collected token waits for the
        // deactivation timer instead.
        if (deactivate == false)
        {
            #region AliveTimer
            if (aliveTimer > 0)
            {
                aliveTimer -= Time.deltaTime;
            }
            else
            {
                aliveTimer = 5; // need a reset cause its a pooled object
                transform.parent.gameObject.SetActive(false);
                pooledCloneBehavior.ReturnToPool();
                
            }
            #endregion
        }

        #region Timer
        if (deactivate == true)
        {
             if (deactivationTimer > 0)
            {
                deactivationTimer -= Time.deltaTime;
            }
            else
            {
                // Undoes every change made on pickup so the clone is ready for its next use.
                aliveTimer = 5;
                deactivate = false;
                owncol.enabled = true;
                rb.isKinematic = false;
                deactivationTimer = deactivationTimerHolder;
                spriteRender.color = new Color(1, 1, 1, 1);
                transform.parent.gameObject.SetActive(false);

                if (isPicked == true)
                {
                    isPicked = false;
                }

                if (pooledCloneBehavior != null)
                {
                    pooledCloneBehavior.ReturnToPool();
                }
            }
        }
        #endregion
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.name.Equals("Player_Gulgor"))
        {
            if (deactivate == false)
            {
                UnlockableSkill.totalAquiredPoints += pickupSize;
                UnlockableSkill.RemainingAquiredPoints += pickupSize;
                // Alpha 0 hides the token, kinematic stops its physics, and the disabled collider
                // blocks a second pickup during the delay.
                spriteRender.color = new Color(1, 1, 1, 0);
                rb.isKinematic = true;
                owncol.enabled = false;

                isPicked = true;

                deactivate = true;
            }
        }
        if (col.tag.Equals("Water"))
        {
            // A picked-up token is not returned here, since its deactivation timer returns it.
            if (deactivate == false)
            {
                aliveTimer = 5;
                transform.parent.gameObject.SetActive(false);
                pooledCloneBehavior.ReturnToPool();
            }
        }
    }

}
