/*
 * Plays a clip as a one-shot on this object's AudioSource, adding an AudioSource in Awake if none
 * exists.
 */
using UnityEngine;

public class ProjectileSound : MonoBehaviour
{
    AudioSource audioSource;

    public AudioClip clip;

    void Awake ()
    {
        audioSource = GetComponent<AudioSource> ();
        if (audioSource == null) {
            audioSource = gameObject.AddComponent<AudioSource> ();
        }
    }

    public void PlayOneShotSound ()
    {
        audioSource.PlayOneShot (clip);
    }
}
