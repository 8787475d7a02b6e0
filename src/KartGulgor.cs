/*
 * Turns the player into a kart while a KartControl object asks for it. A three-state machine locks
 * movement and sets the KARTING state, then pushes the player left each frame with its own jump
 * handling, and restores control once the request ends.
 */
using UnityEngine;

public class KartGulgor : MonoBehaviour
{

    #region Enums
    public enum KartState
    {
        NONE,
        START,
        END
    }
    #endregion

    #region Properties
    KartGulgorController kartController;
    Player player;
    PlayerMovement pMovement;
    Rigidbody2D rb;
    AnimationClass anim;

    public bool jump;
    public KartState kartState;

    #endregion

    #region Unity Hooks

    void Awake()
    {

        // Without a tagged KartControl object, kartController stays null and the state never
        // leaves NONE.
        if(GameObject.FindGameObjectWithTag("KartControl") != null)
        {
            kartController = GameObject.FindGameObjectWithTag("KartControl").GetComponent<KartGulgorController>();
        }
        
        player = GetComponent<Player>();
        pMovement = GetComponent<PlayerMovement>();
        rb = GetComponent<Rigidbody2D>();
        anim = GetComponent<AnimationClass>();
    }

    void Start()
    {
        kartState = KartState.NONE;
    }

    void Update()
    {
        switch(kartState)
        {
            case KartState.NONE:
                {
                    // Karting starts only from the ground; from here on kartController is
                    // non-null, which the START case relies on without checking.
                    if(kartController != null && kartController.transformToKart == true && pMovement.isGrounded == true)
                    {
                        pMovement.canMove = false;
                        kartState = KartState.START;
                        pMovement.transitionNotKinematic = true;
                        player.pstate = Player.PlayerStates.KARTING;
                    }
                    break;
                }

            case KartState.START:
                {
                    anim.KartTransform(true);
                    // 7.5 units per second, 1/8 unit per frame at 60 fps.
                    GetComponent<Transform>().position += Vector3.left * Time.deltaTime * 60f / 8f;
                    if(pMovement.isGrounded == true)
                    {
                        jump = false;
                    } else
                    {
                        jump = true;
                    }

                    // The UP input is consumed, so one press gives at most one jump and only from
                    // the ground; the jump keeps horizontal speed and sets vertical speed to
                    // jumpPower.
                    if(pMovement.currentInput == PlayerMovement.LastInput.UP)
                    {
                        pMovement.currentInput = PlayerMovement.LastInput.NONE;
                        if(jump == false)
                        {
                            jump = true;
                            rb.velocity = new Vector2(rb.velocity.x, player.jumpPower);
                        }
                    }

                    if(kartController.transformToKart == false)
                    {
                        kartState = KartState.END;
                    }

                    break;
                }

            // Runs for a single frame: it releases movement and sets DONETRANSITIONING before
            // returning to NONE.
            case KartState.END:
                {
                    anim.KartTransform(false);
                    pMovement.canMove = true;
                    kartState = KartState.NONE;
                    pMovement.transitionNotKinematic = false;
                    player.pstate = Player.PlayerStates.DONETRANSITIONING;
                    break;
                }
        }
    }
    #endregion
}
