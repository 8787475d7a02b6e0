using UnityEngine;

/// <summary>
/// Sounds of the mosquito foe. EnemyAttack plays the poop sound when the mosquito drops its trap.
/// </summary>
public class MosquitoSounds : MonoBehaviour
{
    AudioSource audioSource;
    public AudioClip poopClip;

    void Awake()
    {
        audioSource = GetComponent<AudioSource>();
    }

    /// <summary>
    /// true plays the clip over anything already playing; false stops the source.
    /// </summary>
    public void PoopSound(bool play)
    {
        if (play)
        {
            audioSource.PlayOneShot(poopClip);
        }
        else
        {
            audioSource.Stop();
        }
    }
}
