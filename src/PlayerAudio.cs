/*
 * Plays player sound effects as one-shots on a single AudioSource, picking each clip by a fixed
 * index into playerClips. The axe shredder and hammer sounds choose a hit or a miss clip from the
 * matching child hit box's hitSomething flag, and clear that flag when they use it.
 */
using UnityEngine;

public class PlayerAudio : MonoBehaviour
{
    public AudioClip[] playerClips;
    AudioSource audioSource;
    public GameObject hitboxHandlers;
    public bool playHitEffect;
    HitBox[] hitbox;
    Player player;

    // Use this for initialization
    void Awake()
    {
        audioSource = GetComponent<AudioSource>();
        // Searches this object's own children for hit boxes. Indices 1 and 2 are read below, so
        // the axe and hammer boxes must sit there.
        hitbox = GetComponentsInChildren<HitBox>();
        player = GetComponent<Player>();
    }

    private void Start()
    {
        // Fixed volume, set once at start.
        audioSource.volume = 0.7f;
    }

    public void JumpSound()
    {
        // The clip is stored on the source only to be passed to PlayOneShot, which lets sounds
        // already playing continue.
        audioSource.clip = playerClips[1];
        audioSource.PlayOneShot(audioSource.clip);
    }

    public void WalkSound()
    {
        audioSource.clip = playerClips[0];
        audioSource.PlayOneShot(audioSource.clip);
    }


    public void AttackSound()
    {
        audioSource.clip = playerClips[2];
        audioSource.PlayOneShot(audioSource.clip);
    }

    public void LandingSound()
    {
        audioSource.clip = playerClips[3];
        audioSource.PlayOneShot(audioSource.clip);
    }

    public void DeathSound()
    {
        audioSource.clip = playerClips[4];
        audioSource.PlayOneShot(audioSource.clip);
    }

    //Axe attack sfx
    public void AxeAttack1Sound()
    {
        audioSource.clip = playerClips[5];
        audioSource.PlayOneShot(audioSource.clip);
    }

    public void AxeAttack2Sound()
    {
        audioSource.clip = playerClips[6];
        audioSource.PlayOneShot(audioSource.clip);
    }

    public void AxeShredderSound()
    {
        // A recorded hit plays clip 10 and clears the flag, so the next swing gets the miss clip 7
        // unless it hits again.
        if (hitbox[1].hitSomething)
        {
            hitbox[1].hitSomething = false;
            audioSource.clip = playerClips[10];
            audioSource.PlayOneShot(audioSource.clip);
        }
        else if (!hitbox[1].hitSomething)
        {
            audioSource.clip = playerClips[7];
            audioSource.PlayOneShot(audioSource.clip);
        }
    }

    public void AxeGuillotineSound()
    {
        audioSource.clip = playerClips[8];
        audioSource.PlayOneShot(audioSource.clip);
    }

    //hammer
    public void HammerSound()
    {
        if (hitbox[2].hitSomething)
        {
            hitbox[2].hitSomething = false;
            audioSource.clip = playerClips[9];
            audioSource.PlayOneShot(audioSource.clip);
        }
        else if (!hitbox[2].hitSomething)
        {
            // A miss uses clip 6, the same clip as AxeAttack2Sound.
            audioSource.clip = playerClips[6];
            audioSource.PlayOneShot(audioSource.clip);
        }
    }

    public void PorcuspikeSound()
    {
        audioSource.clip = playerClips[12];
        audioSource.PlayOneShot(audioSource.clip);
    }

    public void WaveSound()
    {
        audioSource.clip = playerClips[11];
        audioSource.PlayOneShot(audioSource.clip);
    }

    public void OnLadderSound()
    {
        // Plays only while the player is in the TRANSITIONING state.
        if (player.pstate == Player.PlayerStates.TRANSITIONING)
        {
            audioSource.clip = playerClips[13];
            audioSource.PlayOneShot(audioSource.clip);
        }
    }
    public void FallsOnWater()
    {
        audioSource.clip = playerClips[14];
        audioSource.PlayOneShot(audioSource.clip);
    }
}
