/*
 * Shows a paused tutorial dialog. It starts at Start when playOnAwake is set, or when the object
 * named Player_Gulgor enters the trigger. It waits startDisplayTimer seconds, then pauses the
 * game, shows the canvas and switches context. After that it deactivates the whole object for
 * POSITION triggers, or only its collider for OBJECT triggers.
 */
using System.Collections;
using UnityEngine;

public class TutorialTrigger : MonoBehaviour
{
    public enum TriggerType{
        OBJECT,
        POSITION
    }

    public bool playOnAwake;
    public TriggerType triggerType;

    public Canvas dialogCanvas;

    public float startDisplayTimer;

    Player player;
    ContextChanger context;
    Collider2D trigcol;

	// Use this for initialization
    void Awake()
    {
        player = GameObject.Find("Player_Gulgor").GetComponent<Player>();
        context = GetComponent<ContextChanger>();
        trigcol = GetComponent<Collider2D>();
    }

	void Start () {
        // The canvas is hidden at Start so it only appears after the delay.
        dialogCanvas.gameObject.SetActive(false);

        if (playOnAwake)
        {
            StartCoroutine(StartThisTrigger());
        }
	}

    //* if trigger is not play on awake!
    void OnTriggerEnter2D(Collider2D col)
    {
        // With playOnAwake set, touches are ignored because the dialog already started from Start.
        if (!playOnAwake)
        {
            if (col.name.Equals("Player_Gulgor"))
            {
                StartCoroutine(StartThisTrigger());
            }
        }
    }

    IEnumerator StartThisTrigger()
    {
        // WaitForSeconds uses scaled time, so the delay does not finish while Time.timeScale is
        // zero.
        yield return new WaitForSeconds(startDisplayTimer);

        PauseEvent();
        if(triggerType == TriggerType.POSITION)
        {
            gameObject.SetActive(false);
        }
        else if(triggerType == TriggerType.OBJECT)
        {
                trigcol.enabled = false;
        }
    }


    void PauseEvent()
    {
        player.dialogAreOn = true;
        // Everything driven by scaled time stops until timeScale is set back, for example by
        // PostDialogUnpauser.
        Time.timeScale = 0;
        dialogCanvas.gameObject.SetActive(true);
        context.ChangeToThisContext();
    }

}
