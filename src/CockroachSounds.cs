/*
 * Plays cockroach clips through one AudioSource and needs three clips. Each method first sets the
 * source's clip, so a later Play uses whichever clip was set last.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CockroachSounds: MonoBehaviour {

    AudioSource audioSource;
    public AudioClip[] cockroachSounds;

	private void Awake()
	{
        audioSource = GetComponent<AudioSource>();
	}

    public void FlyingSound()
	{
        audioSource.clip = cockroachSounds[1];
        // Play restarts the flying clip from the beginning on every call.
        audioSource.Play();        
    }

    public void IdleSound()
	{
        audioSource.clip = cockroachSounds[0];

        if (!audioSource.isPlaying)
            audioSource.PlayOneShot(audioSource.clip);        
    }

    public void BiteSound()
    {
        audioSource.clip = cockroachSounds[2];
        audioSource.PlayOneShot(audioSource.clip);
    }
}
