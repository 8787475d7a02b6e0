/*
 * Plays spider sounds through the object's AudioSource: the crawling clip only when the source is
 * silent, and the walking and attack clips on every call. The attack sound also sets EnemyAttack's
 * playHittingSound flag to false.
 */
using UnityEngine;

public class SpiderAudio : MonoBehaviour
{
    AudioSource audioSource;
    public AudioClip[] spiderSound;
    EnemyAttack eAttack;
    void Awake()
    {
        
        audioSource = GetComponent<AudioSource>();
        eAttack = GetComponent<EnemyAttack>();
    }

    public void CrawlingSound()
    {
        if (!audioSource.isPlaying)
        {
            
            audioSource.PlayOneShot(spiderSound[0]);
        }
    }

    public void WalkingSound()
    {
        audioSource.PlayOneShot(spiderSound[1]);
    }
    public void AttackSound()
    {
        if(eAttack.playHittingSound)
        {
            eAttack.playHittingSound = false;
        }
        audioSource.PlayOneShot(spiderSound[2]);
    }

}
