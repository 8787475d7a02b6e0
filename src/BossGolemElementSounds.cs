/*
 * Plays the first clip of elementSounds as a one-shot on the attached AudioSource, with volume and
 * mute copied every frame from the DataHandler found by tag.
 */
using UnityEngine;

public class BossGolemElementSounds : MonoBehaviour
{

	AudioSource audioSource;
	public AudioClip[] elementSounds;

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

	public void WaveSound()
	{
		audioSource.clip = elementSounds [0];audioSource.PlayOneShot (audioSource.clip);
	}

}
