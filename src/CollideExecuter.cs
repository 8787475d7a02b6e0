/*
 * Abstract base for 2D trigger actions that the player fires. Start finds the player and its
 * components and the enemy-proximity checker, then groups every CollideExecuter on this GameObject
 * that has the same requiredInput. On trigger enter or stay, it checks the activation delay, input
 * and state rules, then runs ExecuteCollisionEvent on the whole group, this one included.
 * Subclasses that override Start call base.Start first, because the fields used in their actions
 * are set there.
 */
using UnityEngine;
using System.Linq;
using System;

public abstract class CollideExecuter : MonoBehaviour {

	protected CollideExecuter[] similarCollideExecuters;
	public Collider2D thisCollider;
	public bool requiresTransitioningState;
	public PlayerMovement.LastInput requiredInput;
	public bool remainActiveAfterTrigger;
	public bool canExecuteWithEnemiesNearby;
	public double delayBeforeActivationInSeconds = 1;
	protected bool isActive;
	protected GameObject gulgor;
	protected Player gulgorPlayer;
	protected PlayerMovement gulgorPlayerMovement;
	protected DateTime activationTime;
	protected RelocatePreventerOnEnemyProximity relocatePreventerOnEnemyProximity;

	/// <summary>
	/// Each enable restarts the activation delay and re-arms the trigger, so one that was disarmed
	/// by an earlier firing works again.
	/// </summary>
	public void OnEnable() {
		activationTime = DateTime.Now;
		isActive = true;
	}

	public virtual void Start () {
		gulgor = GameObject.Find ("Player_Gulgor");
		gulgorPlayer = gulgor.GetComponent<Player> ();
		gulgorPlayerMovement = gulgor.GetComponent<PlayerMovement> ();
		GameObject relocatePreventerOnEnemyProximityObject = GameObject.Find ("RelocatePreventerOnEnemyProximity");
		relocatePreventerOnEnemyProximity = relocatePreventerOnEnemyProximityObject.GetComponent<RelocatePreventerOnEnemyProximity>();
		ScanCollideExecuters ();
	}

	public void ScanCollideExecuters (){
		// Every group member fires together and is then disarmed unless remainActiveAfterTrigger
		// is set, so siblings return early in their own callbacks.
		similarCollideExecuters = this.GetComponents<CollideExecuter> ().Where(ce => ce.requiredInput == requiredInput).ToArray ();
	}

	protected void OnTriggerEnter2D(Collider2D collider2D) {
		OnTriggerEvent2D (collider2D);
	}

	protected void OnTriggerStay2D(Collider2D collider2D) {
		OnTriggerEvent2D (collider2D);
	}

	protected void OnTriggerEvent2D(Collider2D collider2D) {
		if(!isActive){
			return;
		}

		// With the default delay of 1, a contact 0.5 s after OnEnable is ignored. Because stay
		// events keep arriving, the trigger fires on the first contact at or after 1 s.
		if (collider2D.gameObject.name == "Player_Gulgor" && isActive && DateTime.Now - activationTime >= TimeSpan.FromSeconds(delayBeforeActivationInSeconds)) {
			// ANY matches any input. Transition triggers compare against the input already
			// consumed (lastInput), and the others against the pending currentInput.
			if(requiredInput == PlayerMovement.LastInput.ANY || (requiresTransitioningState && requiredInput == gulgorPlayerMovement.lastInput) 
				|| (!requiresTransitioningState && requiredInput == gulgorPlayerMovement.currentInput)) {
				// Transition triggers need TRANSITIONING. The others need any state but
				// TRANSITIONING, and also need no nearby hostiles unless
				// canExecuteWithEnemiesNearby is set.
				if((requiresTransitioningState && gulgorPlayer.pstate == Player.PlayerStates.TRANSITIONING) || (!requiresTransitioningState && gulgorPlayer.pstate != Player.PlayerStates.TRANSITIONING && (canExecuteWithEnemiesNearby || relocatePreventerOnEnemyProximity.NoEnemiesNearby()))) {
					foreach(var ce in similarCollideExecuters){
						ce.ExecuteCollisionEvent ();
						ce.isActive = ce.remainActiveAfterTrigger;
					}
					// Consumes the input so that later stay events don't reuse it, and keeps it as
					// lastInput for transition triggers to match.
					if(!requiresTransitioningState){
						gulgorPlayerMovement.lastInput = gulgorPlayerMovement.currentInput;
						gulgorPlayerMovement.currentInput = PlayerMovement.LastInput.NONE;
					}
				}
			}
		}
	}

	protected abstract void ExecuteCollisionEvent ();
}
