/*
 * Sets the player's state to FALLING when the object named Player_Gulgor leaves this trigger;
 * entering it does nothing.
 */
using UnityEngine;

public class InPipe : MonoBehaviour
{
	private void OnTriggerEnter2D(Collider2D col)
	{
		if (col.name.Equals ("Player_Gulgor")) {

		}
	}
	private void OnTriggerExit2D(Collider2D col)
	{
		if (col.name.Equals ("Player_Gulgor")) {
			col.GetComponent<Player> ().pstate = Player.PlayerStates.FALLING;
		}
	}
}
