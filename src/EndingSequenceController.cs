/*
 * Plays the ending music through the shared 'backgroundMusic' source, using the volume and mute
 * settings from UserDataHandler, and starts it after musicDelay seconds. StartFadeToCredits fades
 * a UI image in while fading the music out. It then sets the ending flag for
 * DisplaySaveController, stores creditsNumber under SceneToLoad and loads the loading screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class EndingSequenceController : MonoBehaviour
{
    public AudioClip bgmMusic;
    private AudioSource bgmSource;
    private UserDataHandler userDataHandler;
    public float musicDelay;
    public int creditsNumber;

    public Image faderImage;

    private bool startToFade;

    void Awake()
    {
        userDataHandler = GameObject.FindGameObjectWithTag("UserDataHandler").GetComponent<UserDataHandler>();
        bgmSource = GameObject.Find("backgroundMusic").GetComponent<AudioSource>();
    }

    // Use this for initialization
    void Start()
    {
        bgmSource.clip = bgmMusic;
        bgmSource.volume = userDataHandler.bgmVolume;

        if(userDataHandler.bgmMute == true)
        {
            bgmSource.mute = true;
        }
        else
        {
            bgmSource.mute = false;
        }

        bgmSource.PlayDelayed(musicDelay);
    }

    public void StartFadeToCredits()
    {
        StartCoroutine(FadeToCredits());
    }

    IEnumerator FadeToCredits()
    {
        // Alpha and volume both change by deltaTime/5 per frame, so going from alpha 0 and volume
        // 1 takes about 5 seconds. The loop runs until both have finished, so a lower starting
        // volume does not end the fade before the image is opaque.
        while(faderImage.color.a < 1.0f || bgmSource.volume > 0)
        {
            faderImage.color = new Color(faderImage.color.r, faderImage.color.g, faderImage.color.b, faderImage.color.a + Time.deltaTime / 5);
            bgmSource.volume -= Time.deltaTime / 5;
            yield return null;
        }

        DisplaySaveController.endingSequence = true;

        PlayerPrefs.SetInt("SceneToLoad", creditsNumber);
        SceneManager.LoadScene("scene_loadingScreen");
        yield return null;
    }

}
