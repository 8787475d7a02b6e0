using UnityEngine;

/// <summary>
/// Background music on the object "OptionSoundHandler" and its children. The sources follow the
/// user's BGM volume and mute from the UserDataHandler, when the scene has one.
/// </summary>
public class BackgroundHandler : MonoBehaviour
{
    AudioSource[] backgroundMusic;
    UserDataHandler userDataHandler;

    void Awake()
    {
        backgroundMusic = GetComponentsInChildren<AudioSource>();

        if (GameObject.FindGameObjectWithTag("UserDataHandler") != null)
        {
            userDataHandler = GameObject.FindGameObjectWithTag("UserDataHandler").GetComponent<UserDataHandler>();
        }
    }

    void Update()
    {
        if (userDataHandler == null)
        {
            return;
        }

        foreach (AudioSource source in backgroundMusic)
        {
            source.volume = userDataHandler.bgmVolume;
            source.mute = userDataHandler.bgmMute;
        }
    }
}
