using UnityEngine;

public class SteamSound : MonoBehaviour
{
    AudioSource audioSource; //private audio source container

    public AudioClip[] steamClips;  //clips that will be played by the code
    public int currentClip; //holds current clip to decide which one to play

    private void Awake()
    {
        audioSource = GetComponent<AudioSource>();
    }
    public void PlaySteam()
    {
        // currentClip must be a valid index into steamClips; PlayOneShot lets repeated calls
        // overlap.
        audioSource.PlayOneShot(steamClips[currentClip]);   //plays sound once when called on to do so
    }
}
