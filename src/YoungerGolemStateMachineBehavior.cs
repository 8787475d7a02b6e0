using UnityEngine;

/// <summary>
/// Runs on the golem's animator states and decides each frame whether it walks, faces the player or
/// starts an attack.
/// </summary>
public class YoungerGolemStateMachineBehavior : StateMachineBehaviour
{
    private Player gulgorPlayer;
    private Transform gulgorPlayerTransform;
    private Transform transform;
    private YoungerGolemBehavior youngerGolemBehavior;

    // This is not an update function!
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Looks the player up by name on every state entry, so a renamed player object breaks
        // every golem state.
        gulgorPlayer = GameObject.Find("Player_Gulgor").GetComponent<Player>();
        gulgorPlayerTransform = gulgorPlayer.transform;
        transform = animator.gameObject.transform;
        youngerGolemBehavior = animator.gameObject.GetComponent<YoungerGolemBehavior>();
    }

    // This is an update function
    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // this is not a ==, this is an =, we are taking the remainder of the normalized time of 
        // the state. Everytime we complete the animation once, this value will reset.
        float normalizedTime = animator.GetCurrentAnimatorStateInfo(0).normalizedTime % 1;

        // Only horizontal distance counts, so a player straight above or below the golem still
        // stops it walking.
        float distanceBetweenGulgorAndYoungerGolem = Mathf.Abs(gulgorPlayerTransform.position.x - transform.position.x);
        // isWalking is true if the distance between this object and the player is more than 2.
        bool isWalking = distanceBetweenGulgorAndYoungerGolem > 2;
        animator.SetBool("walking", isWalking);
        // We are putting this section in an update function instead of onStateExit because this function 
        // will only trigger once yet we want to set the rotation everytime
        if (stateInfo.IsName("YoungerGolem_Idle") || stateInfo.IsName("YoungerGolem_Walk"))
        {
            // Yaw 0 faces the golem left and 180 faces it right, so it always turns toward the
            // player's side.
            transform.rotation = Quaternion.Euler(
                transform.eulerAngles.x,
                gulgorPlayerTransform.position.x < transform.position.x ? 0 : 180,
                transform.eulerAngles.z
            );

            if (stateInfo.IsName("YoungerGolem_Walk"))
            {
                // Moves along the local x axis, so with the 180 yaw above the same negative step
                // carries it toward the player on either side.
                transform.Translate(-2 * Time.deltaTime, 0, 0);
            }

            // The upper bound is exclusive, so this yields 1 to 1249 and about 11 in 1249 frames
            // start an attack.
            int attackAction = Random.Range(1, 1250);

            if (attackAction < 12)
            {
                // Values 1-3 kick, 4-6 throw, 7-9 punch and 10-11 hammer; 12 can never reach here,
                // so hammer gets two values rather than three.
                if (attackAction <= 3)
                { animator.SetTrigger("kick"); }
                else if (attackAction <= 6)
                { animator.SetTrigger("throw"); }
                else if (attackAction <= 9)
                { animator.SetTrigger("punch"); }
                else if (attackAction <= 12)
                { animator.SetTrigger("hammer"); }
            }
        }
        else if (stateInfo.IsName("YoungerGolem_Punch"))
        {
            // Lunges forward fast for the first fifth of each punch loop, then drifts back slowly
            // for the rest.
            transform.Translate((normalizedTime < 0.2f ? 12 : -4) * Time.deltaTime, 0, 0);
        }
    }

}
