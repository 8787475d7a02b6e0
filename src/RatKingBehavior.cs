/*
 * Runs the rat king fight against "Player_Gulgor": health, facing and movement, all chosen by the
 * current Animator state. Damage only lands after the "started" bool is set, which SetStarted does
 * a tenth of a second after forcing the idle state. DisableScene hands the camera back through the
 * cutscene scripts and deactivates the fight scene 3.5 seconds later.
 */
using System.Collections.Generic;
using UnityEngine;

public class RatKingBehavior : MonoBehaviour, IHealth
{
	public Animator animator;
	public Transform gulgorTransform;

	public float currentHealth;
	public float maxHealth;

	public RatKingEncounterCutsceneScripts ratKingEncounterScripts;

	public GameObject fightScene;

	public GameObject slimeEmitter;

	public float CurrentHealth
	{
		get { return currentHealth; }
		set
		{
			bool wasAlive = currentHealth > 0;
			if (animator.GetBool("started"))
			{
				currentHealth = value;
			}

			// Only the set that takes health to zero or below plays the death clip and reports,
			// so later hits on the dead boss do not replay it.
			if (wasAlive && currentHealth <= 0)
			{
				if (UnityEngine.Social.localUser.authenticated)
				{
					UnityEngine.Social.ReportProgress("ACHIEVEMENT_ID_RAT_KING", 100.0, (bool success) => {});
				}
				animator.Play("RatKingDeath");
			}
		}
	}

	public bool IsEnergyImmune
	{
		get { return false; }
	}
	public float MaxHealth
	{
		get { return maxHealth; }
	}


	void Start()
	{
		animator = GetComponent<Animator>();
		gulgorTransform = GameObject.Find ("Player_Gulgor").transform;
	}

	// Update is called once per frame
	void Update ()
	{
		// The integer part of normalizedTime counts completed loops, so taking it modulo 1 gives
		// progress within the current loop; for example, 2.3 becomes 0.3.
		float timeOfAnimation = animator.GetCurrentAnimatorStateInfo(0).normalizedTime % 1;
		AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(0);
		// The boss turns toward the player during the first 15% of any state except death, and
		// throughout walk and idle; a yaw of 0 faces +x and a yaw of 180 faces -x.
		if ((timeOfAnimation < 0.15f && !info.IsName("RatKingDeath")) || info.IsName("RatKingWalk") || info.IsName ("RatKingIdle"))
		{
			transform.rotation = Quaternion.Euler(0, gulgorTransform.position.x > transform.position.x ? 0 : 180, 0);
		}

		if (info.IsName ("RatKingWalk"))
		{
			// Walking stops within one unit of the player on x; the boss moves at 6 units per
			// second to the right but only 3 to the left.
			if (Mathf.Abs(gulgorTransform.position.x - transform.position.x) > 1)
			{
				transform.position = new Vector3(transform.position.x + (gulgorTransform.position.x > transform.position.x ? 6f : -3f) * Time.deltaTime, transform.position.y, transform.position.z);
			}
		}
		// The roll moves the boss only after 48% of the clip has played, at 30 units per second to
		// the right or 20 to the left.
		if (info.IsName ("RatKingRoll") && timeOfAnimation > 0.48f)
		{
			transform.position = new Vector3(transform.position.x + (gulgorTransform.position.x > transform.position.x ? 30f : -20f) * Time.deltaTime, transform.position.y, transform.position.z);
		}
	}

	public void SetStarted()
	{
		StartCoroutine (PlayStarted());
	}

	public System.Collections.IEnumerator PlayStarted()
	{
		animator.Play ("RatKingIdle");
		yield return new WaitForSeconds (0.1f);
		animator.SetBool ("started", true);
		yield return null;
	}

	public void DisableScene()
	{
		ratKingEncounterScripts.TransferTargetFromCenteringObjectToPlayer ();
		StartCoroutine (disableScene ());
	}

	private System.Collections.IEnumerator disableScene()
	{
		yield return new WaitForSeconds (3.5f);
		fightScene.SetActive (false);
		yield return null;
	}

	public void ReleaseSlime()
	{
		GameObject emitter = Instantiate (slimeEmitter);
		emitter.transform.position = transform.position + Vector3.up * 1;
		emitter.SetActive (true);
	}
}
