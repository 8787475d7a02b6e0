/*
 * Runs only after the ending sequence and disables itself in Start when the static endingSequence
 * flag is false. Setting startDisplay starts a wait of waitTime seconds, after which the eye
 * display is shown. Once the 'squid_eyes' animation passes 90%, it waits waitTime again, hides the
 * eyes and shows the save display. Both waits share waitTime, which is refilled from
 * waitTimeHolder between them. StartCoroutineToMain loads the logo scene after one second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class DisplaySaveController : MonoBehaviour
{
    /// <summary>
    /// This flag is static, so it survives scene loads. EndingSequenceController's fade sets it to
    /// true, and GameButtons.Start resets it to false.
    /// </summary>
    public static bool endingSequence;
    public bool startDisplay;
    public GameObject eyeDisplay;
    public GameObject saveDisplay;

    private Animator eyeAnim;
    public float waitTime;
    private float waitTimeHolder;
    private bool displaySave;

    void Awake()
    {
        eyeAnim = eyeDisplay.GetComponent<Animator>();
    }

    // Use this for initialization
    void Start()
    {
        if (!endingSequence)
        {
            this.enabled = false;
        }
        else
        {
            waitTimeHolder = waitTime;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (startDisplay)
        {
            if (waitTime > 0)
            {
                waitTime -= Time.deltaTime;
            }
            else
            {
                if(!eyeDisplay.activeInHierarchy)
                {
                    eyeDisplay.SetActive(true);
                }

                waitTime = waitTimeHolder;
                startDisplay = false;
            }
        }

        // Checked every frame, independent of startDisplay. A normalizedTime above 0.9 on layer 0
        // means the clip is nearly through its first loop.
        if (eyeAnim.gameObject.activeInHierarchy)
        {
            if (eyeAnim.GetCurrentAnimatorStateInfo(0).IsName("squid_eyes"))
            {
                if (eyeAnim.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.9f)
                {
                    displaySave = true;
                }
            }
        }

        if (displaySave)
        {
            if (waitTime > 0)
            {
                waitTime -= Time.deltaTime;
            }
            else
            {
                eyeDisplay.SetActive(false);

                if (!saveDisplay.activeInHierarchy)
                {
                    saveDisplay.SetActive(true);
                }

                displaySave = false;
            }
        }
    }

    public void StartCoroutineToMain()
    {
        StartCoroutine(ReturnToMain());
    }

    IEnumerator ReturnToMain()
    {
        yield return new WaitForSeconds(1);
        SceneManager.LoadScene("scene_companyLogo");
    }
}
