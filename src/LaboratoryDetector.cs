/*
 * Tracks whether the object named Player_Gulgor is inside this trigger and mirrors that in the
 * teleporter Animator's goUp bool, which is set true on entry and false on exit.
 */
using UnityEngine;

public class LaboratoryDetector : MonoBehaviour
{
    public bool isInside;
    public Animator animatorOfTeleporter;

    private void OnTriggerEnter2D(Collider2D col) {
        if (col.name.Equals("Player_Gulgor")) {
            isInside = true;
            animatorOfTeleporter.SetBool("goUp", true);
        }
    }

    private void OnTriggerExit2D(Collider2D col) {
        if (col.name.Equals("Player_Gulgor")) {
            isInside = false;
            animatorOfTeleporter.SetBool("goUp", false);
        }
    }
}
