/*
 * Reads two volume levels and two mute flags from PlayerPrefs in Awake, writing defaults for any
 * missing key, and keeps them in public fields. Update pushes those fields into the
 * UserDataHandler found by tag, and OnDestroy writes them back under the same keys. Start hides
 * the skip button when the handler's new-game count is exactly 1 and shows it otherwise. Awake
 * must run first, because Start and Update both use the handler it looks up.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the audio settings, loaded from and stored to PlayerPrefs, and copies them into the shared
/// user-data object every frame.
/// </summary>
public class DataHandler : MonoBehaviour
{
    public float storedBGMvolume;
    public bool storedBGMmuteValue;
    public float storedSFXvolume;
    public bool storedSFXmuteValue;
    public GameObject skipButton;

    private UserDataHandler userDataHandler;
    private string path;
    private string userData;
    private DirectoryInfo dir;
    /// <summary>
    /// These key names are used both for reading in Awake and for writing in OnDestroy, so renaming
    /// one moves where that setting is stored.
    /// </summary>
    private string BGMvolume = "BGMvolume";
    private string SFXvolume = "SFXvolume";
    private string BGMmute = "BGMmute";
    private string SFXmute = "SFXmute";
    private int numberOfNewGame;

    public bool updateValue;

    private void Awake()
    {
        userDataHandler = GameObject.FindGameObjectWithTag("UserDataHandler").GetComponent<UserDataHandler>();
        // A missing key yields 1 and is written at once, so a first run starts at full volume. The
        // incoming field value is replaced in both branches.
        storedBGMvolume = VolumeChecker(BGMvolume, storedBGMvolume);
        storedSFXvolume = VolumeChecker(SFXvolume, storedSFXvolume);
        // Mute flags are stored as ints. Only a stored 1 reads as muted, and any other value reads
        // as not muted.
        storedBGMmuteValue = MuteChecker(BGMmute, 0) == 1;
        storedSFXmuteValue = MuteChecker(SFXmute, 0) == 1;
    }

    // Use this for initialization
    void Start()
    {
        numberOfNewGame = userDataHandler.numberOfNewGame;
        if (skipButton != null)
        {
            if (numberOfNewGame.Equals(1))
            {
                skipButton.SetActive(false);
            }
            else
            {
                skipButton.SetActive(true);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        // The copy runs every frame rather than on change, so any edit to these public fields
        // reaches the handler by the next frame.
        userDataHandler.sfxVolume = storedSFXvolume;
        userDataHandler.bgmVolume = storedBGMvolume;
        userDataHandler.sfxMute = storedSFXmuteValue;
        userDataHandler.bgmMute = storedBGMmuteValue;
    }

    void OnDestroy()
    {
        // The defaults seeded in Awake are already in PlayerPrefs. Changes made after Awake are
        // written here only when the object is destroyed.
        PlayerPrefs.SetFloat(BGMvolume, storedBGMvolume);
        PlayerPrefs.SetFloat(SFXvolume, storedSFXvolume);
        PlayerPrefs.SetInt(BGMmute, storedBGMmuteValue ? 1 : 0);
        PlayerPrefs.SetInt(SFXmute, storedSFXmuteValue ? 1 : 0);
    }

    private float VolumeChecker(string prefs, float volume)
    {
        if (PlayerPrefs.HasKey(prefs))
        {
            volume = PlayerPrefs.GetFloat(prefs);
        }
        else if (!PlayerPrefs.HasKey(prefs))
        {
            Debug.Log("in here");
            volume = 1;
            PlayerPrefs.SetFloat(prefs, volume);
        }

        return volume;
    }

    /// <summary>
    /// Works like VolumeChecker but for ints. An absent key gets 0 (not muted) and is written, and
    /// the muteIsOn argument is replaced either way.
    /// </summary>
    private int MuteChecker(string prefs, int muteIsOn)
    {
        if (PlayerPrefs.HasKey(prefs))
        {
            muteIsOn = PlayerPrefs.GetInt(prefs);
        }
        else if (!PlayerPrefs.HasKey(prefs))
        {
            muteIsOn = 0;
            PlayerPrefs.SetInt(prefs, muteIsOn);
        }

        return muteIsOn;
    }
}
