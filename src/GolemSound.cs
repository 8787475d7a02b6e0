/*
 * Plays golem sound clips by index from golemAudio, which needs seven clips. A hit sound plays
 * once each time the enemy's isHit turns true while it is alive. Public methods play the
 * transforming, walking, death, idle, punch and kick clips.
 */
using System.Security.Policy;
using UnityEngine;

public class GolemSound : MonoBehaviour
{
    private AudioSource audioSource;
    public AudioClip[] golemAudio;
    private Enemy enemy;
    private EnemyAttack eAttack;
    /// <summary>
    /// Set when the hit sound plays and cleared once isHit is false, so a long hit plays the sound
    /// only once.
    /// </summary>
    private bool play = false;
    private void Awake()
    {
        audioSource = GetComponent<AudioSource>();

        enemy = GetComponent<Enemy>();

        eAttack = GetComponent<EnemyAttack>();
    }

    // Update is called once per frame
    void Update()
    {
        if (enemy.health > 0)
        {
            if (enemy.isHit && !play)
            {
                play = true;
                IsHitSound();
            }

            else if (!enemy.isHit)
            {
                play = false;
            }

        }


    }

    public void TransformingSound()
    {
        //play sound when transforming

        if(!audioSource.isPlaying)
        {
            audioSource.PlayOneShot(golemAudio[0]);
        }
       

    }


    public void WalkingSound()
    {
        audioSource.PlayOneShot(golemAudio[1]);
    }

    public void DeathSound()
    {
        audioSource.PlayOneShot(golemAudio[2]);
    }


    public void Idle()
    {
        if (enemy.eState != Enemy.EnemyState.ATTACKING && enemy.eState != Enemy.EnemyState.CHASING)
        {
            audioSource.PlayOneShot(golemAudio[3]);
        }

        else
        {
            // Attacking or chasing stops whatever this source is playing instead of adding the
            // idle clip.
            audioSource.Stop();
        }

    }

    public void IsHitSound()
    {
        audioSource.PlayOneShot(golemAudio[4]);
    }

    public void PunchSound()
    {
        if (eAttack.playHittingSound == true)
        {
            audioSource.PlayOneShot(golemAudio[5]);
            // Consumes the attack's flag, so each time it is set yields one punch or kick sound.
            eAttack.playHittingSound = false;
        }
    }

    public void KickSound()
    {

        if (eAttack.playHittingSound == true)
        {
            audioSource.PlayOneShot(golemAudio[6]);
            eAttack.playHittingSound = false;
        }
    }
}
