/*
 * Drives the giant alligator from its animator states. On state enter it caches the player, the
 * alligator transform, its GiantAlligatorBehavior and the level camera's starting height. Each
 * state update keeps the alligator at defaultY and turns it toward the player in the idle, run,
 * dive and spin states. The run, dive and spin states also move it and shake the camera, and zero
 * health jumps to the death animation. On state exit the camera goes back to its cached height.
 */
using UnityEngine;

public class GiantAlligatorStateMachineBehavior : StateMachineBehaviour {

    Player gulgorPlayer;
    private Transform gulgorTransform;
    private Transform transform;
    private Transform levelCameraTransform;
    private float originalCameraY;
    private GiantAlligatorBehavior giantAlligatorBehavior;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        gulgorPlayer = GameObject.Find("Player_Gulgor").GetComponent<Player>();
        gulgorTransform = gulgorPlayer.transform;
        transform = animator.gameObject.transform;
        giantAlligatorBehavior = animator.GetComponent<GiantAlligatorBehavior>();
        levelCameraTransform = GameObject.Find("LevelCamera").transform;
        originalCameraY = levelCameraTransform.position.y;
    }

    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        // This reads layer 0's current state instead of using stateInfo, so the branches follow
        // whatever layer 0 is playing.
        AnimatorStateInfo animStateInfo = animator.GetCurrentAnimatorStateInfo(0);
        transform.position = new Vector3(transform.position.x, giantAlligatorBehavior.defaultY, transform.position.z);
        if (animStateInfo.IsName("GiantAlligator_Idle 0") ||
            animStateInfo.IsName("GiantAlligator_Idle 1") ||
            animStateInfo.IsName("GiantAlligator_Idle 2") ||
            animStateInfo.IsName("GiantAlligator_Idle 3") ||
            animStateInfo.IsName("GiantAlligator_Idle 4")) {
            // Yaw 0 faces the player when the player is to the left, and 180 when the player is
            // level or to the right.
            transform.rotation = Quaternion.Euler(transform.eulerAngles.x, gulgorPlayer.transform.position.x < transform.position.x ? 0 : 180, transform.eulerAngles.z);
        } else if (animStateInfo.IsName("GiantAlligator_Run 1") ||
                animStateInfo.IsName("GiantAlligator_Run 0") ||
                animStateInfo.IsName("GiantAlligator_Dive")) {
            transform.rotation = Quaternion.Euler(transform.eulerAngles.x, gulgorPlayer.transform.position.x < transform.position.x ? 0 : 180, transform.eulerAngles.z);
            // Translate works in local space, so Vector3.left points toward the player after the
            // yaw flip. For example, with the alligator at x=10 and the player at x=4, the gap is
            // 6, which is more than 2, so it moves toward -x at 10 units per second. It stops
            // closing in inside 2 units.
            if (Mathf.Abs(transform.position.x - gulgorTransform.position.x) > 2f) {
                transform.Translate(Vector3.left * Time.deltaTime * 10f);
            }
            EarthTremble();
        } else if (animStateInfo.IsName("GiantAlligator_Spin")) {
            transform.rotation = Quaternion.Euler(transform.eulerAngles.x, gulgorPlayer.transform.position.x < transform.position.x ? 0 : 180, transform.eulerAngles.z);
            // A spin has no distance check, so it can pass through and beyond the player until the
            // yaw flips.
            transform.Translate(Vector3.left * Time.deltaTime * 8f);
            EarthTremble();
        }
        // This check runs in every state, so death can interrupt any animation.
        if (giantAlligatorBehavior.CurrentHealth <= 0f) {
            animator.Play("GiantAlligator_Death");
        }
    }

    private void EarthTremble() {
        // PingPong(Time.time, 0.05) moves between 0 and 0.05, and ×4 gives a lift of 0 to 0.2
        // above the cached height, repeating every 0.1 s.
        levelCameraTransform.position = new Vector3(levelCameraTransform.position.x, originalCameraY + Mathf.PingPong(Time.time, 0.05f) * 4f, levelCameraTransform.position.z);
    }

    /// <summary>
    /// Without this reset the camera would stay wherever the last shake left it.
    /// </summary>
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        levelCameraTransform.position = new Vector3(levelCameraTransform.position.x, originalCameraY, levelCameraTransform.position.z);
    }
}
