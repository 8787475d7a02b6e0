/*
 * Plays the Sludgeketon's sound effects through one AudioSource, with each public method using a
 * fixed slot of the sludgeClip array, so the array needs at least 14 clips in that order. Awake
 * fetches the source and Start finds the DataHandler. Update then copies the stored SFX volume and
 * mute values onto the source every frame, so a settings change also reaches sounds that are
 * already playing.
 */
using UnityEngine;

public class SludgeketonSounds : MonoBehaviour
{
    AudioSource audioSource;
    public AudioClip[] sludgeClip;
    DataHandler dataHandler;

    void Awake()
    {
        audioSource = GetComponent<AudioSource>();
    }

     void Start()
    {
        // Runs in Start, after every Awake in the scene; if no object carries the tag, the lookup
        // returns null and GetComponent throws.
        dataHandler = GameObject.FindGameObjectWithTag("DataHandler").GetComponent<DataHandler>();
    }

    private void Update()
    {
        audioSource.volume = dataHandler.storedSFXvolume;
        audioSource.mute = dataHandler.storedSFXmuteValue;
    }

    public void IdleSound()
    {
        audioSource.clip = sludgeClip[0];
         // Skips the idle clip while the source reports anything playing, so repeated calls don't
         // stack copies of it.
         if (!audioSource.isPlaying)
         {
             audioSource.PlayOneShot(audioSource.clip);
         }
    }

    public void GlowSound()
    {
        audioSource.clip = sludgeClip[1];
        audioSource.PlayOneShot(audioSource.clip);
    }

    public void MediumGlowSound()
    {
        audioSource.clip = sludgeClip[2];
        audioSource.PlayOneShot(audioSource.clip);
    }

    public void PunchSound()
    {
        audioSource.clip = sludgeClip[3];
        audioSource.PlayOneShot(audioSource.clip);
    }

    public void LaserSound()
    {
        audioSource.clip = sludgeClip[4];
        // Unlike the other methods, this one uses Play, so it restarts the assigned clip from its
        // beginning instead of layering a one-shot on top.
        audioSource.Play();
    }

    public void CommandSound()
    {
        audioSource.clip = sludgeClip[5];
        audioSource.PlayOneShot(audioSource.clip);
    }

    public void StompSound()
    {
        // Plays the clip without assigning it, so audioSource.clip keeps whatever an earlier
        // method set.
        audioSource.PlayOneShot(sludgeClip[6]);
    }

    public void FastLaserSound()
    {
        audioSource.PlayOneShot(sludgeClip[7]);
    }

    public void SpitSound()
    {
        audioSource.clip = sludgeClip[8];
        audioSource.PlayOneShot(audioSource.clip);
    }

    public void SpitTravel()
    {
        audioSource.PlayOneShot(sludgeClip[9]);
    }

    public void SpitHit()
    {
        audioSource.clip = sludgeClip[10];
        audioSource.PlayOneShot(audioSource.clip);
    }

    public void SwordSwingSound()
    {
        audioSource.clip = sludgeClip[11];
        audioSource.PlayOneShot(audioSource.clip);
    }

    public void ShutdownSound()
    {
        audioSource.clip = sludgeClip[12];
        audioSource.PlayOneShot(audioSource.clip);
    }

    public void TelekinesisSound()
    {
        audioSource.clip = sludgeClip[13];
        audioSource.PlayOneShot(audioSource.clip);
    }
}
