/*
 * Switches the plant boss's main AudioSource between the idle clip (index 0) and the death clip
 * (index 1).
 */
using UnityEngine;

public class PlantBossSoundMain : MonoBehaviour
{

	AudioSource audioSource;
	public AudioClip[] mainBoss;

	void Awake ()
	{
		audioSource = GetComponent<AudioSource> ();
	}
	
	public void IdleSound()
	{
		// A call that asks for the clip already set does nothing, so repeated calls never restart
		// it.
		if (audioSource.clip != mainBoss [0]) 
		{
			audioSource.clip = mainBoss [0];
			if (!audioSource.isPlaying) 
			{
				audioSource.Play ();
			}
		}
	}

	public void DeathSound()
	{
		if (audioSource.clip != mainBoss [1]) 
		{
			audioSource.clip = mainBoss [1];
			if (!audioSource.isPlaying) 
			{
				audioSource.Play ();
			}
		}
	}

}
