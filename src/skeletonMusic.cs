/*
 * Plays skeleton sounds from skeletonClips by assigning indices 0 to 2 as the source clip; idle
 * and running start only when nothing is playing, while explosion always fires.
 */
using UnityEngine;

public class SkeletonMusic : MonoBehaviour
{

	//Music 
	private AudioSource audioSource;
	public AudioClip[] skeletonClips;


	// Use this for initialization
	void Awake ()
	{
		audioSource = GetComponent<AudioSource> ();
	}


	public void IdleSound ()
	{
		audioSource.clip = skeletonClips [0];
		if (!audioSource.isPlaying) {
			audioSource.PlayDelayed (0.5f);
		}
	}

	public void RunningSound ()
	{
		audioSource.clip = skeletonClips [1];
		if (!audioSource.isPlaying) {
			audioSource.PlayOneShot (audioSource.clip);
		}
	}

	public void ExplosionSound ()
	{
		audioSource.clip = skeletonClips [2];
		// PlayOneShot layers the explosion over any sound already playing.
		audioSource.PlayOneShot (audioSource.clip);
	}


}
