/*
 * Collision action that gives the player a fixed forced movement vector, speed, to use during
 * transitions.
 */
using UnityEngine;

public class AutoMovementTrigger : CollideExecuter {

	public Vector3 speed = new Vector3(0f, 1f, 0f);

	public override void Start () {
		base.Start ();
	}

	protected override void ExecuteCollisionEvent() {
		gulgorPlayer.forcedMovementOnTransition = speed;
	}
}
