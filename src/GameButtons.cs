/*
 * Drives the main menu. In Update, a click sets gulgor.shouldMove and mainCamera.move, then the
 * first title sprites fade out over one second and the main title images fade in over the next.
 * When ContextChanger.noTransition is set, the intro is skipped by placing the camera and gulgor
 * at their end points and showing the main title at once. The button handlers toggle the options
 * and exit panels. The scene-changing buttons fade the canvas out in a coroutine, store a scene
 * number under SceneToLoad and load the loading screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.IO;

public class GameButtons : MonoBehaviour
{
    public CanvasGroup currentCanvas;
    public float fadeSpeed;

    public GameObject optionPanel;
    public GameObject exitPanel;
    public GameObject mainmenuPanel;

    public Button[] mainbuttons;
    public Button optionButton;

    public SpriteRenderer[] firstTitle;
    public Text tapToContinue;
    public Image[] mainTitle;

    public GulgorMainMover gulgor;
    public MainMenuCamera mainCamera;

    public Transform movepoint;
    public Transform pointA;
    public GameObject login;

    public bool hasPressedPlay;

    private bool shouldFade;
    private bool gulgornewpos;
    private bool goToTest;

    private float currentTime, mainTitleTime;

    private Animator mainPanelAnim;

    void Awake()
    {
        mainPanelAnim = mainmenuPanel.GetComponent<Animator>();
    }

    // Use this for initialization
    void Start()
    {
        currentTime = 0;
        mainTitleTime = 0;
        // Resetting this static flag makes a DisplaySaveController in a later scene disable itself
        // unless the ending sets the flag again.
        DisplaySaveController.endingSequence = false;
    }

    // Update is called once per frame
    void Update()
    {
        // While noTransition is true, the else branch re-applies the end state every frame,
        // including pinning the camera at movepoint.
        if (!ContextChanger.noTransition)
        {
            if (Input.GetMouseButtonDown(0))
            {
                gulgor.shouldMove = true;
            }

            // This check is separate from the click, so the fade also starts when shouldMove was
            // already true before this frame. shouldFade is never cleared here.
            if (gulgor.shouldMove)
            {
                shouldFade = true;
                tapToContinue.gameObject.SetActive(false);
                mainCamera.move = true;
            }

            if (shouldFade)
            {
                // Only the first sprite's alpha decides the phase, which works because Fader gives
                // every first-title sprite the same alpha. currentTime and mainTitleTime count the
                // seconds within each phase.
                if (firstTitle[0].color.a > 0)
                {
                    currentTime += Time.deltaTime;

                    for (int i = 0; i < firstTitle.Length; i++)
                    {
                        firstTitle[i].color = Fader(firstTitle[i].color, currentTime);
                    }
                }
                else
                {

                    mainTitleTime += Time.deltaTime;
                    mainTitle[0].color = Shower(mainTitle[0].color, mainTitleTime);
                    mainTitle[1].color = Shower(mainTitle[1].color, mainTitleTime);
                }
            }
        }
        else
        {
            gulgor.shouldMove = true;
            mainCamera.transform.position = movepoint.position;

            // gulgornewpos makes the jump to pointA happen only once, so gulgor can move on from
            // there.
            if (!gulgornewpos)
            {
                gulgornewpos = true;
                gulgor.gameObject.transform.position = pointA.position;
            }

            tapToContinue.gameObject.SetActive(false);
            firstTitle[0].gameObject.SetActive(false);
            firstTitle[1].gameObject.SetActive(false);
            mainTitle[0].color = new Color(1f, 1f, 1f, 1f);
            mainTitle[1].color = new Color(1f, 1f, 1f, 1f);
        }

        // goToTest lets the T key start the test-scene load at most once per instance.
        if (Input.GetKeyDown(KeyCode.T))
        {
            if (!goToTest)
            {
                goToTest = true;
                PressedTestButton();
            }
        }
    }

    private Color Fader(Color color, float elapsedTime)
    {
        // Alpha falls linearly from 1 at 0 seconds to 0 at 1 second and goes negative after that,
        // which ends the fade phase in Update. The incoming color is ignored and the tint is
        // forced to white.
        var alpha = 1 - elapsedTime / 1;
        color = new Color(1f, 1f, 1f, alpha);

        return color;
    }

    private Color Shower(Color color, float elapsedTime)
    {
        // Alpha rises from 0 to 1 over one second and is clamped at 1. For example, 0.25 seconds
        // gives alpha 0.25.
        var alpha = elapsedTime / 1;
        color = new Color(1f, 1f, 1f, Mathf.Clamp(alpha, 0f, 1f));


        return color;
    }
    public void NewGame()
    {
        // An empty dataPath is what this menu stores for a new game, while ContinueFade stores the
        // autosave path instead.
        PlayerPrefs.SetString("dataPath", string.Empty);
    }

    /// <summary>
    /// Each scene-changing handler follows the same order: set hasPressedPlay, start its fade
    /// coroutine, then reset currentTime, which only matters to the title fade in Update.
    /// </summary>
    public void PressedStartButton()
    {
        hasPressedPlay = true;
        StartCoroutine(Fade());

        currentTime = 0;
    }

    public void PressedStartEndlessButton()
    {
        hasPressedPlay = true;
        StartCoroutine(FadeIntoEndless());

        currentTime = 0;
    }

    public void PressedCreditsButton ()
    {

        hasPressedPlay = true;
        StartCoroutine(FadeIntoCredits());

        currentTime = 0;
    }

    public void ContinueFromLastSave()
    {
        hasPressedPlay = true;
        StartCoroutine(ContinueFade());

        currentTime = 0;
    }

    public void PressedTestButton()
    {
        hasPressedPlay = true;
        StartCoroutine(FadeTestScene());

        currentTime = 0;
    }

    /// <summary>
    /// Toggles on whether the options panel is active. Opening disables the main buttons and sets
    /// moveLeft; closing reverses both. optionButton is interactable while the panel is open and
    /// not interactable after it closes.
    /// </summary>
    public void OptionButton()
    {
        if (optionPanel.activeInHierarchy)
        {
            optionPanel.SetActive(false);

            mainPanelAnim.SetBool("moveLeft", false);
            optionButton.interactable = false;
            Enabler(mainbuttons);
        }
        else
        {
            optionButton.interactable = true;
            optionPanel.SetActive(true);
            Disabler(mainbuttons);

            mainPanelAnim.SetBool("moveLeft", true);
        }
    }

    /// <summary>
    /// Not a toggle. No undoes each step taken here.
    /// </summary>
    public void ExitButton()
    {
        Disabler(mainbuttons);

        mainPanelAnim.SetBool("moveLeft", true);
        exitPanel.SetActive(true);
    }

    public void Yes()
    {
        Application.Quit();
    }

    public void No()
    {
        Enabler(mainbuttons);
        mainPanelAnim.SetBool("moveLeft", false);
        exitPanel.SetActive(false);
    }

    private void Disabler(Button[] buttons)
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].interactable = false;
        }
    }

    private void Enabler(Button[] buttons)
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].interactable = true;
        }
    }

    /// <summary>
    /// Lowers the canvas alpha by fadeSpeed per second, so fadeSpeed 2 takes half a second from
    /// alpha 1. After the fade, the build index following the active scene is stored as
    /// SceneToLoad.
    /// </summary>
    IEnumerator Fade()
    {
        foreach (Button button in mainbuttons)
        {
            button.interactable = false;
        }
        while (currentCanvas.alpha > 0)
        {
            currentCanvas.alpha -= Time.deltaTime * fadeSpeed;
            yield return null;
        }

        PlayerPrefs.SetInt("SceneToLoad", (SceneManager.GetActiveScene().buildIndex + 1));
        SceneManager.LoadScene("scene_loadingScreen");
    }

    /// <summary>
    /// Uses the same fade as Fade but stores the fixed scene number 8.
    /// </summary>
    IEnumerator FadeIntoEndless()
    {
        foreach (Button button in mainbuttons)
        {
            button.interactable = false;
        }
        while (currentCanvas.alpha > 0)
        {
            currentCanvas.alpha -= Time.deltaTime * fadeSpeed;
            yield return null;
        }

        PlayerPrefs.SetInt("SceneToLoad", 8);
        SceneManager.LoadScene("scene_loadingScreen");
    }

    IEnumerator FadeIntoCredits()
    {
        foreach (Button button in mainbuttons)
        {
            button.interactable = false;
        }
        while (currentCanvas.alpha > 0)
        {
            currentCanvas.alpha -= Time.deltaTime * fadeSpeed;
            yield return null;
        }

        PlayerPrefs.SetInt("SceneToLoad", 9);
        SceneManager.LoadScene("scene_loadingScreen");
    }

    /// <summary>
    /// Unlike the other fades, this one leaves the main buttons interactable.
    /// </summary>
    IEnumerator FadeTestScene()
    {
        while (currentCanvas.alpha > 0)
        {
            currentCanvas.alpha -= Time.deltaTime * fadeSpeed;
            yield return null;
        }

        PlayerPrefs.SetInt("SceneToLoad", 5);
        SceneManager.LoadScene("scene_loadingScreen");
    }

    IEnumerator ContinueFade()
    {
        foreach (Button button in mainbuttons)
        {
            button.interactable = false;
        }
        while (currentCanvas.alpha > 0)
        {
            currentCanvas.alpha -= Time.deltaTime * fadeSpeed;
            yield return null;
        }

        // Continues from the autosave, on the map it was written in; without one the stored
        // SceneToLoad is reused.
        string path = Application.persistentDataPath + "/SavedGames/autosave_data.json";
        // The scene number comes from currentMapNumber in the autosave's JSON. When the file is
        // missing, dataPath is not written either, so it keeps its earlier value.
        if (File.Exists(path))
        {
            PlayerPrefs.SetString("dataPath", path);
            PlayerPrefs.SetInt("SceneToLoad", JsonUtility.FromJson<Data>(FileReader.LoadTextFromPersistentData(path)).currentMapNumber);
        }
        SceneManager.LoadScene("scene_loadingScreen");
    }
}
