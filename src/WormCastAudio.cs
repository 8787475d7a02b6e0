/*
 * Plays castClip once each time the ground checker turns grounded: play latches true on landing
 * and clears only when isGrounded goes false, so staying grounded never replays the clip.
 */
using UnityEngine;

public class WormCastAudio : MonoBehaviour
{
    public bool play;
    private WormCastGroundChecker groundCheck;
    private AudioSource audioSource;
    public AudioClip castClip;

    void Awake()
    {
        groundCheck = GetComponentInChildren<WormCastGroundChecker>();
        audioSource = GetComponent<AudioSource>();
    }

    void Update()
    {
        if (groundCheck.isGrounded)
        {
            if (!play)
            {
                play = true;
                audioSource.PlayOneShot(castClip);
            }
        }
        else
        {
            play = false;
        }
    }
}
