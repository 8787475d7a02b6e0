/*
 * Plays worm sound effects by fixed index into wormClip, so the array needs at least eight clips
 * in the order the methods expect. Most methods turn looping off, clear the assigned clip and fire
 * a one-shot. ThrownWormCast instead makes clip 6 the source's looping main clip, which keeps
 * playing until a method that calls Stop runs.
 */
using UnityEngine;

public class WormAudio : MonoBehaviour {
	private AudioSource audioSource;
	public AudioClip[] wormClip;

	void Awake()
	{
		audioSource = GetComponent<AudioSource>();
	}

	public void StingSound()
	{
		// StingSound and DiveUpSound never call Stop, so their clip layers over whatever is still
		// sounding.
		audioSource.loop = false;
		audioSource.clip = null;
		audioSource.PlayOneShot(wormClip[0]);
	}

	public void DiveUpSound()
	{
		audioSource.loop = false;
		audioSource.clip = null;
		audioSource.PlayOneShot(wormClip[1]);
	}

	public void BiteSound()
	{
		audioSource.loop = false;
		audioSource.clip = null;

		if(audioSource.isPlaying)
		{
			// Stop cuts earlier one-shots and any running cast loop before the new clip plays.
			audioSource.Stop();
			audioSource.PlayOneShot(wormClip[2]);
		}
		else
		{
			audioSource.PlayOneShot(wormClip[2]);
		}
	}

	public void ReadySwirl()
	{
		audioSource.loop = false;
		audioSource.clip = null;

		if(audioSource.isPlaying)
		{
			audioSource.Stop();
			audioSource.PlayOneShot(wormClip[3]);
		}
		else
		{
			audioSource.PlayOneShot(wormClip[3]);
		}
	}

	public void ActivateSwirl()
	{
		audioSource.loop = false;
		audioSource.clip = null;

		if(audioSource.isPlaying)
		{
			audioSource.Stop();
			audioSource.PlayOneShot(wormClip[4]);
		}
		else
		{
			audioSource.PlayOneShot(wormClip[4]);
		}
	}

	public void WormBossDiveOrAppear()
	{
		audioSource.loop = false;
		audioSource.clip = null;

		if(audioSource.isPlaying)
		{
			audioSource.Stop();
			audioSource.PlayOneShot(wormClip[5]);
		}
		else
		{
			audioSource.PlayOneShot(wormClip[5]);
		}
	}

	public void ThrownWormCast()
	{
		// Looping is set before Play so the cast clip repeats.
		audioSource.loop = true;
		audioSource.clip = null;
		audioSource.clip = wormClip[6];

		if(audioSource.isPlaying)
		{
			audioSource.Stop();
			audioSource.Play();
		}
		else
		{
			audioSource.Play();
		}
	}

	public void WormDrool()
	{
		audioSource.loop = false;
		audioSource.clip = null;

		if(audioSource.isPlaying)
		{
			audioSource.Stop();
			audioSource.PlayOneShot(wormClip[7]);
		}
		else
		{
			audioSource.PlayOneShot(wormClip[7]);
		}
	}
}
