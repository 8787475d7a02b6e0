/*
 * Marks a trigger area that the object named Player_Gulgor can be inside, and plays a chosen
 * Animator transition whenever another script sets playAnimation. Awake caches components, Start
 * records whether an Animator exists and layers the sprite behind the player, and Update consumes
 * each request once.
 */
using UnityEngine;

public class Checkpoints : MonoBehaviour {

    #region  || -------- VARIABLES -------- ||
    public bool isInside;
    public Transform[] points;
    Animator anim;

    public enum AvaialbleAnimation { None, HoleLadderDown, HoleLadderUp, HoleDown, Door, PipeEnter, PipeExit, Teleport_Enter, Teleport_Exit };
    public AvaialbleAnimation availableAnim;

    SpriteRenderer spriteRenderer;
    public bool hasAnAnimator;
    public bool playAnimation;

    public bool notControlledLayerOrder;

    Player player;
    #endregion

    private void Awake() {
        // The player is looked up only when a SpriteRenderer exists, since Start uses the player's
        // sprite only to set this sprite's order.
        if (GetComponent<Animator>() != null) {
            anim = GetComponent<Animator>();
        }
        if (GetComponent<SpriteRenderer>() != null) {
            spriteRenderer = GetComponent<SpriteRenderer>();
            player = GameObject.Find("Player_Gulgor").GetComponent<Player>();
        }
    }

    void Start() {
        if (anim != null) {
            hasAnAnimator = true;
        } else {
            hasAnAnimator = false;
        }

        if (GetComponent<SpriteRenderer>() != null) {
            // Unless opted out, this sprite draws one step behind the player: a player
            // sortingOrder of 5 gives this sprite 4.
            if (!notControlledLayerOrder) {
                spriteRenderer.sortingOrder = player.GetComponent<SpriteRenderer>().sortingOrder - 1;
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D col) {
        // Matching is by the collider's GameObject name, so only an object named exactly
        // Player_Gulgor sets the flag.
        if (col.name == "Player_Gulgor") {
            isInside = true;
        }
    }

    /// <summary>
    /// Only the hero leaving clears the flag, so another object exiting leaves him inside.
    /// </summary>
    private void OnTriggerExit2D(Collider2D col) {
        if (col.name == "Player_Gulgor") {
            isInside = false;
        }
    }

    private void Update() {
        // Clearing the flag first makes each request fire one trigger, on the next Update after
        // the flag is set.
        if (playAnimation) {
            playAnimation = false;
            switch (availableAnim) {
                case AvaialbleAnimation.Door:
                    anim.SetTrigger("open");
                    break;
                // Both descending variants share the goDown trigger, and the ladder bool tells
                // them apart.
                case AvaialbleAnimation.HoleLadderDown:
                    anim.SetTrigger("goDown");
                    anim.SetBool("ladder", true);
                    break;
                case AvaialbleAnimation.HoleLadderUp:
                    anim.SetTrigger("goUp");
                    anim.SetBool("ladder", true);
                    break;
                case AvaialbleAnimation.HoleDown:
                    anim.SetTrigger("goDown");
                    anim.SetBool("ladder", false);
                    break;
                case AvaialbleAnimation.PipeEnter:
                    anim.SetTrigger("enter");
                    break;
                case AvaialbleAnimation.PipeExit:
                    anim.SetTrigger("exit");
                    break;
                case AvaialbleAnimation.Teleport_Enter:
                    anim.SetTrigger("TeleEnter");
                    break;
                case AvaialbleAnimation.Teleport_Exit:
                    anim.SetTrigger("TeleExit");
                    break;
                // None plays nothing but still consumes the request.
                default:
                    break;
            }
            playAnimation = false;
        }
    }
}
