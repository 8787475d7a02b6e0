/*
 * Each frame, sets this object's x to the midpoint of the two targets. The distance from the
 * primary target is capped by a limit that grows with unscaled time up to
 * thresholdDistanceFromPrimaryTarget, and y is kept.
 */
using UnityEngine;

// The target is in the center between a primary, usually the player, and a secondary target
public class RoughCenterBetweenPrimaryAndSecondaryTargets : MonoBehaviour 
{
	public Transform primaryTarget;
	public Transform secondaryTarget;

	public float thresholdDistanceFromPrimaryTarget;
	private float currentThresholdDistanceFromPrimaryTarget;

	// Update is called once per frame
	void Update () 
	{
		if (currentThresholdDistanceFromPrimaryTarget < thresholdDistanceFromPrimaryTarget)
		{	
			// The limit starts at zero and grows by unscaledDeltaTime, so it eases in over about
			// threshold seconds even while the game is paused.
			currentThresholdDistanceFromPrimaryTarget += Time.unscaledDeltaTime;
		}
		else if (currentThresholdDistanceFromPrimaryTarget > thresholdDistanceFromPrimaryTarget)
		{
			currentThresholdDistanceFromPrimaryTarget = thresholdDistanceFromPrimaryTarget;
		}



		float primaryTargetX = primaryTarget.position.x;
		float secondaryTargetX = secondaryTarget.position.x;
		float combinationDistance = primaryTargetX + secondaryTargetX;
		float middlePointBetweenTargets = combinationDistance / 2.0f;
		float desiredPosition = 0.0f;


		float primaryTargetDistanceWithCenter = Mathf.Abs (primaryTargetX - middlePointBetweenTargets);
		if (Mathf.Abs(primaryTargetX - middlePointBetweenTargets) > 
			currentThresholdDistanceFromPrimaryTarget)
		{
			// Example: primary at 0, secondary at 10, limit 3. The midpoint 5 is 5 from the
			// primary, more than 3, so the position becomes 0 + 3 = 3.
			desiredPosition = primaryTargetX + 
				currentThresholdDistanceFromPrimaryTarget * (secondaryTargetX > primaryTargetX ? 1 : -1);

		}
		else 
		{
			desiredPosition = middlePointBetweenTargets;
		}
			
		transform.position = new Vector2(desiredPosition, transform.position.y);
	}
}
