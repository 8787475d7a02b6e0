/*
 * Calls AutoSave on the game data handler when an object named Player_Gulgor enters this 2D
 * trigger. It fires on entry only, not while the player stays inside.
 */
using UnityEngine;

public class AutoSaveTrigger : MonoBehaviour {

	protected void OnTriggerEnter2D(Collider2D collider2D) {
		OnTriggerEvent2D (collider2D);
	}

	protected void OnTriggerEvent2D(Collider2D collider2D) {
		if (collider2D.gameObject.name == "Player_Gulgor") {
			GameObject.FindWithTag ("GameDataHandler").GetComponent<GameData>().GetComponent<GameDataHandler>().AutoSave();
		}
	}
}
