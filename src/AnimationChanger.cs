/*
 * Collision action that puts the player into targetState and plays targetAnimation on the player,
 * and also plays thisAnimation on this object when it is set.
 */
using UnityEngine;

public class AnimationChanger : CollideExecuter {

	public string targetAnimation = "climb";
	public string thisAnimation = string.Empty;
	public Player.PlayerStates targetState = Player.PlayerStates.TRANSITIONING;

	public override void Start () {
		base.Start ();
	}

	protected override void ExecuteCollisionEvent() {
		gulgorPlayer.pstate = targetState;
		gulgor.GetComponent<Animator>().Play(targetAnimation);
		if(!string.IsNullOrEmpty(thisAnimation)){
			GetComponent<Animator>().Play(thisAnimation);
		}
	}
}
