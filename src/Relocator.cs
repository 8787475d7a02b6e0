/*
 * Collision action that moves the player to targetLocation, stores that spot as the player's
 * transition default location, and sets whether the player can move on arrival.
 */
using UnityEngine;

public class Relocator : CollideExecuter {

	public Transform targetLocation;
	public bool canMoveUponArrival;

	protected override void ExecuteCollisionEvent() {
		gulgor.transform.position = targetLocation.position;
		gulgorPlayerMovement.defaultLocationOnTransition = targetLocation.position;
		gulgorPlayerMovement.canMove = canMoveUponArrival;
	}
}
