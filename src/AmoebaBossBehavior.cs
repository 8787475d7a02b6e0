/*
 * Runs a boss that takes damage through IHealth and attacks with timed volleys of pooled
 * projectiles. StartBulletRain starts a coroutine that plays a fixed sequence of patterns. Each
 * pattern sets the shared direction field and then calls one of the SpitOut methods. Each SpitOut
 * method takes a bullet from the ClonePooler, places and rotates it at a spawn point, and pushes
 * it along its facing. Damage is ignored while the conversation object is active, and health at or
 * below zero plays the death animation. The pooler and animator are cached in OnEnable, so attacks
 * need the object to have been enabled first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AmoebaBossBehavior: MonoBehaviour, IHealth 
{

    public GameObject amoebaConversation;
    public GameObject slimeEmitter;        
    public float health;
    /// <summary>
    /// Indices 0 to 7 are read below, so at least eight spawn points must be assigned.
    /// </summary>
    public Transform [] bulletSpawnPoints;
    ClonePooler clonePooler;
    Animator animator;
    public float maxHealth;

    //patterns
    float direction;

    //ihealth interface
    public float CurrentHealth {
        get {
            return this.health;
        }
        set {
            // While the conversation object is active, the stored health stays unchanged.
            if (!amoebaConversation.activeInHierarchy)            
                this.health = value;            

            // This check runs on every set, including ignored ones, so any set while health is
            // already at or below zero plays the death animation again.
            if (health <= 0)
            {
                if (Social.localUser.authenticated)
                    Social.ReportProgress("ACHIEVEMENT_ID_PLACEHOLDER", 100, success => { });

                animator.Play("Amoeba_Death");
            }
        }
    }
    public float MaxHealth
    {
        get
        {
            return this.maxHealth;
        }
    }
    public bool IsEnergyImmune
    {
        get
        {
            return false;
        }
    }

	// Use this for initialization
	void Start () {
		
	}

    private void OnEnable()
    {
        // Cached here because every SpitOut method and the death branch use these without looking
        // them up.
        clonePooler = GetComponent<ClonePooler>();
        animator = GetComponent<Animator>();
    }

    public void StartBulletRain()
	{
        StartCoroutine(ReleaseBullets());
    }

    /// <summary>
    /// The spiral fires 50 bullets 0.1 s apart, each turned 10 degrees, so it sweeps 500 degrees.
    /// The X patterns add 90 degrees per bullet: starting at 45 gives diagonal arms (45, 135, 225,
    /// 315), and starting at 0 gives a plus shape.
    /// </summary>
    IEnumerator ReleaseBullets()
    {
        //spiral
        direction = 0;
        for (int bulletNumber = 0; bulletNumber < 50; bulletNumber++)
        {
            SpitOutSlimeSpiral();
            yield return new WaitForSeconds(.1f);
        }

        //x
        yield return new WaitForSeconds(1);
        direction = 45;
		for (int bulletNumber = 0; bulletNumber < 25; bulletNumber++)
        {
            SpitOutSlimeX();
            yield return new WaitForSeconds(.1f);
        }

        //x
        yield return new WaitForSeconds(1);
        direction = 0;
        for (int bulletNumber = 0; bulletNumber < 25; bulletNumber++)
        {
            SpitOutSlimeX();
            yield return new WaitForSeconds(.1f);
        }

        //circle around
        yield return new WaitForSeconds(.5f);
        direction = 0;
        // All 36 bullets leave in the same frame, 10 degrees apart, making one full 360 degree
        // ring.
        for(int a = 0; a < 36; a++)
            SpitOutSlimeCircle();
        
        //rays up
        yield return new WaitForSeconds(.5f);
        direction = 90;
		// Each of the 15 volleys, 0.4 s apart, fires five bullets at 90 degrees.
		for (int bulletNumber = 0; bulletNumber < 15; bulletNumber++)
        {
            SpitOutSlimeUp();
            yield return new WaitForSeconds(.4f);
        }
    }

	// Update is called once per frame
	void Update () {
		
	}

    public void SpitOutSlimeSpiral()
    {
        var bullet = clonePooler.AquireFromPool();
        var bulletBehavior = bullet.GetComponent<BulletBehavior>();
        bulletBehavior.origin = this.gameObject;
		bulletBehavior.expirationDistance = 4;
        bullet.transform.position = bulletSpawnPoints[0].position;
        bullet.transform.rotation = Quaternion.Euler(0, 0, direction);
        bullet.SetActive(true);

        var rb = bullet.GetComponent<Rigidbody2D>();
        // The velocity goes into the bullet's local frame and the local x is set to 1, giving
        // speed 1 along its facing. The local y left over from the pooled bullet's previous
        // velocity is kept.
        Vector3 velocityLocalSpace = bullet.transform.InverseTransformDirection(rb.velocity);
        velocityLocalSpace.x = 1f; 
        rb.velocity = bullet.transform.TransformDirection(velocityLocalSpace);

        direction += 10;
    }
    public void SpitOutSlimeX()
    {
        var bullet = clonePooler.AquireFromPool();
        var bulletBehavior = bullet.GetComponent<BulletBehavior>();
        bulletBehavior.origin = this.gameObject;
		bulletBehavior.expirationDistance = 4;
        bullet.transform.position = bulletSpawnPoints[1].position;
        bullet.transform.rotation = Quaternion.Euler(0, 0, direction);
        bullet.SetActive(true);

        var rb = bullet.GetComponent<Rigidbody2D>();
        Vector3 velocityLocalSpace = bullet.transform.InverseTransformDirection(rb.velocity);
        velocityLocalSpace.x = 1f; 
        rb.velocity = bullet.transform.TransformDirection(velocityLocalSpace);

        direction += 90;
    }
    public void SpitOutSlimeCircle()
    {
        var bullet = clonePooler.AquireFromPool();
        var bulletBehavior = bullet.GetComponent<BulletBehavior>();
        bulletBehavior.origin = this.gameObject;
		bulletBehavior.expirationDistance = 4;
        bullet.transform.position = bulletSpawnPoints[2].position;
        bullet.transform.rotation = Quaternion.Euler(0, 0, direction);
        bullet.SetActive(true);

        var rb = bullet.GetComponent<Rigidbody2D>();
        Vector3 velocityLocalSpace = bullet.transform.InverseTransformDirection(rb.velocity);
        velocityLocalSpace.x = 1f; 
        rb.velocity = bullet.transform.TransformDirection(velocityLocalSpace);

        direction += 10;
    }

    public void SpitOutSlimeUp()
    {
        // Uses spawn points 3 through 7. These bullets get an expiration distance of 10 rather
        // than 4.
        for (int a = 3; a < 8; a++)
        {
			var bullet = clonePooler.AquireFromPool();
	        var bulletBehavior = bullet.GetComponent<BulletBehavior>();
	        bulletBehavior.origin = this.gameObject;
			bulletBehavior.expirationDistance = 10;
	        bullet.transform.position = bulletSpawnPoints[a].position;
	        bullet.transform.rotation = Quaternion.Euler(0, 0, direction);
	        bullet.SetActive(true);

	        var rb = bullet.GetComponent<Rigidbody2D>();
	        Vector3 velocityLocalSpace = bullet.transform.InverseTransformDirection(rb.velocity);
	        velocityLocalSpace.x = 1f; 
	        rb.velocity = bullet.transform.TransformDirection(velocityLocalSpace);
        }
    }

    public void ReleaseSlime()
    {
        // Creates a new emitter on every call, with particles capped at 100, at the boss's current
        // position.
        var emitterStance = Instantiate(slimeEmitter);
        emitterStance.GetComponent<ParticleSystem>().maxParticles = 100;
        emitterStance.transform.position = transform.position;
        emitterStance.SetActive(true);
        
    }

	public void Disable()
	{
		this.gameObject.SetActive(false);

	}
}
