/*
 * Collision action that starts a fade-out on the ScreenFader of the GameFader object, which it
 * looks up after the base setup.
 */
using UnityEngine;

public class FadeOutTrigger : CollideExecuter {

	private ScreenFader screenFader;

	public override void Start () {
		base.Start ();
		screenFader = GameObject.Find ("GameFader").GetComponent<ScreenFader> ();
	}

	protected override void ExecuteCollisionEvent() {
		screenFader.FadeOUT ();
	}
}
