/*
 * Walks the player to a target x after the player enters a linked InstantTeleporterTrigger.
 * Entering untags the player and arms the cutscene. Once the player is grounded and waitTime has
 * run out, the player is put in TRANSITIONING and moved by moveSpeed each frame toward targetPos,
 * in the direction set by cutsceneFacing. Passing the target restores the 'Player' tag, sets
 * DONETRANSITIONING and plays idle. Disabling this component reactivates the trigger's object.
 */
using UnityEngine;

public class InstantTeleporterCutscene : MonoBehaviour
{
    /// <summary>
    /// RIGHT moves toward +x and ends once the player is past targetPos; LEFT mirrors this toward
    /// -x.
    /// </summary>
    public enum CutSceneFacing
    {
        LEFT,
        RIGHT
    }

    public Transform targetPos;
    public InstantTeleporterTrigger trigger;

    private Player player;
    private PlayerMovement pMovement;
    private Animator playerAnimator;

    public float waitTime;
    public bool playCutScene;
    private float waitTimeHolder;

    public bool goToTargetPosition;

    public CutSceneFacing cutsceneFacing;

    void Awake()
    {
        player = GameObject.Find("Player_Gulgor").GetComponent<Player>();
        pMovement = player.GetComponent<PlayerMovement>();
        playerAnimator = player.GetComponent<Animator>();
    }

    // Use this for initialization
    void Start()
    {
        waitTimeHolder = waitTime;
    }

    // Update is called once per frame
    void Update()
    {
        // Runs every frame while isInside is true. The player stays untagged until the walk ends.
        if (trigger.isInside)
        {
            player.tag = "Untagged";
            // The wait is refilled only on the first frame of a new cutscene, so staying inside
            // the trigger does not restart the countdown.
            if (!playCutScene)
            {
                waitTime = waitTimeHolder;
            }
            playCutScene = true;
        }

        // The whole block, including the walk, pauses while the player is not grounded.
        if (playCutScene && pMovement.isGrounded)
        {
            if (waitTime > 0)
            {
                waitTime -= Time.deltaTime;
            }
            else if (waitTime <= 0)
            {
                // Once the wait is over these assignments repeat every frame, so pstate is forced
                // back to TRANSITIONING until playCutScene is cleared.
                pMovement.transitionNotKinematic = true;
                player.pstate = Player.PlayerStates.TRANSITIONING;
                goToTargetPosition = true;
            }

            if (goToTargetPosition)
            {
                switch (cutsceneFacing)
                {
                    case CutSceneFacing.RIGHT:
                        // The movement flags are set to face right only when they do not already
                        // say so.
                        if (!pMovement.movingRight)
                        {
                            pMovement.movingRight = true;
                            pMovement.movingLeft = false;
                        }

                        if (player.pstate == Player.PlayerStates.TRANSITIONING)
                        {
                            if (player.transform.position.x < targetPos.position.x)
                            {
                                if(!pMovement.isGrounded)
                                {
                                    playerAnimator.Play("gulgor_idle_");
                                }
                                else if (pMovement.isGrounded)
                                {
                                    playerAnimator.Play("gulgor_walk_transition");
                                }
                                pMovement.canMove = false;
                                // Translate moves in local space at moveSpeed units per second, so
                                // moveSpeed 3 covers 3 units each second of frames.
                                player.transform.Translate(new Vector3(player.moveSpeed * Time.deltaTime, 0, 0));
                            }
                            else if (player.transform.position.x > targetPos.position.x)
                            {
                                // Past the target: the tag and control go back to the player.
                                player.tag = "Player";
                                // DONETRANSITIONING stays set because playCutScene is cleared in
                                // the same step, which stops the assignments above from running
                                // again.
                                player.pstate = Player.PlayerStates.DONETRANSITIONING;
                                playerAnimator.Play("gulgor_idle_");
                                goToTargetPosition = false;
                                playCutScene = false;
                            }
                        }
                        else if (player.pstate != Player.PlayerStates.TRANSITIONING || player.pstate == Player.PlayerStates.DONETRANSITIONING)
                        {
                            // Reached when pstate was changed away from TRANSITIONING elsewhere.
                            // The cutscene ends with the tag restored and pstate left as it is.
                            player.tag = "Player";
                            playerAnimator.Play("gulgor_idle_");
                            goToTargetPosition = false;
                            playCutScene = false;
                        }
                        break;

                    case CutSceneFacing.LEFT:
                        if (!pMovement.movingLeft)
                        {
                            pMovement.movingRight = false;
                            pMovement.movingLeft = true;
                        }

                        if (player.pstate == Player.PlayerStates.TRANSITIONING)
                        {
                            if (player.transform.position.x > targetPos.position.x)
                            {
                                if (!pMovement.isGrounded)
                                {
                                    playerAnimator.Play("gulgor_idle_");
                                }
                                else if (pMovement.isGrounded)
                                {
                                    playerAnimator.Play("gulgor_walk_transition");
                                }
                                pMovement.canMove = false;
                                // Multiplying by -1 walks toward -x. The end test mirrors the
                                // right case and finishes once x is below targetPos.
                                player.transform.Translate(new Vector3(player.moveSpeed * Time.deltaTime * -1, 0, 0));
                            }
                            else if (player.transform.position.x < targetPos.position.x)
                            {
                                player.tag = "Player";
                                player.pstate = Player.PlayerStates.DONETRANSITIONING;
                                playerAnimator.Play("gulgor_idle_");
                                goToTargetPosition = false;
                                playCutScene = false;
                            }
                        }
                        else if (player.pstate != Player.PlayerStates.TRANSITIONING || player.pstate == Player.PlayerStates.DONETRANSITIONING)
                        {
                            player.tag = "Player";
                            playerAnimator.Play("gulgor_idle_");
                            goToTargetPosition = false;
                            playCutScene = false;
                        }
                        break;
                }
            }
        }
    }

    private void OnDisable()
    {
        // Runs whenever this component or its object is disabled, so the trigger's object is
        // active again if it had been turned off.
        trigger.gameObject.SetActive(true);
    }
}
