/*
 * Switches groups of UI widgets and canvases on and off, and leaves the game scene with a fade.
 * ChangeToThisContext hides one set and shows the other, and ChangeToOppositeContext undoes
 * exactly that; ShowThisContext and HideThisContext touch only the shown set. ReturnToMainMenu and
 * Restart set public flags, then run coroutines that fade a CanvasGroup and the game's audio to
 * silence. Each coroutine then stores the next scene's build index under the SceneToLoad
 * PlayerPrefs key and loads the loading-screen scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ContextChanger : MonoBehaviour
{
    public CanvasRenderer[] widgetsToHide;
    public CanvasRenderer[] widgetsToShow;
    public Canvas[] canvasesToHide;
    public Canvas[] canvasesToShow;
    public CanvasGroup toFade;
    public AudioSource[] gameAudioSources;
    public float fadeSpeed;
    public static bool noTransition;
    public bool prematureEnder, restarting, returningToMain;
    private RandomRamblingsTimelyTrigger randomTrigger;
    private GameDataHandler gameDataHandler;
    private GameData gameData;

    /// <summary>
    /// Both lookups are optional: if the player or the data handler is absent from the scene, these
    /// fields stay null.
    /// </summary>
    private void Awake()
    {
        if (GameObject.Find("Player_Gulgor") != null)
        {
            randomTrigger = GameObject.Find("Player_Gulgor").GetComponent<RandomRamblingsTimelyTrigger>();
        }
        if (GameObject.FindGameObjectWithTag("GameDataHandler") != null)
        {
            gameDataHandler = GameObject.FindGameObjectWithTag("GameDataHandler").GetComponent<GameDataHandler>();
            if (gameDataHandler.GetComponent<GameData>() != null)
            {
                gameData = gameDataHandler.GetComponent<GameData>();
            }
        }
    }

    /// <summary>
    /// Hides before it shows, so an object listed in both a hide array and a show array ends up
    /// active.
    /// </summary>
    public void ChangeToThisContext()
    {
        foreach (CanvasRenderer i in widgetsToHide)
        {
            i.gameObject.SetActive(false);
        }
        foreach (Canvas i in canvasesToHide)
        {
            i.gameObject.SetActive(false);
        }
        foreach (CanvasRenderer i in widgetsToShow)
        {
            i.gameObject.SetActive(true);
        }
        foreach (Canvas i in canvasesToShow)
        {
            i.gameObject.SetActive(true);
        }
    }

    public void ShowThisContext()
    {
        foreach (CanvasRenderer i in widgetsToShow)
        {
            i.gameObject.SetActive(true);
        }
        foreach (Canvas i in canvasesToShow)
        {
            i.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Leaves the hide arrays untouched, unlike ChangeToOppositeContext, and skips null canvas
    /// entries.
    /// </summary>
    public void HideThisContext()
    {
        foreach (CanvasRenderer i in widgetsToShow)
        {
            i.gameObject.SetActive(false);
        }
        foreach (Canvas i in canvasesToShow)
        {
            if (i != null)
            {
                i.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Mirror of ChangeToThisContext; the show arrays are processed last, so an object in both sets
    /// ends up inactive.
    /// </summary>
    public void ChangeToOppositeContext()
    {
        foreach (CanvasRenderer i in widgetsToHide)
        {
            i.gameObject.SetActive(true);
        }
        foreach (Canvas i in canvasesToHide)
        {
            i.gameObject.SetActive(true);
        }
        foreach (CanvasRenderer i in widgetsToShow)
        {
            i.gameObject.SetActive(false);
        }
        foreach (Canvas i in canvasesToShow)
        {
            i.gameObject.SetActive(false);
        }
    }

    public void Play()
    {
        Time.timeScale = 1f;
    }

    public void Pause()
    {
        Time.timeScale = 0;
    }

    public void ReturnToMainMenu(bool gameCompleted)
    {
        returningToMain = true;
        StartCoroutine(ReturnToMainRoutine(gameCompleted));
    }

    public void Restart()
    {
        restarting = true;
        if (randomTrigger != null)
        {
            randomTrigger.returningToMain = true;
        }
        StartCoroutine(RestartRoutine());
    }

    IEnumerator ReturnToMainRoutine(bool gameCompleted)
    {
        if (randomTrigger != null)
        {
            randomTrigger.returningToMain = true;
        }
        // Time must run before fading, because the loop subtracts Time.deltaTime, which is zero
        // while timeScale is 0, so a paused game would never finish the fade.
        Time.timeScale = 1f;
        int mainMenuSceneNumber = 2;
        int endGameScene = 10;
        noTransition = true;

        while (toFade.alpha > 0)
        {
            for (int i = 0; i < gameAudioSources.Length; i++)
            {
                if (gameAudioSources[i] != null)
                {
                    // Volume drops by 5 per second of game time, so a source at volume 1 reaches 0
                    // after about 0.2 s.
                    gameAudioSources[i].volume -= 5 * Time.deltaTime;
                }
            }
            // The loop exits once alpha reaches 0; with fadeSpeed 2, a fully opaque group takes
            // about half a second.
            toFade.alpha -= Time.deltaTime * fadeSpeed;
            yield return null;
        }
        if (toFade.alpha <= 0)
        {
            if ((!gameCompleted))
            {
                PlayerPrefs.SetInt("SceneToLoad", mainMenuSceneNumber);
            }
            else
            {
                // Scores and achievements are reported only when a platform user is signed in, but
                // the ending scene is chosen either way.
                if (Social.localUser.authenticated)
                {
                    Social.ReportScore((long)gameData.data.playedTotalMilliseconds, "LEADERBOARD_ID_PLACEHOLDER", (bool success) => {});
                    Social.ReportProgress("ACHIEVEMENT_ID_PLACEHOLDER_1", 100.0f, (success) => { });
                    if (gameData.data.player_numberEnterLaboratory == 0)
                    {
                        Social.ReportProgress("ACHIEVEMENT_ID_PLACEHOLDER_2", 100.0f, (success) => { });
                    }
                }
                DisplaySaveController.endingSequence = true;
                PlayerPrefs.SetInt("SceneToLoad", endGameScene);
            }
            SceneManager.LoadScene("scene_loadingScreen");
        }
    }
    IEnumerator RestartRoutine()
    {
        Time.timeScale = 1f;
        // Read before the fade so that the same scene is reloaded.
        int sceneNumber = SceneManager.GetActiveScene().buildIndex;
        while (toFade.alpha > 0)
        {
            for (int i = 0; i < gameAudioSources.Length; i++)
            {
                if (gameAudioSources[i] != null)
                {
                    gameAudioSources[i].volume -= 5 * Time.deltaTime;
                }
            }
            toFade.alpha -= Time.deltaTime * fadeSpeed;
            yield return null;
        }
        if (toFade.alpha <= 0)
        {
            // Alongside the scene index, the path of the autosave file is stored under the
            // dataPath key.
            string path = Application.persistentDataPath + "/SavedGames/autosave_data.json";
            PlayerPrefs.SetString("dataPath", path);
            PlayerPrefs.SetInt("SceneToLoad", sceneNumber);
            SceneManager.LoadScene("scene_loadingScreen");
        }
    }
}
