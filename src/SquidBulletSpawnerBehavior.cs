/*
 * Fires pooled bullets from this object's position and rotation about every 0.05 s. Update checks
 * the time since the last release, so at most one bullet leaves per frame. That gives about 20 per
 * second at 60 fps, but only every second frame, about 15 per second, at 30 fps.
 */
using UnityEngine;
using System;

public class SquidBulletSpawnerBehavior : MonoBehaviour
{
    ClonePooler clonePooler;
    private DateTime lastRelease;

    void Start()
    {
        clonePooler = GetComponent<ClonePooler>();
        lastRelease = DateTime.Now;
    }

    // Update is called once per frame
    void Update()
    {
        if (lastRelease != DateTime.MinValue)
        {
            if(DateTime.Now - lastRelease > TimeSpan.FromSeconds(0.05f))
            {
                ReleaseBullet();
                lastRelease = DateTime.Now;
            }
        }
    }

	public void ReleaseBullet()
	{
		var bullet = clonePooler.AquireFromPool();
		var behavior = bullet.GetComponent<BulletBehavior>();
		behavior.origin = gameObject;
        behavior.expirationDistance = 4;
		bullet.transform.position = transform.position;
		bullet.transform.rotation = transform.rotation;
		bullet.SetActive(true);

        // now make sure the bullet goes in the right direction
        var rdbody2D = bullet.GetComponent<Rigidbody2D>();
        // Only the local x of the velocity is rewritten to 20, so the bullet moves along its own
        // right axis, which comes from this spawner's rotation. The local y keeps whatever
        // velocity the pooled bullet already had.
        var inverseVelocity = bullet.transform.InverseTransformDirection(rdbody2D.velocity);
        
        inverseVelocity.x = 20f;

        rdbody2D.velocity = bullet.transform.TransformDirection(inverseVelocity);
    }
}
