using UnityEngine;

public class DoorAudio : MonoBehaviour
{
    private AudioSource audioSource; // reference to (hopefully) an Audiosource
    public AudioClip doorClip; // the sound you want to play

    void Awake()
    {
        // Finding an Audiosource attached to the door and assiging it
        audioSource = GetComponent<AudioSource>();
    }

    // the method that you want to call to play the sound
    public void DoorSound()
    {
        // PlayOneShot layers this clip over anything already playing instead of restarting the
        // source.
        audioSource.PlayOneShot (doorClip);
    }
}
