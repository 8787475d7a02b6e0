/*
 * Teleporter. When the player enters in requiredState or orState, it moves them to the first
 * child's position and asks the LevelHandler to activate level shouldbeactivated. If the player
 * enters in any other state, triggered stays set and Update repeats the same check each frame, so
 * a player who changes state while inside is still sent. With mustGoBackToIdle, the teleport also
 * forces the idle animation and state, clears PlayerMovement's movement, jump and teleport flags,
 * and makes the rigidbody dynamic again.
 */
using UnityEngine;

public class InstantTransportBehavior : MonoBehaviour {

    /// <summary>
    /// Two accepted states; setting both to the same value accepts only one.
    /// </summary>
    public Player.PlayerStates requiredState;
    public Player.PlayerStates orState;
    public bool mustGoBackToIdle;

    // get target location
    public Transform targetLocation;

    // get gulgor
    Player player;
    PlayerMovement pMovement;
    Rigidbody2D rb;
    Animator pAnim;

    // get level handler
    LevelHandler level;
    public bool hasEntered;
    public int shouldbeactivated;

    ScreenFader fader;

    public bool triggered;
    public bool alreadyTransitioning;
    public float waitTime;
    private float currTime;

    // Awake is called when the script instance is being loaded.
    void Awake()
    {
        // Get Gulgor
        player = GameObject.Find("Player_Gulgor").GetComponent<Player>();
        pMovement = player.GetComponent<PlayerMovement>();
        rb = player.gameObject.GetComponent<Rigidbody2D>();
        pAnim = player.gameObject.GetComponent<Animator>();

        // Get Target
        targetLocation = gameObject.transform.GetChild(0).GetComponent<Transform>();

        // Get level
        level = GameObject.FindGameObjectWithTag("levelHandler").GetComponent<LevelHandler>();

        fader = GameObject.Find("GameFader").GetComponent<ScreenFader>();
    }

    private void OnTriggerEnter2D(Collider2D collider2D)
    {
        // Set on the player's entry. If the state check below fails it stays set, and Update
        // retries each frame until the player exits.
        if (collider2D.name.Equals("Player_Gulgor"))
        {
            triggered = true;
        }
        // Both checks run in the entry frame, so a matching state clears triggered at once and
        // Update never acts on it.
        if (collider2D.name.Equals("Player_Gulgor") && (player.pstate == requiredState || player.pstate == orState))
        {
            triggered = false;
            hasEntered = true;
            player.transform.position = targetLocation.position;
            level.ActivateLevel(shouldbeactivated);

            if (mustGoBackToIdle) {
                pMovement.isReadyForTeleport = false;
                pAnim.Play("gulgor_idle_");
                player.pstate = Player.PlayerStates.IDLE;
                pMovement.jumpButton = false;
                pMovement.canMove = true;
                pMovement.goingDown = false;
                pMovement.goingUp = false;
                pMovement.goingThrough = false;
                pMovement.isReadyForTeleport = false;
                rb.isKinematic = false;
            }
        }
    }

    private void OnTriggerExit2D(Collider2D collider2D)
    {
        // Exit matches by tag while entry matches by name, so the player needs the "Player" tag
        // for hasEntered and triggered to clear.
        if(collider2D.tag.Equals("Player"))
        {
            hasEntered = false;
            triggered = false;
        }
    }

    // Update is called every frame, if the MonoBehaviour is enabled.
    void Update()
    {
        if (triggered)
        {
            if (player.pstate == requiredState || player.pstate == orState)
            {
                hasEntered = true;
                triggered = false;
                player.transform.position = targetLocation.position;
                level.ActivateLevel(shouldbeactivated);

                if (mustGoBackToIdle)
                {
                    // Unlike the entry path, this path also turns the player's SpriteRenderer back
                    // on.
                    pMovement.gameObject.GetComponent<SpriteRenderer>().enabled = true;
                    pAnim.Play("gulgor_idle_");
                    player.pstate = Player.PlayerStates.IDLE;
                    pMovement.jumpButton = false;
                    pMovement.canMove = true;
                    pMovement.goingDown = false;
                    pMovement.goingUp = false;
                    pMovement.goingThrough = false;
                    pMovement.isReadyForTeleport = false;
                    rb.isKinematic = false;
                }
            }
        }
    }
}
