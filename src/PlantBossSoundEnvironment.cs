/*
 * Plays plant-boss attack one-shots from plantSounds: index 0 for the smash and index 1 for the
 * stab.
 */
using UnityEngine;

public class PlantBossSoundEnvironment : MonoBehaviour
{
	AudioSource audioSource;
	public AudioClip[] plantSounds;

	void Awake ()
	{
		audioSource = GetComponent<AudioSource> ();
	}
	
	public void StabSound()
	{
		audioSource.clip = plantSounds [1];audioSource.PlayOneShot (audioSource.clip);
	}

	public void SmashSound()
	{
		audioSource.clip = plantSounds [0];audioSource.PlayOneShot (audioSource.clip);
	}
}
