/*
 * Plays a pickup sound when tokens from one slime burst are collected and destroys itself once no
 * unpicked tokens remain. It also keeps the sound-effect slider and mute toggle in step with
 * DataHandler. SlimeTokenBehavior creates this object, adds each spawned token to numberOfTokens
 * and slimesDropped, and sets destroy when its particles die. Only then are the pickup components
 * cached. Each frame AliveChecker turns isPicked flags into decrements, which Update compares with
 * tempSlimeCount.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class SlimeTokenAudio : MonoBehaviour
{
    AudioSource audioSource;
    public AudioClip tokenClip;

    public int numberOfTokens;

    public SlimeTokenBehavior instantiator;
    public SlimeTokenPickupBehavior[] slimePickUpBehavior;

    public List<GameObject> slimesDropped = new List<GameObject>();

    private GameObject canvasInGameUI,sfxHolder;
    private Slider slider;
    private Toggle toggle;

    private DataHandler dataHandler;

    float soundEffectVolume;
    bool isMute;

    private bool storeLastData, isMutePressed;
    public bool notSet;

    public int tempSlimeCount;
    bool destroy;

    void Awake()
    {
        audioSource = GetComponent<AudioSource>();

        dataHandler = GameObject.FindGameObjectWithTag("DataHandler").GetComponent<DataHandler>();

        if (GameObject.FindGameObjectWithTag("Canvas_InGameUI") != null)
        {
            canvasInGameUI = GameObject.FindGameObjectWithTag("Canvas_InGameUI");

            // Depends on the UI layout: the SFX holder is child 1 of child 0 of child 0 of the
            // canvas, the slider its first child and the toggle the slider's fourth child.
            sfxHolder = canvasInGameUI.transform.GetChild(0).transform.GetChild(0).transform.GetChild(1).gameObject;
            slider = sfxHolder.transform.GetChild(0).GetComponent<Slider>();
            toggle = slider.transform.GetChild(3).GetComponent<Toggle>();
        }
    }
    void Start()
    {
        audioSource.clip = tokenClip;

        soundEffectVolume = dataHandler.storedSFXvolume;
        isMute = dataHandler.storedSFXmuteValue;


        if (slider != null && toggle != null)
        {
            slider.value = soundEffectVolume;

            if (!isMute)
            {
                toggle.isOn = false;
            }
            else if (isMute)
            {
                toggle.isOn = true;
            }
        }



    }


    // Update is called once per frame
    void Update()
    {
#region Token cache
        // Waiting for the burst to end means every dropped token is already in slimesDropped;
        // notSet makes the caching run once, and tempSlimeCount starts from the final token count.
        if ( instantiator.destroy && notSet == false)
        {
            notSet = true;
            slimePickUpBehavior = new SlimeTokenPickupBehavior[slimesDropped.Count];
            for (int i = 0; i < slimesDropped.Count; i++)
            {
                slimePickUpBehavior[i] = slimesDropped[i].transform.GetChild(0).GetComponentInChildren<SlimeTokenPickupBehavior>();
            }

            tempSlimeCount = numberOfTokens;
        }
#endregion

#region Pickup sound
        if (slider != null && toggle != null)
        {
            SFXController(audioSource, slider, toggle);
        }
        AliveChecker();

        // A drop below the last seen count means pickups happened, and one sound plays for that
        // frame; e.g. 5 to 3 gives one sound and sets tempSlimeCount to 3. It is skipped while the
        // clip is playing.
        if (tempSlimeCount > numberOfTokens && tempSlimeCount != 0)
        {
            tempSlimeCount = numberOfTokens;
            if (audioSource.isPlaying == false)
            {
                audioSource.PlayOneShot(audioSource.clip);
            }
        }
        else if (notSet == true && tempSlimeCount == 0)
        {
            // With every token picked, the object goes half a second later once no clip is
            // playing; destroy keeps Destroy from being queued twice.
            if (audioSource.isPlaying == false && destroy == false)
            {
                destroy = true;
                Destroy(gameObject, .5f);
            }
        }

        #endregion

    }

    void AliveChecker()
    {
        for (int i = 0; i < slimePickUpBehavior.Length; i++)
        {
            // Clearing isPicked consumes the flag, so each pickup lowers numberOfTokens only once.
            if (slimePickUpBehavior[i].isPicked == true)
            {
                slimePickUpBehavior[i].isPicked = false;
                numberOfTokens--;
            }
        }
    }
    #region sfxController
    /// <summary>
    /// With the toggle on, the first frame stores the pre-mute volume from soundEffectVolume, and
    /// later frames lock the slider and store the mute state. With it off, the slider is unlocked,
    /// restored if it was muted, and saved as the volume each frame; e.g. at 0.6, muting sets the
    /// slider to 0 but keeps 0.6, and unmuting restores 0.6.
    /// </summary>
    void SFXController(AudioSource source, Slider slider, Toggle toggle)
    {
        if (toggle.isOn == true)
        {

            source.mute = true;
            slider.value = 0;
            source.volume = slider.value;

            if (storeLastData == false)
            {
                storeLastData = true;
                dataHandler.storedSFXvolume = soundEffectVolume;
            }
            else if (storeLastData == true)
            {
                slider.interactable = false;
                isMutePressed = true;
                isMute = true;
                dataHandler.storedSFXmuteValue = isMute;
            }
        }
        else if (toggle.isOn == false)
        {
            slider.interactable = true;
            storeLastData = false;
            source.mute = false;

            if (isMutePressed == true)
            {
                isMutePressed = false;
                slider.value = soundEffectVolume;
                isMute = false;
                dataHandler.storedSFXmuteValue = isMute;
            }

            dataHandler.storedSFXvolume = slider.value; ;
            soundEffectVolume = dataHandler.storedSFXvolume;

            source.volume = slider.value;

        }
    }
    #endregion
}
