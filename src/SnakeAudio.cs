/*
 * Plays snake sounds on the object's AudioSource: clip 0 for walking only when nothing is playing,
 * and clip 1 for the tail whip and clip 2 for the bite on every call. Each attack sound first sets
 * EnemyAttack's playHittingSound flag to false.
 */
using UnityEngine;

public class SnakeAudio : MonoBehaviour
{
    AudioSource audioSource;
    public AudioClip[] snakeClip;
    EnemyAttack eAttack;
    void Awake()
    {
        audioSource = GetComponent<AudioSource>();
        eAttack = GetComponent<EnemyAttack>();
    }

    public void WalkingSound()
    {
        if (!audioSource.isPlaying)
        {
            audioSource.PlayOneShot(snakeClip[0]);
        }
    }
    public void TailWhipAttack()
    {
        if (eAttack.playHittingSound)
        {
            eAttack.playHittingSound = false;
        }
        audioSource.PlayOneShot(snakeClip[1]);
    }

    public void BiteAttack()
    {
        if (eAttack.playHittingSound)
        {
            eAttack.playHittingSound = false;
        }
        audioSource.PlayOneShot(snakeClip[2]);
    }
}
