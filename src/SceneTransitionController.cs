/*
 * Moves the player between areas through a ladder, door or portal trigger. OnTriggerStay2D arms
 * ready when a Player-tagged collider is inside and the transition has not fired. Update then sets
 * flags on PlayerMovement for the chosen transport and, once the needed button is pressed, raises
 * the player's sprite to desiredLayer and may start the screen fade. OnTriggerExit2D clears every
 * flag it set, which also lets the trigger arm again.
 */
using UnityEngine;

public class SceneTransitionController : MonoBehaviour
{
    PlayerMovement playerMovement;

    SpriteRenderer sprite;

    public int desiredLayer;

    public ScreenFader fade;
    public HoleController hole;
    public DoorAnimation doorAnim;

    public enum TYPEOFTRANSPORT
    { 
        LADDER = 0,
        DOOR = 1,
        PORTAL = 2,
    }

    public enum LADDERDIRECTION
    {
        NONE = 0,
        UP = 1,
        DOWN = 2,
    }

    public TYPEOFTRANSPORT typeOfTransport;
    public LADDERDIRECTION ladderDirection;

    public bool ready;
    public bool fadeThis;

    private bool activated;

    private void Awake()
    {
        fade = GameObject.Find("GameFader").GetComponent<ScreenFader>();
        playerMovement = GameObject.Find("Player_Gulgor").GetComponent<PlayerMovement>();
        sprite = playerMovement.gameObject.GetComponent<SpriteRenderer>();
    }
    // Start is called before the first frame update
    void Start()
    {
        
    }

    private void OnTriggerStay2D(Collider2D collider2D)
    {
        // activated keeps the trigger from arming again while the player is still inside after a
        // transition has fired.
        if (collider2D.tag.Equals("Player") && !ready && !activated)
        {
            ready = true;
        }
    }

    private void OnTriggerExit2D(Collider2D collider2D)
    {
        if (collider2D.tag.Equals("Player"))
        { 
            ready = false;
            activated = false;
            playerMovement.isReadyForTeleport = false;
            playerMovement.goingUp = false;
            playerMovement.goingDown = false;
            playerMovement.goingThrough = false;
        }
    }

    // Update is called once per frame
    void Update()
    {
        

        if (ready)
        {
            switch (typeOfTransport)
            {
                case TYPEOFTRANSPORT.LADDER:
                    playerMovement.isReadyForTeleport = true;
                    playerMovement.ladderPosition = this.transform.position.x;
                    LadderDirectionControl();
                    break;
                case TYPEOFTRANSPORT.DOOR:
                    // A door fires on the jump button but never sets fadeThis, so no fade starts
                    // here for doors; it plays doorAnim when one is assigned and clears ready.
                    playerMovement.isReadyForTeleport = true;
                    playerMovement.goingThrough = true;
                    playerMovement.ladderPosition = this.transform.position.x;

                    if (playerMovement.jumpButton)
                    {
                        activated = true;
                        if(doorAnim != null)
                        {
                            doorAnim.Animate();
                        }
                        sprite.sortingOrder = desiredLayer;
                        ready = false;
                    }
                   
                    break;
                case TYPEOFTRANSPORT.PORTAL:
                    // A portal needs no input and fades on the first frame ready is set.
                    activated = true;
                    fadeThis = true;
                    break;
            }
            
            // Clearing ready and fadeThis before FadeIN makes the fade start once per arming.
            if(fadeThis)
            {
                ready = false;
                fadeThis = false;
                sprite.sortingOrder = desiredLayer;
                fade.FadeIN();
            }
        }

    }

    /// <summary>
    /// Sets the climbing flag on the player each frame. When the matching button is down (jump for
    /// UP, down for DOWN), it marks the transition activated and asks for the fade.
    /// </summary>
    void LadderDirectionControl()
    {
        switch (ladderDirection)
        { 
            case LADDERDIRECTION.UP:
                playerMovement.goingUp = true;
                if(playerMovement.jumpButton)
                {
                    activated = true;
                    fadeThis = true;
                }
                break;
            case LADDERDIRECTION.DOWN:
                playerMovement.goingDown = true;
                if (playerMovement.downButton)
                {
                    fadeThis = true;

                    // Going down with a hole assigned plays its animation and hides the player's
                    // sprite renderer.
                    if (hole != null)
                    {
                        hole.Animate();
                        playerMovement.gameObject.GetComponent<SpriteRenderer>().enabled = false;
                    }

                    activated = true;
                }
                break;
            // NONE needs no input, so it fades at once.
            case LADDERDIRECTION.NONE:
                activated = true;
                fadeThis = true;
                break;
        }
    }
}
