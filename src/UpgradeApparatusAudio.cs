/*
 * Plays the assigned upgrade clip once on this object's AudioSource whenever EnterAppartus is
 * called.
 */
using UnityEngine;

public class UpgradeApparatusAudio : MonoBehaviour {

	AudioSource audioSource;
	public AudioClip upgradeClip;

	void Awake () {
		audioSource = GetComponent<AudioSource> ();
	}
	
	public void EnterAppartus(){
		audioSource.PlayOneShot (upgradeClip);
	}
}
