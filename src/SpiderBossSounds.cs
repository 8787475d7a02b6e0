/*
 * Plays the spider boss's sounds through one AudioSource from the spiderClips array, which needs
 * seven clips. IdleSound starts the idle clip with Play. The other methods layer one-shots and
 * replace the assigned clip, which lets the idle clip start again on a later call.
 */
using UnityEngine;

public class SpiderBossSounds : MonoBehaviour
{
    AudioSource audioSource;
    public AudioClip[] spiderClips;

    void Awake()
    {
        audioSource = GetComponent<AudioSource>();
    }

    public void IdleSound()
    {
        // Starts the idle clip only when it isn't the assigned clip and nothing is playing, so
        // repeated calls don't restart it.
        if (audioSource.clip != spiderClips[0])
        {
            if (!audioSource.isPlaying)
            {
                audioSource.clip = spiderClips[0];
                audioSource.Play();
            }
        }
    }

    public void MovementSound()
    {
        audioSource.clip = spiderClips[1];
        audioSource.PlayOneShot(audioSource.clip);
    }

    public void BitingSound()
    {
        audioSource.clip = spiderClips[2];
        audioSource.PlayOneShot(audioSource.clip);
    }

    public void RappelingSound()
    {
        audioSource.clip = spiderClips[3];
        audioSource.PlayOneShot(audioSource.clip);
    }

    public void SummonSound()
    {
        audioSource.clip = spiderClips[4];
        audioSource.PlayOneShot(audioSource.clip);
    }

    public void WeaveSound()
    {
        audioSource.clip = spiderClips[5];
        audioSource.PlayOneShot(audioSource.clip);
    }


    public void DeathSound()
    {
        audioSource.clip = spiderClips[6];
        audioSource.PlayOneShot(audioSource.clip);
    }
}
