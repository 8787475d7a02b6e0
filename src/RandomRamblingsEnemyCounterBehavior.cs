/*
 * Raises the shared enemiesPresent count while enabled and lowers it when disabled.
 */
using UnityEngine;

public class RandomRamblingsEnemyCounterBehavior : MonoBehaviour 
{
	void OnEnable()
	{
		RandomRamblingsTimelyTrigger.enemiesPresent++;
	}

	void OnDisable()
	{
		RandomRamblingsTimelyTrigger.enemiesPresent--;
	}
}
