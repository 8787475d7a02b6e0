/*
 * Adds up how far this object moves along x. Once the total passes distanceTravelledThreshold, it
 * spawns a random enemy or item at a random spawn point's x. Each spawn gets a
 * SelfDestructUponThreshold that references this transform.
 */
using UnityEngine;

public class RandomEnemySpawner : MonoBehaviour 
{
	private float distanceTravelled;
	private float previousX;

	public float distanceTravelledThreshold = 10.0f;

	public Transform[] spawnPoints;
	public GameObject[] enemyPrototypes;
	public GameObject[] itemPrototypes;

	// Use this for initialization
	void Start () 
	{
		previousX = transform.position.x;
	}
	
	// Update is called once per frame
	void Update () 
	{
		distanceTravelled += Mathf.Abs(previousX - transform.position.x);

		if (distanceTravelled > distanceTravelledThreshold)
		{
			// The integer Range excludes its maximum, so this yields 1 or 2, an even chance of
			// enemy versus item.
			if (Random.Range (1, 3) == 1) 
			{
				GameObject newEnemy = Instantiate (enemyPrototypes [Random.Range (0, enemyPrototypes.Length)]);
				newEnemy.transform.position = new Vector3 (spawnPoints [Random.Range (0, spawnPoints.Length)].position.x, -9.0f, 0);
				newEnemy.AddComponent<SelfDestructUponThreshold> ().reference = transform;
			} 
			else 
			{
				GameObject newItem = Instantiate (itemPrototypes [Random.Range (0, itemPrototypes.Length)]);
				newItem.transform.position = new Vector3 (spawnPoints [Random.Range (0, spawnPoints.Length)].position.x, -10.25f, 0);
				newItem.AddComponent<SelfDestructUponThreshold> ().reference = transform;
			}

			// Reset to zero, so any distance beyond the threshold is dropped.
			distanceTravelled = 0.0f;
		}
		previousX = transform.position.x;
	}
}
