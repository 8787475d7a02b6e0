/*
 * Sets the speed of LyngLyng's flight path animator from the boss animator's layer 0 state. The
 * flight path runs at 0.25 while idle, 1 while erratic and is paused in every other state. On
 * entering a state, the flight path animator is fetched from LyngLyngBehavior.
 */
using UnityEngine;

public class LyngLyngStateMachineBehavior : StateMachineBehaviour {

    private Animator lyngLyngFlightPath;
    private GameObject lynglyng;
    private Transform lyngLyngTransform;

    // OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        lynglyng = animator.gameObject;
        lyngLyngFlightPath = lynglyng.GetComponent<LyngLyngBehavior>().flightPath;
        lyngLyngTransform = lynglyng.transform;
    }

    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        AnimatorStateInfo animStateInfo = animator.GetCurrentAnimatorStateInfo(0);
        if (animStateInfo.IsName("LyngLyng_Idle 1"))
        {
            lyngLyngFlightPath.speed = 0.25f;
            // A 1 in 500 chance per update. At 60 frames per second that averages one "eyes"
            // trigger about every 8.3 seconds of idling.
            int roll = Random.Range(0, 500);
            if (roll == 0)
                animator.SetTrigger("eyes");
        }
        else if (animStateInfo.IsName("LyngLyng_Erratic"))
        {
            lyngLyngFlightPath.speed = 1f;
        }
        else
        {
            lyngLyngFlightPath.speed = 0;
        }
    }
}
