/*
 * Runs the upgrade apparatus sequence. While the player is inside the trigger, DOWN starts it: the
 * player sprite is hidden, the state becomes TRANSITIONING and the player is held at
 * gulgorReposition. While started, the access flag is set, lab buttons are disabled once, and this
 * context is shown after apparatus_access finishes. DoneWithUpgrade, called from elsewhere, ends
 * it. Update then leaves the context and, on reaching NoTransition, restores the sprite, sets
 * DONETRANSITIONING and re-enables the buttons.
 */
using UnityEngine;

public class UpgradeApparatusController : MonoBehaviour
{
	public bool isInside;
	public bool start;
	public bool done;
	Animator anim;
	Player player;
	PlayerMovement movement;
	public ContextChanger context;
	public float timer;
	float timerHolder;
	SpriteRenderer playerSprite;
	bool disableButton;
	public Transform gulgorReposition;
	LaboratoryButtonDisabler labDisabler;

	void Awake(){
		anim = GetComponentInParent <Animator>();
		context = GetComponentInParent<ContextChanger> ();
		movement = GameObject.Find ("Player_Gulgor").GetComponent <PlayerMovement>();
		player = movement.GetComponent<Player> ();
		playerSprite = movement.GetComponent<SpriteRenderer>();
		labDisabler = GetComponent<LaboratoryButtonDisabler>();
	}

	void OnTriggerEnter2D(Collider2D col){
		if (col.name.Equals ("Player_Gulgor")) {
			isInside = true;
		}
	}

	void OnTriggerExit2D(Collider2D col){
		
		// Only the player leaving clears isInside.
		if (col.name.Equals ("Player_Gulgor")) {
			isInside = false;
		}
	}

	void Update(){
		if (isInside) {
			if (movement.currentInput == PlayerMovement.LastInput.DOWN && !done) {
				start = true;
				movement.lastInput = PlayerMovement.LastInput.NONE;
				player.pstate = Player.PlayerStates.TRANSITIONING;
				player.forcedMovementOnTransition = Vector3.zero;
				playerSprite.color = new Color (1, 1, 1, 0);
			} 
			// Precedence groups this as (DOWN && done) || start, so input is swallowed during the
			// sequence and on DOWN after it.
			if (movement.currentInput == PlayerMovement.LastInput.DOWN && done || start) {
				movement.lastInput = PlayerMovement.LastInput.NONE;
				movement.currentInput = PlayerMovement.LastInput.NONE;
			}
		} 

		if (start) {
			anim.SetBool ("access", true);
			if (!disableButton) {
				labDisabler.DisableButtons (false);
				disableButton = true;
			}
			if (anim.GetCurrentAnimatorStateInfo(0).IsName("apparatus_access")){
				
				// A normalizedTime above 1 means the clip has played through at least once.
				if(anim.GetCurrentAnimatorStateInfo (0).normalizedTime > 1.0f){
					context.ChangeToThisContext ();
				}
			}
			player.transform.position = gulgorReposition.position;
			
		}
		if (done) {
			context.ChangeToOppositeContext ();

			// done stays true, so ChangeToOppositeContext repeats every frame until the animator
			// reaches NoTransition.
			if (anim.GetCurrentAnimatorStateInfo (0).IsName ("NoTransition")) {
				done = false;
				playerSprite.color = new Color (playerSprite.color.r, playerSprite.color.g, playerSprite.color.b, 1);
				player.pstate = Player.PlayerStates.DONETRANSITIONING;
				player.transform.position = gulgorReposition.position;


				if (disableButton) {
					labDisabler.DisableButtons (true);
					disableButton = false;
				}
				Debug.Log ("done with all transition");
			}
		}
	}

	public void DoneWithUpgrade(){
		done = true;
		start = false;
		anim.SetBool ("access", false);
	}
}
