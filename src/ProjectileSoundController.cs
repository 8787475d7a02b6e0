/*
 * Keeps this AudioSource's volume and mute in step with the values stored on the DataHandler,
 * re-reading them every frame so setting changes apply at once.
 */
using UnityEngine;

public class ProjectileSoundController : MonoBehaviour
{
    GameObject canvasInGameUI;
    GameObject sfxHolder;

    public float soundEffectVolume;
    bool isMute;

    AudioSource audioSource;
    bool isMutePressed;
    bool storeLastData;

    DataHandler dataHandler;

	// Use this for initialization
	void Awake ()
    {
        audioSource = GetComponent<AudioSource> ();
        dataHandler = GameObject.FindGameObjectWithTag ("DataHandler").GetComponent<DataHandler> ();
    }

    void Start ()
    {
        // These copies are taken once and not refreshed; Update reads the DataHandler directly.
        soundEffectVolume = dataHandler.storedSFXvolume;
        isMute = dataHandler.storedSFXmuteValue;
    }
	
	// Update is called once per frame
	void Update ()
    {
        audioSource.volume = dataHandler.storedSFXvolume;
        audioSource.mute = dataHandler.storedSFXmuteValue;
    }
}
