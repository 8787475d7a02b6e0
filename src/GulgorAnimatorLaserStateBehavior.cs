/*
 * Animator state behaviour for the player's laser state. On entry it saves the animator speed and
 * plays at speed 5 if the slimeBeamRapidFire skill is complete. It also turns on the charge hit
 * box if slimeBeamCharge is complete. On exit it restores the saved speed and turns the hit box
 * off.
 */
using UnityEngine;

public class GulgorAnimatorLaserStateBehavior :  StateMachineBehaviour{
    float originalSpeed = 1;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {

        //if state in this animation is slimeBeamCharge.
        originalSpeed = animator.speed;
        // The speed is saved before it is changed, so OnStateExit goes back to the value in effect
        // on entry.
        animator.speed = UnlockableSkill.allUnlockableSkills["slimeBeamRapidFire"].IsComplete ? 5 : originalSpeed;
        animator.gameObject.GetComponent<PlayerAttacks>().laserChargeHitBox.SetActive(UnlockableSkill.allUnlockableSkills["slimeBeamCharge"].IsComplete);





    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)        {
        animator.speed = originalSpeed;
        animator.gameObject.GetComponent<PlayerAttacks>().laserChargeHitBox.SetActive(false);

    }
}
