/*
 * Checks whether the object named Player_Gulgor enters or leaves this trigger; both branches are
 * empty.
 */
using UnityEngine;

public class LadderScript : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.name.Equals("Player_Gulgor"))
        {
        }
    }

    private void OnTriggerExit2D(Collider2D col)
    {
        if (col.name.Equals("Player_Gulgor"))
        {
        }
    }
}
