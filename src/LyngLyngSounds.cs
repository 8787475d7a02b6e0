/*
 * Plays LyngLyng's clips by fixed index: 0 intro, 1 jump, 2 eyes, 3 erratic, 4 summon and 5 death,
 * so the array needs at least six entries. The one-shot methods also store their clip in
 * audioSource.clip. ErraticSound checks that field to avoid restarting its clip, and Update clears
 * it after the erratic state ends so the sound can play again.
 */
using UnityEngine;

public class LyngLyngSounds : MonoBehaviour {

    private AudioSource audioSource;
    private Animator anim;

    public AudioClip[] lynglyngSounds;
    public int randomPlay, currentIdle;
   
    private void Awake()
    {
        audioSource = GetComponent<AudioSource>();
        anim = GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update ()
    {
        if (anim.GetCurrentAnimatorStateInfo(0).IsName("LyngLyng_Erratic"))
        {
            // The clip is cleared only past 80% of the erratic animation and after playback has
            // stopped. Without this, ErraticSound would see clip 3 still assigned and stay silent
            // the next time.
            if (anim.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.8f && audioSource.isPlaying == false && audioSource.clip == lynglyngSounds[3])
            {
                audioSource.clip = null;
                audioSource.Stop();
            }
        }
    }

    public void IntroduceLyngLyng()
    {
        audioSource.PlayOneShot(lynglyngSounds[0]);
    }

    public void JumpFromStageSound()
    {
        audioSource.clip = lynglyngSounds[1];
        audioSource.PlayOneShot(audioSource.clip);
    }

    public void EyesSound()
    {
        audioSource.clip = lynglyngSounds[2];
        audioSource.PlayOneShot(audioSource.clip);
    }

    public void ErraticSound()
    {
        // ErraticSound is likely called repeatedly while the state runs. This guard plus the
        // isPlaying check start it only once.
        if (audioSource.clip != lynglyngSounds[3])
        {
            audioSource.clip = lynglyngSounds[3];
            if(!audioSource.isPlaying)
            {
                audioSource.Play();
            }
        }
    }

    public void SummonSound()
    {
        audioSource.clip = lynglyngSounds[4];
        audioSource.PlayOneShot(audioSource.clip);
    }

    public void DeathSound()
    {
        audioSource.clip = lynglyngSounds[5];
        audioSource.PlayOneShot(audioSource.clip);
    }
}
