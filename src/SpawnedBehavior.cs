/*
 * Once shouldDeactivate is set, counts deactivationTimer down each frame; when it drops below
 * zero, it clears the flag, returns the object to its pool and deactivates it.
 */
using UnityEngine;

public class SpawnedBehavior : MonoBehaviour
{
    PooledClone pooledClone;

	void Awake()
	{
		this.pooledClone = this.GetComponent<PooledClone>();
	}

    public void DeactivateThis()
    {
        this.pooledClone.ReturnToPool();
		this.gameObject.SetActive(false);
    }

    public bool shouldDeactivate = false;
    public float deactivationTimer = 0f;
    // Update is called once per frame
    void Update()
    {
	    if (this.shouldDeactivate)
		{
			if (this.deactivationTimer >= 0f)
			{
				this.deactivationTimer -= Time.deltaTime;
			}
			else
			{
				this.shouldDeactivate = false;
				this.deactivationTimer = 0;
				this.DeactivateThis();
			}
		}
    }
}
