using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Background music on the object "OptionSoundHandler" and its children. In a scene with the in-game
/// options panel, the sources follow its BGM slider and mute toggle, which are stored in the
/// DataHandler; elsewhere they follow the user's BGM volume and mute from the UserDataHandler, when
/// the scene has one.
/// </summary>
public class BackgroundHandler : MonoBehaviour
{
    AudioSource[] backgroundMusic;
    UserDataHandler userDataHandler;
    DataHandler dataHandler;
    Slider slider;
    Toggle toggle;

    float musicVolume;
    bool isMutePressed;

    void Awake()
    {
        backgroundMusic = GetComponentsInChildren<AudioSource>();

        if (GameObject.FindGameObjectWithTag("UserDataHandler") != null)
        {
            userDataHandler = GameObject.FindGameObjectWithTag("UserDataHandler").GetComponent<UserDataHandler>();
        }

        if (GameObject.FindGameObjectWithTag("Canvas_InGameUI") != null)
        {
            dataHandler = GameObject.FindGameObjectWithTag("DataHandler").GetComponent<DataHandler>();

            // The BGM holder stands just before the SFX holder that SlimeTokenAudio reads.
            GameObject bgmHolder = GameObject.FindGameObjectWithTag("Canvas_InGameUI").transform.GetChild(0).GetChild(0).GetChild(0).gameObject;
            slider = bgmHolder.transform.GetChild(0).GetComponent<Slider>();
            toggle = slider.transform.GetChild(3).GetComponent<Toggle>();
        }
    }

    void Start()
    {
        if (slider != null)
        {
            musicVolume = dataHandler.storedBGMvolume;
            slider.value = musicVolume;
            toggle.isOn = dataHandler.storedBGMmuteValue;
        }
    }

    void Update()
    {
        if (slider != null)
        {
            BGMController();
            return;
        }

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

    /// <summary>
    /// Muted, the slider is forced to 0 and locked while the volume set before muting stays stored;
    /// unmuted, that volume comes back and the slider sets it.
    /// </summary>
    void BGMController()
    {
        if (toggle.isOn)
        {
            isMutePressed = true;
            slider.value = 0;
            slider.interactable = false;
        }
        else
        {
            slider.interactable = true;
            if (isMutePressed)
            {
                isMutePressed = false;
                slider.value = musicVolume;
            }
            musicVolume = slider.value;
        }

        dataHandler.storedBGMvolume = musicVolume;
        dataHandler.storedBGMmuteValue = toggle.isOn;

        foreach (AudioSource source in backgroundMusic)
        {
            source.volume = slider.value;
            source.mute = toggle.isOn;
        }
    }
}
