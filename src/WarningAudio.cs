/*
 * Plays a warning clip on this object's AudioSource when asked.
 */
using UnityEngine;

public class WarningAudio : MonoBehaviour
{
    AudioSource audioSource;

    public AudioClip[] warningClips;

    private void Awake()
    {
        audioSource = GetComponent<AudioSource>();
    }
    public void InsufficientEnergy()
    {
        // Always plays the first clip, so the array needs at least one.
        audioSource.PlayOneShot(warningClips[0]);
    }
}
