/*
 * Plays the snake boss's sounds through one AudioSource from the snakeClip array, which needs nine
 * clips indexed 0 to 8. Short effects are layered with PlayOneShot. The charging, charge and wind
 * clips are instead assigned as the source's main clip and started with Play, but only when the
 * source is idle.
 */
using UnityEngine;

public class SnakeBossSounds : MonoBehaviour
{
    AudioSource audioSource;
    public AudioClip[] snakeClip;

    void Awake()
    {
        audioSource = GetComponent<AudioSource>();
    }

    public void IdleSound()
    {
        audioSource.clip = snakeClip[0];
        audioSource.PlayOneShot(audioSource.clip);
    }

    public void BiteSound()
    {

        // While wind is the assigned clip, the bite is layered on top without replacing it, so
        // WindSound's check still sees wind and does not restart it.
        if (audioSource.clip != snakeClip[7])
        {
            audioSource.clip = snakeClip[2];
            audioSource.PlayOneShot(audioSource.clip);
        }else{
            audioSource.PlayOneShot(snakeClip[2]);
        }
    }

    public void TailWhipSound()
    {
        audioSource.clip = snakeClip[1];
        audioSource.PlayOneShot(audioSource.clip);
    }

    public void ChargingSound()
    {
        // Does nothing while the charging clip is already assigned. If another sound is playing,
        // the clip is swapped in but not started.
        if (audioSource.clip != snakeClip[4])
        {
            audioSource.clip = snakeClip[4]; 
            if (!audioSource.isPlaying)
            {
                 audioSource.Play();
            }
        }
    }

    public void SpraySound()
    {
        audioSource.clip = snakeClip[3];
        audioSource.PlayOneShot(audioSource.clip);
    }

    public void ChargeSound()
    {
        if (audioSource.clip != snakeClip[5])
        {
            audioSource.clip = snakeClip[5];
            if (!audioSource.isPlaying)
            {
                audioSource.Play();
            }
        }
    }

    public void StabSound()
    {
        audioSource.clip = snakeClip[6];
        audioSource.PlayOneShot(audioSource.clip);
    }

    public void WindSound()
    {
        if (audioSource.clip != snakeClip[7])
        {
            audioSource.clip = snakeClip[7];
            if (!audioSource.isPlaying)
            {
                audioSource.Play();
            }
        }
    }

    public void SpitSound()
    {
        audioSource.clip = snakeClip[8];
        audioSource.PlayOneShot(audioSource.clip);
    }
}
