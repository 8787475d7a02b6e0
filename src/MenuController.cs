/*
 * Runs the splash sequence, then loads build index 2. A coroutine polls the big splash's
 * animation, but only if isPlaying is true when Start runs it; once normalizedTime passes 2 it
 * swaps to the small splash, fades it out over timer seconds and loads the scene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MenuController : MonoBehaviour {

    public Image splash;
    public Image splashScreenBig;
    public bool isPlaying = false;

    [SerializeField]
    private float timer;
    // Use this for initialization
    void Start () {
        StartCoroutine(MainMenuControl());
        splash.gameObject.SetActive(false);
    }

    IEnumerator MainMenuControl()
    {
        while (isPlaying)
        {
            // normalizedTime counts whole plays of the state, so above 2 means more than two full
            // plays.
            if (splashScreenBig.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime > 2f)
            {
                splashScreenBig.gameObject.SetActive(false);
                splash.gameObject.SetActive(true);
                splash.CrossFadeAlpha(0, timer, false);
                yield return new WaitForSeconds(timer);
                splash.gameObject.SetActive(false);
                isPlaying = false;
                SceneManager.LoadScene(2);
            }
            yield return null;
        }
    }
}
