using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Full-screen black Image on the object "GameFader". FadeIN turns the screen black, FadeOUT
/// clears it again, each over fadeTime seconds of real time, so a paused game still fades.
/// </summary>
public class ScreenFader : MonoBehaviour
{
    public float fadeTime = 0.5f;

    Image fader;
    Coroutine fading;

    void Awake()
    {
        fader = GetComponent<Image>();
        // The screen starts as shown in the scene, clear or black.
        fader.color = new Color(0f, 0f, 0f, fader.color.a);
    }

    public void FadeIN()
    {
        FadeTo(1f);
    }

    public void FadeOUT()
    {
        FadeTo(0f);
    }

    void FadeTo(float alpha)
    {
        // A new fade replaces a running one and starts from the alpha it reached.
        if (fading != null)
        {
            StopCoroutine(fading);
        }
        fading = StartCoroutine(Fade(alpha));
    }

    IEnumerator Fade(float alpha)
    {
        while (fader.color.a != alpha)
        {
            fader.color = new Color(0f, 0f, 0f, Mathf.MoveTowards(fader.color.a, alpha, Time.unscaledDeltaTime / fadeTime));
            yield return null;
        }
        fading = null;
    }
}
