/*
 * Boss component that exposes its health through IHealth, which the background music reads to tell
 * whether the boss is still alive. Health writes are ignored until StartFight sets the animator's
 * started flag. The public methods spawn coin bursts from a pool, or a slime emitter together with
 * an achievement report.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class GiantAlligatorBehavior : MonoBehaviour, IHealth
{
    public float health;
    Animator animator;
    public GameObject slimeEmitter;
    public float maxHealth;

    public float defaultY;

    public ClonePooler coinPooler;

    public float CurrentHealth
    {
        get
        {
            return health;
        }
        set
        {
            // Until StartFight has run, any damage written here is dropped, so the boss stays at
            // full health before the fight begins.
            if (animator.GetBool("started") == true)
            {
                health = value;
            }
        }
    }

    public float MaxHealth
    {
        get
        {
            return maxHealth;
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
    void Start ()
    {
        defaultY = transform.position.y;
        animator = GetComponent<Animator> ();
    }
	
	// Update is called once per frame
	void Update ()
    {

    }

    public void StartCoinShower()
    {
        StartCoroutine(EmitCoinBullets());
    }

    public void StartFight()
    {
        animator.SetBool("started", true);
    }

    public IEnumerator EmitCoinBullets()
    {
        int burstCount = 0;
        // Three bursts of four pooled coins, each after a 0.01 s wait: twelve coins in all.
        while (burstCount < 3)
        {
            yield return new WaitForSeconds(0.01f);
            coinPooler.AquireFromPool().GetComponent<PooledClone>();
            coinPooler.AquireFromPool().GetComponent<PooledClone>();
            coinPooler.AquireFromPool().GetComponent<PooledClone>();
            coinPooler.AquireFromPool().GetComponent<PooledClone>();
            burstCount++;
        }

        yield return null;
    }

    public void ReleaseSlime()
    {
        // Progress 100 marks the achievement complete; the result callback does nothing, and no
        // report is made unless a user is signed in.
        if (Social.localUser.authenticated)
        {
            Social.ReportProgress("ACHIEVEMENT_ID_PLACEHOLDER", 100, (bool success) => {
            });
        }

        GameObject emitter = Instantiate(slimeEmitter);
        emitter.transform.position = transform.position + Vector3.up * 1f;
        emitter.SetActive(true);
    }
}
