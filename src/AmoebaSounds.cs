/*
 * Plays amoeba clips through one AudioSource: an idle clip that starts only when nothing is
 * playing, plus two one-shot effects. amoebaSounds needs at least three clips.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class AmoebaSounds: MonoBehaviour {

    AudioSource audioSource;
    public AudioClip[] amoebaSounds;

	// Use this for initialization
	void Awake () {
        audioSource = GetComponent<AudioSource>();
	}

    public void IdleSound()
    {
        // Both branches play only when nothing is playing, so an idle call never restarts sound
        // already in progress.
        if (audioSource.clip != amoebaSounds[0])
        {
            audioSource.clip = amoebaSounds[0];
            if (!audioSource.isPlaying)
                audioSource.Play();
        }
        else
            if (!audioSource.isPlaying)
                audioSource.Play();
    }

    public void TusokSound()
    {

        audioSource.PlayOneShot(amoebaSounds[1]);        
    }

    public void OpenFire()
    {
        audioSource.PlayOneShot(amoebaSounds[2]);
    }
}
