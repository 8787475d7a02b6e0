/*
 * Drives the merged golem's animator. While combining, it slides the two golems toward each other
 * and swaps them for the merged golem once they are close. Otherwise idle picks rare attacks by
 * distance, and the shark and punch states move the golem during set parts of their animation
 * loop.
 */
using UnityEngine;

public class MergedGolemStateMachineBehavior : StateMachineBehaviour
{
    private Player gulgorPlayer;
    private Transform gulgorPlayerTransform;
    private Transform transform;

    private YoungerGolemBehavior youngerGolemBehavior;

    private Transform[] golemTransforms;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        gulgorPlayer = GameObject.Find("Player_Gulgor").GetComponent<Player>();
        gulgorPlayerTransform = gulgorPlayer.transform;
        transform = animator.gameObject.transform;

        youngerGolemBehavior = animator.gameObject.GetComponent<YoungerGolemBehavior>();

        golemTransforms = animator.gameObject.GetComponent<MergedGolemBehavior>().golemTransforms;
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (stateInfo.IsName("MergedGolem_Combining"))
        {
            // Each golem moves 1 unit per second toward the other; the second one compares against
            // the first's already-moved position.
            golemTransforms[0].position = new Vector3(
                golemTransforms[0].position.x + (golemTransforms[1].position.x > golemTransforms[0].position.x ? 1 : -1) * Time.deltaTime,
                golemTransforms[0].position.y,
                golemTransforms[0].position.z);

            golemTransforms[1].position = new Vector3(
                golemTransforms[1].position.x + (golemTransforms[0].position.x > golemTransforms[1].position.x ? 1 : -1) * Time.deltaTime,
                golemTransforms[1].position.y,
                golemTransforms[1].position.z);

            // Once they are under 0.25 units apart, the merged golem takes the first golem's spot,
            // both are hidden and "combined" is set.
            if (Mathf.Abs(golemTransforms[0].position.x - golemTransforms[1].position.x) < 0.25f)
            {
                animator.transform.position = golemTransforms[0].transform.position;
                golemTransforms[0].gameObject.SetActive(false);
                golemTransforms[1].gameObject.SetActive(false);

                animator.SetBool("combined", true);
            }

            // No attack logic runs while combining.
            return;
        }
        
        // Fraction of the current loop, e.g. 2.3 becomes 0.3, read from layer 0 rather than from
        // this state's info.
        var normalizedTime = animator.GetCurrentAnimatorStateInfo(0).normalizedTime % 1;
        var distance = Mathf.Abs(gulgorPlayerTransform.position.x - transform.position.x);

        // Integers 1 to 1249, so each attack below has a 2 or 3 in 1249 chance per frame.
        int random = Random.Range(1, 1250);
        
        if (stateInfo.IsName("MergedGolem_Idle"))
        {
            transform.rotation = Quaternion.Euler(transform.eulerAngles.x, gulgorPlayerTransform.position.x < transform.position.x ? 0 : 180, transform.eulerAngles.z);
        
            // Far: 1-2 shark, 3-5 pull, 6-8 wave, 9-11 throw; a distance of exactly 3 units
            // matches neither branch.
            if (distance > 3f)
            {
                if (random < 3)
                {
                    animator.SetTrigger("shark");
                }
                else if (random < 6)
                {
                    animator.SetTrigger("pull");
                }
                else if (random < 9)
                {
                    animator.SetTrigger("wave");
                }
                else if (random < 12)
                {
                    animator.SetTrigger("throw");
                }
            }
            else if (distance < 3f)
            {
                // Near: 1-3 wave, 4-6 kick, 7-9 punch, 10-12 shark.
                if (random <= 3)
                {
                    animator.SetTrigger("wave");
                }
                else if (random <= 6)
                {
                    animator.SetTrigger("kick");
                }
                else if (random <= 9)
                {
                    animator.SetTrigger("punch");
                } else if (random <= 12)
                {
                    animator.SetTrigger("shark");
                }
            }  
        }
        else if (stateInfo.IsName("MergedGolem_Shark") && normalizedTime > 0.45f && normalizedTime < 0.55f && distance > 1f)
        {
            // Dashes 32 units per second toward the player during the middle tenth of the loop,
            // stopping within 1 unit.
            transform.Translate(-16 * 2 * Time.deltaTime, 0, 0);
        }
        else if(stateInfo.IsName("MergedGolem_Punch"))
        {
            // The first half moves 12 units per second away from the player; the second half moves
            // 18 toward them until within 1 unit.
            transform.Translate(((normalizedTime < 0.5f ? 6 : distance > 1f ? -9 : 0)) * 2 * Time.deltaTime, 0, 0);
        }
    }
}
