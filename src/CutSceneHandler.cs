/*
 * Runs the intro cutscene: fades six actor sprites in, then shows the dialog box and waits until
 * TextImport reports done or the player skips. Either way, Fade empties the canvas group and loads
 * the loading scene, storing the next build index in PlayerPrefs under "SceneToLoad". The new-game
 * counter on UserDataHandler decides whether the skip button is offered.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.IO;

public class CutSceneHandler : MonoBehaviour
{
    TextImport textImporter;

    public CanvasGroup canvasGroup;
    public SpriteRenderer[] actorObjects;
    public GameObject dialogBox, skipText;
    public Animator gulgorObject;

    public float duration;
    public float fadeSpeed;
    /// <summary>
    /// Endpoints of the SmoothStep fade; minimum defaults to 0.
    /// </summary>
    float minimum;
    float maximum = 1f;
    public float alphaLevel;
    float startTime;

    bool onGoingUpdate;
    bool skip;

    string path;

    public UserData user = new UserData();
    string userData;

    DirectoryInfo dir;

    public ScreenFader screenFader;

    Button skipBtn;
    int numberOfNewGame;

    UserDataHandler userDataHandler;

    private void Awake()
    {
        userDataHandler = GameObject.FindGameObjectWithTag("UserDataHandler").GetComponent<UserDataHandler>();

        textImporter = GameObject.Find("TextHandler").GetComponent<TextImport>();
        skipBtn = skipText.GetComponent<Button>();
    }

    // Start is called before the first frame update
    void Start()
    {
        // The intro opens every new game, so each one is counted here.
        numberOfNewGame = ++userDataHandler.numberOfNewGame;

        skip = false;

        alphaLevel = 0f;
        // The fade-in measures its elapsed time from this moment.
        startTime = Time.time;
        onGoingUpdate = false;

        dialogBox.SetActive(false);

        // Every actor starts as fully transparent white.
        foreach (SpriteRenderer renderer in actorObjects){
            renderer.color = new Color(1,1,1,0);
        }

        StartCoroutine(UpdateCutScene());
    }

    IEnumerator UpdateCutScene(){

        while (alphaLevel < 1f)
        {
            // e.g. duration 2 with 1 second elapsed gives t 0.5 and alpha 0.5; SmoothStep clamps
            // t, so alpha reaches exactly 1 and the loop ends.
            float t = (Time.time - startTime) / duration;
            alphaLevel = Mathf.SmoothStep(minimum, maximum, t);

            // Indexes 0 to 5 directly, so actorObjects needs at least six entries, while Start
            // clears however many there are.
            actorObjects[0].color = new Color(1, 1, 1, alphaLevel);
            actorObjects[1].color = new Color(1, 1, 1, alphaLevel);
            actorObjects[2].color = new Color(1, 1, 1, alphaLevel);
            actorObjects[3].color = new Color(1, 1, 1, alphaLevel);
            actorObjects[4].color = new Color(1, 1, 1, alphaLevel);
            actorObjects[5].color = new Color(1, 1, 1, alphaLevel);

            yield return null;
        }

        yield return new WaitForSeconds(1);
        dialogBox.SetActive(true);

        // Skip is offered only from the second new game onward, because Start has already
        // incremented the counter.
        if (numberOfNewGame > 1)
        {
            skipText.SetActive(true);
        }

        else
        {
            skipText.SetActive(false);
        }

        gulgorObject.SetTrigger("playThis");

        startTime = Time.time;
        onGoingUpdate = true;

        // Polled every frame; a skip marks TextImport done, while a normal finish also starts the
        // screen fade-in.
        while (onGoingUpdate)
        {
            if (skip) {
                StartCoroutine(Fade());
                textImporter.done = true;
                onGoingUpdate = false;
            }

            else if(textImporter.done){
                screenFader.FadeIN();
                StartCoroutine(Fade());
                onGoingUpdate = false;
            }

            yield return null;
        }
    }


    /// <summary>
    /// Called from the skip button; disabling the button stops further presses from doing anything.
    /// </summary>
    public void SkipThis(){
        skip = true;
        skipBtn.interactable = false;
    }

    IEnumerator Fade(){

        while (canvasGroup.alpha > 0){
            // Alpha falls by fadeSpeed per second; the scene load follows once it reaches 0.
            canvasGroup.alpha -= Time.deltaTime * fadeSpeed;
            yield return null;
        }

        if (canvasGroup.alpha <= 0){
            PlayerPrefs.SetInt("SceneToLoad", SceneManager.GetActiveScene().buildIndex + 1);
            SceneManager.LoadScene("scene_loadingScreen");
        }
    }
}
