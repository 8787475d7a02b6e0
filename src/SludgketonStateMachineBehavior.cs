/*
 * Animator state behaviour that steers the boss from inside its states. On entering a state it
 * finds Player_Gulgor and caches the boss transform and baseline Y. In idle and float it faces the
 * player, drifts toward them when far away, and now and then fires the next attack trigger from a
 * fixed opening sequence. During the stomp it rises, snaps to the player's x and drops back down.
 */
using UnityEngine;

public class SludgketonStateMachineBehavior : StateMachineBehaviour {
    private GameObject gulgor;
    private Transform gulgorTransform;
    private GameObject gameObject;
    private Transform transform;
    private float originalY;
    private SludgketonBehavior sludgketonBehavior;
    private int currentAttackIndex;
    /// <summary>
    /// Played in order; once past the last entry the index becomes 0 or 1, so the cycle restarts
    /// from spit or wave.
    /// </summary>
    private string[] startingAttacks = new string[] { "spit", "wave", "stomp", "spit", "wave", "stomp", "kinetic" };
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        gulgor = GameObject.Find("Player_Gulgor");
        gulgorTransform = gulgor.transform;
        gameObject = animator.gameObject;
        sludgketonBehavior = gameObject.GetComponent<SludgketonBehavior>();
        transform = gameObject.transform;
        originalY = transform.position.y;
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        // Taking the remainder mod 1 keeps only the position within the current loop, so 2.03
        // becomes 0.03.
        float normalizedTime = animator.GetCurrentAnimatorStateInfo(0).normalizedTime % 1.0f;
        AnimatorStateInfo currentStateInfo = animator.GetCurrentAnimatorStateInfo(0);
        // For the first 5% of each cycle the boss turns to face the player: a y rotation of 0 when
        // the player is to the left, 180 when to the right.
        if (normalizedTime < .05f) {
            transform.rotation = Quaternion.Euler(transform.eulerAngles.x, gulgorTransform.position.x < transform.position.x ? 0 : 180, transform.eulerAngles.z);
        }
        float gulgorSludgDist = Mathf.Abs(gulgorTransform.position.x - transform.position.x);
        if (currentStateInfo.IsName("Sludgketon_Idle") || currentStateInfo.IsName("Sludgketon_Float")) {
            // While idle or floating, the current Y becomes the baseline that the stomp returns
            // to.
            originalY = transform.position.y;
            transform.rotation = Quaternion.Euler(transform.eulerAngles.x, gulgorTransform.position.x < transform.position.x ? 0 : 180, transform.eulerAngles.z);
            if (currentStateInfo.IsName("Sludgketon_Float")) {
                // Drifts toward the player at 3 units per second.
                transform.position = new Vector3(transform.position.x + ((gulgorTransform.position.x < transform.position.x ? -1 : 1) * 3.0f * Time.deltaTime), transform.position.y, transform.position.z);
            }
            animator.SetBool("floating", gulgorSludgDist > 3.0f);
            // The integer range gives 1 through 249, so an attack has a 1 in 249 chance each
            // frame.
            bool doAttack = Random.Range(1, 250) == 1;
            if (doAttack) {
                animator.SetTrigger(startingAttacks[currentAttackIndex]);
                currentAttackIndex++;
                currentAttackIndex = currentAttackIndex >= startingAttacks.Length ? Random.Range(0, 2) : currentAttackIndex;
            } else if (sludgketonBehavior.CurrentHealth <= 0.0f) {
                animator.Play("Sludgketon_Death");
            }
        } else if (currentStateInfo.IsName("Sludgketon_Stomp")) {
            if (normalizedTime <= .6666f) {
                transform.rotation = Quaternion.Euler(transform.eulerAngles.x, gulgorTransform.position.x < transform.position.x ? 0 : 180, transform.eulerAngles.z);
            }
            // Between 64% and 69% of the stomp the boss snaps to the player's x position.
            if (normalizedTime >= .64f && normalizedTime <= .69f) {
                transform.position = new Vector3(gulgorTransform.position.x, transform.position.y, transform.position.z);
            } else if (normalizedTime >= 1.0f) {
                transform.position = new Vector3(transform.position.x, originalY, transform.position.z);
            }
            // Rises at 20 units per second from 33% to 67%, falls at the same rate until 95%, then
            // snaps back to originalY.
            if (normalizedTime > .3333f && normalizedTime <= .6666f) {
                transform.position = new Vector3(transform.position.x, transform.position.y + (20 * Time.deltaTime), transform.position.z);
            } else if (normalizedTime > .6666f && normalizedTime <= .95f) {
                transform.position = new Vector3(transform.position.x, transform.position.y - (20 * Time.deltaTime), transform.position.z);
            } else if (normalizedTime > .95f) {
                transform.position = new Vector3(transform.position.x, originalY, transform.position.z);
            }
        }
        // Outside the stomp, Y is pinned to the baseline every frame.
        if (!currentStateInfo.IsName("Sludgketon_Stomp")) {
            transform.position = new Vector3(transform.position.x, originalY, transform.position.z);
        }
    }
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {

    }
}
