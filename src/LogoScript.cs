/*
 * Fades the logo in, holds it, fades it out, then opens the loading scene, storing the build index
 * two past this scene as the one to load.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LogoScript : MonoBehaviour
{
    public Image logo;

    // Use this for initialization
    void Start ()
    {
        // Zero duration hides the logo at once, so the fade-in starts from transparent.
        logo.CrossFadeAlpha(0, 0, true);
        StartCoroutine(LogoUpdate());
	}

    IEnumerator LogoUpdate()
    {
        logo.CrossFadeAlpha(1, .5f, false);
        yield return new WaitForSeconds(1.5f);
        logo.CrossFadeAlpha(0, .5f, false);
        yield return new WaitForSeconds(.5f);
        PlayerPrefs.SetInt("SceneToLoad", SceneManager.GetActiveScene().buildIndex + 2);
        SceneManager.LoadScene("scene_loadingScreen");

    }
}
