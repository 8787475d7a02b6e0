/*
 * Chains wave objects: each one fires its own Animator "wave" trigger, and TriggerNextWave passes
 * the wave on until nextWave is null.
 */
using UnityEngine;

public class ElderGolemWaveBehavior : MonoBehaviour
{

	public ElderGolemWaveBehavior nextWave;

	Animator animator;

	void Start ()
	{
		animator = GetComponent<Animator> ();
	}

	void Update ()
	{
		
	}

	void OnEnable()
	{
		
	}

	public void TriggerWave()
	{
		animator.SetTrigger ("wave");
	}

	public void TriggerNextWave()
	{
		if (nextWave != null)
		{
			nextWave.TriggerWave ();
		}
	}

}
