/*
 * Holds the plant boss's health and attack triggers, both gated on a started flag that
 * SetStartedToTrue sets while raising the wall; until then, damage and attacks are ignored.
 * Reaching zero health fires the death trigger, and ReleaseSlime replaces the boss with a slime
 * emitter two units above it.
 */
using UnityEngine;

public class PlantBossBehavior : MonoBehaviour, IHealth
{
	
	public GameObject slimeEmitter;

	public Animator wall;

	public float health;
	bool started;
	public float maxHealth;

	Animator animator;

	public Animator[] attacks;

	public void SetStartedToTrue()
	{
		started = true;
		wall.SetTrigger ("raise");
	}

	public void PlayDeath()
	{
		wall.SetTrigger ("lower");
	}

	public float CurrentHealth
	{
		get { return health; }
		set
		{
			if (started)
			{
				health = value;
				if (health <= 0)
				{
					animator.SetTrigger("death");
				}
			}
		}
	}
	public float MaxHealth
	{
		get { return maxHealth; }
	}
	public bool IsEnergyImmune
	{
		get { return false; }
	}

	public void ReleaseSlime()
	{
		if (UnityEngine.Social.localUser.authenticated)
		{
			UnityEngine.Social.ReportProgress("ACHIEVEMENT_ID_PLANT_BOSS", 100.0, (bool success) => {});
		}
		GameObject slime = Instantiate (slimeEmitter);
		slime.transform.position = transform.position + Vector3.up * 2;
		slime.SetActive (true);
		gameObject.SetActive (false);
	}

	void Start ()
	{
		animator = GetComponent<Animator> ();
	}

	public void TriggerAttack(int attackNumber)
	{
		if (started)
		{
			// Index 1 gets the "whip" trigger and every other index gets "stab".
			attacks [attackNumber].SetTrigger (attackNumber == 1 ? "whip" : "stab");
		}
	}

	void Update ()
	{
		
	}
}
