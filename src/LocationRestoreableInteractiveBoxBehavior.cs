using UnityEngine;

public class LocationRestoreableInteractiveBoxBehavior : LocationRestoreableBehavior 
{
	protected void OnDisable()
	{
		// A box disabled while on water keeps the spot where it floated instead of its starting
		// point.
		if (GetComponentInChildren<BoxController>().onWater)
		{
			originPoint = transform.position;
		}
	}
}
