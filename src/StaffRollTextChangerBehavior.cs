/*
 * Staff-roll trigger. When targetCollider enters, it either shows this object's name in the text
 * field or fades to black while fading out the music. It then starts the save display or loads the
 * logo scene.
 */
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine;

public class StaffRollTextChangerBehavior : MonoBehaviour
{
    public Collider2D targetCollider;
    public Text text;
    public bool loadIntro;

    DisplaySaveController saveController;

    public Image blackFade;
    public AudioSource audioSource;

    void Awake ()
    {
        saveController = GameObject.Find ("DisplaySaveScreen").GetComponent<DisplaySaveController> ();
    }

    void OnTriggerEnter2D (Collider2D collider)
    {
        if (collider == targetCollider) {
            if (loadIntro == true) {
                StartCoroutine (FadeBackToIntro ());
            } else {
                text.text = gameObject.name;
            }
        }
    }

    IEnumerator FadeBackToIntro ()
    {
        // Alpha rises and volume falls by deltaTime/5 per frame, so from alpha 0 and volume 1 both
        // finish in about five seconds. The loop ends only when both are done.
        while (blackFade.color.a < 1f || audioSource.volume > 0f) {
            blackFade.color = new Color (blackFade.color.r, blackFade.color.g, blackFade.color.b, blackFade.color.a + Time.deltaTime / 5f);
            audioSource.volume -= Time.deltaTime / 5f;

            yield return null;
        }

        // The static ending flag is cleared after use, so the next completed fade loads the logo
        // scene instead.
        if (DisplaySaveController.endingSequence == true) {
            saveController.startDisplay = true;
            DisplaySaveController.endingSequence = false;
        } else {
            SceneManager.LoadScene ("scene_companyLogo");
        }

        yield return null;
    }
}
