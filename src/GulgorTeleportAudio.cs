/*
 * Plays a teleport sound on demand through the AudioSource cached in Awake.
 */
using UnityEngine;

public class GulgorTeleportAudio : MonoBehaviour
{
    private AudioSource audioSource;
    public AudioClip tpClip;
    
    void Awake()
    {
        audioSource = GetComponent<AudioSource>();
    }
    
    public void GulgorTeleport()
    {
        audioSource.PlayOneShot(tpClip);
    }

}
