/*
 * Plays an intro walk while the worm's health is above zero. Once the player is grounded and
 * waitTime has run out, the player is set to TRANSITIONING and walked right to targetPos. Arriving
 * ends the walk, and on the next frame startLevel is set, waitTime is refilled, idle plays and the
 * state becomes DONETRANSITIONING. At zero health or less, startLevel is set so the cutscene does
 * not run. OnDisable re-arms the cutscene only if the worm is alive and the walk has finished.
 */
using UnityEngine;

public class SludgeWormIntroCutscene : MonoBehaviour
{
    public SludgeWormBehavior sludgeWorm;
    public Transform targetPos;

    private Player player;
    private PlayerMovement pMovement;
    private Animator playerAnimator;
    private LevelHandler level;
    public bool playCutScene;

    public float waitTime;
    private float waitTimeHolder;

    private bool goToTargetPos;
    private bool startLevel;

    public int cutsceneLevel;

    void Awake()
    {
        player = GameObject.Find("Player_Gulgor").GetComponent<Player>();
        pMovement = player.GetComponent<PlayerMovement>();
        playerAnimator = player.GetComponent<Animator>();
        level = GameObject.FindGameObjectWithTag("levelHandler").GetComponent<LevelHandler>();
    }


    // Use this for initialization
    void Start()
    {
        playCutScene = true;
        waitTimeHolder = waitTime;
    }

    // Update is called once per frame
    void Update()
    {
        // startLevel latches the cutscene off for the rest of this component's life, until
        // OnDisable clears it.
        if (sludgeWorm.health > 0)
        {
            if (playCutScene && !startLevel)
            {
                if (pMovement.isGrounded)
                {
                    if (waitTime > 0)
                    {
                        waitTime -= Time.deltaTime;
                    }
                    else if (waitTime <= 0)
                    {
                        player.pstate = Player.PlayerStates.TRANSITIONING;
                        goToTargetPos = true;
                    }

                    if (goToTargetPos)
                    {
                        // Walks only toward +x. Because the end test is >=, a player who starts at
                        // or past targetPos finishes at once.
                        if (player.transform.position.x < targetPos.position.x)
                        {
                            playerAnimator.Play("gulgor_walk_transition");
                            player.transform.Translate(new Vector3(player.moveSpeed * Time.deltaTime, 0, 0));
                        }
                        else if (player.transform.position.x >= targetPos.position.x)
                        {
                            goToTargetPos = false;
                            playCutScene = false;
                        }
                    }
                }
            }
            else if (!playCutScene && !startLevel)
            {
                startLevel = true;

                // Refilled here so that a cutscene re-armed by OnDisable waits the full time
                // again.
                waitTime = waitTimeHolder;

                playerAnimator.Play("gulgor_idle_");
                player.pstate = Player.PlayerStates.DONETRANSITIONING;
            }
        }
        else if (sludgeWorm.health <= 0)
        {
            startLevel = true;
        }
    }

    private void OnDisable()
    {
        if (sludgeWorm.health > 0 && !playCutScene)
        {
            startLevel = false;
            playCutScene = true;
        }
        else if (sludgeWorm.health <= 0)
        {
            startLevel = true;
        }
    }
}
