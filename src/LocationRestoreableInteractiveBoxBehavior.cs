using UnityEngine;

public class LocationRestoreableInteractiveBoxBehavior : LocationRestoreableBehavior 
{
	protected void OnDisable()
	{
		// A box disabled while on water keeps the spot where it floated instead of its starting
		// point. The box is already inactive here, so the search includes inactive objects.
		if (GetComponentInChildren<BoxController>(true).onWater)
		{
			originPoint = transform.position;
		}
	}
}
