/*
 * Animator state behaviour that drives one squid tentacle according to its SquidTentacleBehavior.
 * Each update it rolls an attack chance from attackOdds and sets the "dead" bool. In its mode's
 * Walk and Idle states it faces and follows the player and feeds the roll into that mode's attack
 * bool. The Axe impale, Axe shredder and Laser ikot states instead move the tentacle or push the
 * player directly.
 */
using UnityEngine;

public class SquidTentacleStateMachineBehavior : StateMachineBehaviour
{
    private GameObject gulgor;
    private Transform gulgorTransform;
    private GameObject gameObject;
    private Transform transform;
    private SquidTentacleBehavior squidTentacleBehavior;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        gulgor = GameObject.Find("Player_Gulgor");
        gulgorTransform = gulgor.transform;
        gameObject = animator.gameObject;
        squidTentacleBehavior = gameObject.GetComponent<SquidTentacleBehavior>();
        transform = gameObject.transform;
    }
    //OnStateUpdate is called on each Update frame between OnStateEnter and OnStateExit callbacks
    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        float moveRate = (animator.GetCurrentAnimatorStateInfo(0).normalizedTime) % 1;
        AnimatorStateInfo currentStateInfo = animator.GetCurrentAnimatorStateInfo(0);

        float distance = Mathf.Abs(gulgorTransform.position.x - transform.position.x);

        // True when Random.Range(0, attackOdds) hits attackOdds / 2. With odds 0, Range returns 0
        // and 0 == 0, so it is true every update; the default 500 gives a 1 in 500 chance, and
        // int.MaxValue practically never hits.
        var attack = UnityEngine.Random.Range(0, squidTentacleBehavior.attackOdds) == squidTentacleBehavior.attackOdds / 2;
        animator.SetBool("dead", squidTentacleBehavior.CurrentHealth <= 0);


        if (currentStateInfo.IsName("SquidTentacle" + squidTentacleBehavior.tentacleMode.ToString() + "_Walk") || currentStateInfo.IsName("SquidTentacle" + squidTentacleBehavior.tentacleMode.ToString() + "_Idle"))
        {
            transform.rotation = Quaternion.Euler(transform.eulerAngles.x, gulgorTransform.position.x < transform.position.x ? 0 : 180, transform.eulerAngles.z);

            // Walks only while more than 4 units away on x, and only the Walk state moves, at 3
            // units per second toward the player.
            animator.SetBool("walking", distance > 4);

            if (currentStateInfo.IsName("SquidTentacle" + squidTentacleBehavior.tentacleMode.ToString() + "_Walk"))
            {
                transform.position = new Vector3(transform.position.x + (gulgorTransform.position.x < transform.position.x ? -1 : 1) * 3f * Time.deltaTime, transform.position.y, transform.position.z);
            }

            // Each mode has its own attack bool. Setting it to the roll also clears it again on
            // updates that miss.
            switch (squidTentacleBehavior.tentacleMode)
            {
                case SquidTentacleBehavior.SquidTentacleMode.Axe:
                    animator.SetBool("double", attack);
                    break;
                case SquidTentacleBehavior.SquidTentacleMode.Hammer:
                    animator.SetBool("pound", attack);
                    break;
                case SquidTentacleBehavior.SquidTentacleMode.Laser:
                    animator.SetBool("normal", attack);
                    break;
                case SquidTentacleBehavior.SquidTentacleMode.Wave:
                    animator.SetBool("wave1", attack);
                    break;
            }
        }
        else if (currentStateInfo.IsName("SquidTentacleAxe_Impale"))
        {
            // Impale turns to face the player in the first 10% of the clip, then from 20% on
            // slides 3 units per second the way it faces. The quaternion y is 0 at the 0° facing,
            // so it moves left, and nonzero at 180°, so it moves right.
            if (moveRate < 0.1f)
            {
                transform.rotation = Quaternion.Euler(transform.eulerAngles.x, gulgorTransform.position.x < transform.position.x ? 0 : 180, transform.eulerAngles.z);
            }
            else if (moveRate > 0.2f)
            {
                transform.position = new Vector3(transform.position.x + (transform.rotation.y == 0 ? -3 : 3) * Time.deltaTime, transform.position.y, transform.position.z);
            }
        }
        else if (currentStateInfo.IsName("SquidTentacleAxe_Shredder"))
        {
            // Shredder pulls the player toward the tentacle at 4 units per second.
            gulgorTransform.position = gulgorTransform.position + Vector3.right * Time.deltaTime * (gulgorTransform.position.x < transform.position.x ? 4 : -4);
        }
        else if (currentStateInfo.IsName("SquidTentacleLaser_Ikot"))
        {
            // Ikot pushes the player away from the tentacle at 3 units per second.
            gulgorTransform.position = gulgorTransform.position + Vector3.right * Time.deltaTime * (gulgorTransform.position.x < transform.position.x ? -3 : 3);
        }
    }
}
