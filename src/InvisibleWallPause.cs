/*
 * When this object's TextImport reports done, this switches to its context, resumes time, clears
 * the player's dialog flag and resets done so it runs once.
 */
using UnityEngine;

public class InvisibleWallPause : MonoBehaviour
{
	ContextChanger context;
	TextImport textImport;
	Player player;

	void Awake(){
		context = GetComponent<ContextChanger> ();
		textImport = GetComponent<TextImport> ();
		player = GameObject.Find ("Player_Gulgor").GetComponent<Player> ();
	}

	void Update(){
		if (textImport.done) {
			context.ChangeToThisContext ();
			Time.timeScale = 1.0f;
			player.dialogAreOn = false;
			textImport.done = false;
		}
	}
}
