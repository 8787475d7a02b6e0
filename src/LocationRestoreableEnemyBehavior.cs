/*
 * Enemy version of the restore point. Reapplying it also returns the Enemy to prevState and NORMAL
 * status before moving it back. RecallRestorePoint overwrites the saved point and applies it at
 * once, but only after Start has set hasRestorePoint.
 */
using UnityEngine;

public class LocationRestoreableEnemyBehavior : LocationRestoreableBehavior 
{
	protected override void ReapplyRestorePoint()
	{
		if (hasRestorePoint) 
		{
			Enemy e = GetComponent<Enemy> ();
			e.eState = e.prevState;
			e.eStatus = Enemy.EnemyStatus.NORMAL;
			transform.position = originPoint;
		}
	}

	protected override void ConstructRestorePoint()
	{
		if (!hasRestorePoint) 
		{
			originPoint = transform.position;
			hasRestorePoint = true;
		}
	}

	public void RecallRestorePoint()
	{
		originPoint = transform.position;
		ReapplyRestorePoint ();
	}

	public void RecallRestorePoint(Transform desiredPos)
	{
		originPoint = desiredPos.position;
		ReapplyRestorePoint ();
	}
}
