/*
 * Animator state behaviour that drives the squid body from its animator states. OnStateEnter looks
 * up the player and the body's SquidBodyBehavior each time a state using it is entered.
 * OnStateUpdate then sets the "dead" bool from health and, in the idle and submerge states, turns
 * toward the player, closes in, and randomly picks an attack or a submerge.
 */
using UnityEngine;

public class SquidBodyStateMachineBehavior : StateMachineBehaviour
{
    private GameObject gulgor;
    private Transform gulgorTransform;
    private GameObject gameObject;
    private Transform transform;
    private SquidBodyBehavior squidBodyBehavior;
    /// <summary>
    /// Picked by a random index; index 0, "scatter", also sets submerge.
    /// </summary>
    string[] attackTriggers = new string[] { "scatter", "attack", "hammer", "laser" };

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        gulgor = GameObject.Find("Player_Gulgor");
        gulgorTransform = gulgor.transform;
        gameObject = animator.gameObject;
        squidBodyBehavior = gameObject.GetComponent<SquidBodyBehavior>();
        transform = gameObject.transform;
    }
    //OnStateUpdate is called on each Update frame between OnStateEnter and OnStateExit callbacks
    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        float moveRate = (animator.GetCurrentAnimatorStateInfo(0).normalizedTime) % 1;
        AnimatorStateInfo currentStateInfo = animator.GetCurrentAnimatorStateInfo(0);

        float distance = Mathf.Abs(gulgorTransform.position.x - transform.position.x);

        animator.SetBool("dead", squidBodyBehavior.CurrentHealth <= 0);

        
        if (currentStateInfo.IsName("SquidBody_Idle") || currentStateInfo.IsName("SquidBody_Submerge") || currentStateInfo.IsName("SquidBody_Submerged"))
        {
            // Y rotation is 0 when the player is to the left and 180 otherwise.
            transform.rotation = Quaternion.Euler(transform.eulerAngles.x, gulgorTransform.position.x < transform.position.x ? 0 : 180, transform.eulerAngles.z);

            // Approaches at 3 units per second, and only while more than 4 units away on x.
            if (distance > 4)
            {
                transform.position = new Vector3(transform.position.x + (gulgorTransform.position.x < transform.position.x ? -1 : 1) * 3f * Time.deltaTime, transform.position.y, transform.position.z);
            }


            // Range(0, 200) excludes 200, so this is a 1 in 200 chance per update.
            if (UnityEngine.Random.Range(0, 200) == 1)
            {
                animator.SetBool("submerge", false);

                int attackIdx = UnityEngine.Random.Range(0, attackTriggers.Length);
                animator.SetTrigger(attackTriggers[attackIdx]);

                if (attackIdx == 0)
                {
                    animator.SetBool("submerge", true);
                }
            }
            else
            {
                // Float range from 0 to current health, and submerging needs a result strictly
                // between 0 and 5. At 100 health that is about a 5% chance per update, at 10 about
                // 50%, at 5 or less almost every update, and at zero or below never.
                var chanceToSubmerge = UnityEngine.Random.Range(0.0f, squidBodyBehavior.currentHealth);

                if (chanceToSubmerge > 0f && chanceToSubmerge < 5f)
                {
                    animator.SetBool("submerge", true);
                }
            }
        }
    }
}
