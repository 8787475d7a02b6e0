/*
 * Collision action that shows or hides the player sprite by setting its alpha to 1 or 0, leaving
 * its RGB colour unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class VisibilityTrigger : CollideExecuter {

	public bool makeVisible = true;
	private SpriteRenderer gulgorSpriteRenderer;

	public override void Start () {
		base.Start ();
		gulgorSpriteRenderer = gulgor.GetComponent<SpriteRenderer> ();
	}

	protected override void ExecuteCollisionEvent() {
		Color originalColor = gulgorSpriteRenderer.color;
		gulgorSpriteRenderer.color = new Color (originalColor.r, originalColor.g, originalColor.b, makeVisible ? 1 : 0);
	}
}
