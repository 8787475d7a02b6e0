/*
 * Plays golem sound effects as one-shots on the attached AudioSource, each public method using a
 * fixed index of golemSounds (0 to 9), so the array order set in the inspector decides which clip
 * each action gets. Every frame, Update copies the stored SFX volume and mute from the
 * DataHandler, which Start looks up by tag.
 */
using UnityEngine;

public class BossGolemSounds : MonoBehaviour
{

	AudioSource audioSource;
	public AudioClip[] golemSounds;

	DataHandler dataHandler; 

	void Awake ()
	{
		audioSource = GetComponent<AudioSource> ();
	}

	void Start()
	{
		dataHandler = GameObject.FindGameObjectWithTag ("DataHandler").GetComponent<DataHandler> ();
	}

	void Update()
	{
		audioSource.volume = dataHandler.storedSFXvolume;
		audioSource.mute = dataHandler.storedSFXmuteValue;
	}

	public void IdleSound()
	{
		// PlayOneShot layers the given clip over anything already playing, so repeated calls
		// overlap rather than cut each other off; the clip assignment only records the last clip
		// used.
		if (audioSource.clip != golemSounds [0]) {audioSource.clip = golemSounds [0];}
		audioSource.PlayOneShot (audioSource.clip);
	}

	public void MoveSound()
	{
		audioSource.clip = golemSounds [1];audioSource.PlayOneShot (audioSource.clip);
	}

	public void PunchSound()
	{
		audioSource.clip = golemSounds [2];audioSource.PlayOneShot (audioSource.clip);
	}

	public void KickSound()
	{
		audioSource.clip = golemSounds [3];audioSource.PlayOneShot (audioSource.clip);
	}

	public void DeathSound()
	{
		audioSource.clip = golemSounds [4];audioSource.PlayOneShot (audioSource.clip);
	}

	public void hookSound()
	{
		audioSource.clip = golemSounds [5];audioSource.PlayOneShot (audioSource.clip);
	}

	public void hammerSound()
	{
		audioSource.clip = golemSounds [6];audioSource.PlayOneShot (audioSource.clip);
	}

	public void ThrowSound()
	{
		audioSource.clip = golemSounds [7];audioSource.PlayOneShot (audioSource.clip);
	}

	public void CombiningSound()
	{
		audioSource.clip = golemSounds [8];audioSource.PlayOneShot (audioSource.clip);
	}

	public void EatingSound()
	{
		audioSource.clip = golemSounds [9];audioSource.PlayOneShot (audioSource.clip);
	}

}
