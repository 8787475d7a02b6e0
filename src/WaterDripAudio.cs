/*
 * Plays one drip sound on this object's AudioSource per call.
 */
using UnityEngine;

public class WaterDripAudio : MonoBehaviour
{
    AudioSource audioSource;

    public AudioClip waterDrip;

    private void Awake()
    {
        audioSource = GetComponent<AudioSource>();
    }
    public void PlayDrip()
    {
        // PlayOneShot lets repeated drips overlap.
        audioSource.PlayOneShot(waterDrip);
    }
}
