using UnityEngine;

/// <summary>
/// Platform ride: when the player enters, they are parented to this object. After timer seconds the
/// stage animator moves the platform, and the direction alternates on each ride.
/// </summary>
public class CockroachTrigger : MonoBehaviour
{
    public float timer;
    public bool triggerIsActive;
    bool shouldGoDown;
    public Animator stageAnimator;
    Animator playerAnimator;

    Player player;

    Collider2D myCol;
    private float timerHolder;
    public string animName;

    bool hasEntered;
    bool playNow;
    bool playStageAnimator;

    bool parentGulgorToObject;

    public GameObject wallForDown, wallForUp;

    int count;  

    string[] givenAnimationName;

    private void Awake()
    {
        player = GameObject.Find("Player_Gulgor").GetComponent<Player>();
        playerAnimator = player.GetComponent<Animator>();

        myCol = GetComponent<Collider2D>();
    }

    // Start is called before the first frame update
    void Start()
    {
        shouldGoDown = true;
        timerHolder = timer;

        givenAnimationName = new string[2];
        givenAnimationName[0] = "anim_platformForFightEnabled";
        givenAnimationName[1] = "anim_platformForFightDisabled";
    }

    // Update is called once per frame
    void Update()
    {
        //if player stands at the door
        if (hasEntered && !playStageAnimator)
        {
            // The countdown runs only after an entry. It is restored from timerHolder when the
            // ride ends.
            if(timer > 0)
            {
                timer -= Time.deltaTime;
            }
            else
            {
                playStageAnimator = true;
                hasEntered = false;

                //to ensure that player pstate stays on transitioning when moving
                player.pstate = Player.PlayerStates.TRANSITIONING;

                playerAnimator.Play("gulgor_idle_transition");
            }

        }

        if (playStageAnimator)
        {
            // Picks the state to wait for: the enabled animation when going down, the disabled one
            // when going up.
            animName = shouldGoDown ? givenAnimationName[0] : givenAnimationName[1];

            // The animator bool is set once per ride, not every frame.
            if (!playNow)
            {
                playNow = true;
                stageAnimator.SetBool("play", shouldGoDown);
            }

            if (stageAnimator.GetCurrentAnimatorStateInfo(0).IsName(animName))
            {
                // The ride counts as finished at 90% of the state's normalized time, not at its
                // very end.
                if (stageAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.9f)
                {
                    timer = timerHolder;

                    //to ensure that this player animator is stopped over the place that it is called upon
                    playerAnimator.Play("gulgor_idle_");

                    //to signal that player is done transitioning
                    player.pstate = Player.PlayerStates.DONETRANSITIONING;

                    playNow = false;
                    playStageAnimator = false;
                    parentGulgorToObject = false;

                    // Unparenting stops the player from following the platform after the ride.
                    player.gameObject.transform.parent = null;

                    // Flips the direction for the next ride.
                    shouldGoDown = shouldGoDown.Equals(true) ? shouldGoDown = false : shouldGoDown = true;
                }
            }
        }

        // From the second counted entry on, the walls swap. count only rises while the trigger is
        // active.
        if(count > 1)
        {
            wallForDown.SetActive(false);
            wallForUp.SetActive(true);
        }
    }

    public void OnTriggerEnter2D(Collider2D col)
    {
        if (col.name.Equals("Player_Gulgor") && triggerIsActive)
        {
            count++;
            hasEntered = true;

            //transform the player as child of this object
            if (!parentGulgorToObject)
            {
                // While parented, the player moves with this transform during the ride.
                parentGulgorToObject = true;
                col.gameObject.transform.parent = this.transform;

            }

            //to ensure that its animator is played just once

            triggerIsActive = false;
            // This class never turns the collider or triggerIsActive back on, so each trigger
            // fires once.
            GetComponent<Collider2D>().enabled = false;
        }
    }
}
