/*
 * Plays the assigned pipe clip once on this object's AudioSource whenever PlayPipeSound is called.
 */
using UnityEngine;

public class PipeAudio : MonoBehaviour {

	AudioSource audioSource;
	public AudioClip pipeClip;

	void Awake () {
		audioSource = GetComponent<AudioSource> ();
	}

	public void PlayPipeSound(){
		audioSource.PlayOneShot (pipeClip);
	}
}
