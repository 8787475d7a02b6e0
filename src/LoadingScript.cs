/*
 * Shows a loading screen and loads the scene whose build index is stored under the SceneToLoad
 * preference. The background sprite is picked by that index, or for index 8 cycles through
 * portrait frames, while a second coroutine loads the scene and fills the progress image.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoadingScript : MonoBehaviour
{
    public Image image;
    public Image loadingBackground;
    public Sprite[] spriteToUse;
    public Sprite[] spriteToUseForEndless;
    public float loadingTime;
    int nextScene;

    void Start()
    {
        // GetInt returns 0 when the key was never set, which falls to the default case and loads
        // build index 0.
        nextScene = PlayerPrefs.GetInt("SceneToLoad");
        switch (nextScene)
        {
            case 6:
                loadingBackground.sprite = spriteToUse[1];
                break;
            case 7:
                loadingBackground.sprite = spriteToUse[2];
                break;
            case 8:
                StartCoroutine(AnimateSquidPortraitForEndlessLoading());
                break;
            default:
                loadingBackground.sprite = spriteToUse[0];
                break;
        }

        StartCoroutine(UpdateLoadingScript(nextScene));
    }

    IEnumerator AnimateSquidPortraitForEndlessLoading()
    {
        
        // Each frame shows for 0.25 s and the last one stays; eight frames take 2 s.
        for (int i = 0; i < spriteToUseForEndless.Length; i++)
        {
            loadingBackground.sprite = spriteToUseForEndless[i];
            yield return new WaitForSeconds(0.25f);
        }
        yield return null;
    }

    IEnumerator UpdateLoadingScript(int scene)
    {
        yield return null;
        AsyncOperation ao = SceneManager.LoadSceneAsync(scene);
        ao.allowSceneActivation = false;

        while (!ao.isDone)
        {
            // With activation held back, progress stops at 0.9, so dividing by 0.9 maps loading
            // onto a full bar: 0.45 fills half.
            float progress = Mathf.Clamp01(ao.progress / 0.9f);
            image.fillAmount = progress;
            // Activation is allowed once progress reaches 0.9; isDone turns true only after the
            // new scene activates.
            if (ao.progress == 0.9f)//done loading
            {
                ao.allowSceneActivation = true;
            }
            yield return null;
        }
    }

}
