/*
 * Drives the elder golem's animator each frame. It sets "walking" when the player is more than 2
 * units away horizontally. In idle or walk it turns to face the player, walks toward them, and may
 * start an attack chosen by distance.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class ElderGolemStateMachineBehavior : StateMachineBehaviour
{
    private Player gulgorPlayer;
    private Transform gulgorPlayerTransform;
    private Transform transform;

    private ElderGolemBehavior elderGolemBehavior;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        gulgorPlayer = GameObject.Find("Player_Gulgor").GetComponent<Player>();
        gulgorPlayerTransform = gulgorPlayer.transform;
        transform = animator.gameObject.transform;

        elderGolemBehavior = animator.gameObject.GetComponent<ElderGolemBehavior>();
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        var distance = Mathf.Abs(gulgorPlayerTransform.position.x - transform.position.x);

        animator.SetBool("walking", distance > 2f);
        
        if (stateInfo.IsName("ElderGolem_Idle") || stateInfo.IsName("ElderGolem_Walk"))
        {
            transform.rotation = Quaternion.Euler(transform.eulerAngles.x,
                gulgorPlayerTransform.position.x < transform.position.x ? 0 : 180, transform.eulerAngles.z);
       
            if (stateInfo.IsName("ElderGolem_Walk"))
            {
                // Local x moves at -1 unit per second; with the facing rotation above, this always
                // heads toward the player.
                transform.Translate(-10 * Time.deltaTime * 0.1f, 0, 0);
            }

            var random = Random.Range(0, 100);

            // About a 10% chance per frame (0 to 99, below 10); at distance 1 it kicks, at 2 it
            // pulls, at 4 it punches.
            if (random < 10)
            {
                if (distance <= 1.5f)
                {
                    animator.SetTrigger("kick");
                } else if (distance > 1.5f && distance < 3f)
                {
                    animator.SetTrigger("pull");
                } else if (distance >= 3f)
                {
                    animator.SetTrigger("punch");
                }
            }
        }
        
    }
}
