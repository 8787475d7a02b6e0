/*
 * Opens a dialog and pauses the game a set delay after the scene starts (playOnAwake) or after the
 * object named Player_Gulgor enters its trigger. PauseEvent marks dialogAreOn, sets timeScale to
 * 0, shows the dialog and switches context when a ContextChanger exists. Then a POSITION trigger
 * disables its whole object, while an OBJECT trigger only disables its collider, so it stays
 * visible but cannot fire again by contact.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ObjectTrigger : MonoBehaviour
{
    public bool playOnAwake;
    public TriggerType triggerType;
    public Canvas dialogCanvas;
    public float startDisplayTimer;
    Player player;
    
    ContextChanger context;
    Collider2D trigcol;
    void Awake()
    {
        player = GameObject.Find("Player_Gulgor").GetComponent<Player>();
        context = GetComponent<ContextChanger>();
        if (context == null)
        {
            Debug.Log("Add Context Changer Component to this: " + this.gameObject.name);
        }
        trigcol = GetComponent<Collider2D>();
        
    }
    void Start () {
        dialogCanvas.gameObject.SetActive(false);
        if (playOnAwake)
        {
            StartCoroutine(StartThisTrigger());
        }
	}

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (playOnAwake == false)
        {
            if (col.name.Equals("Player_Gulgor"))
            {
                StartCoroutine(StartThisTrigger());
            }
        }
        
    }

    IEnumerator StartThisTrigger()
    {
        // WaitForSeconds runs on scaled time, so this delay stalls while timeScale is 0.
        yield return new WaitForSeconds(startDisplayTimer);
        PauseEvent();
    }

    void PauseEvent()
    {
        player.dialogAreOn = true;
        Time.timeScale = 0;
        dialogCanvas.gameObject.SetActive(true);
        if (context != null)
        {
            context.ChangeToThisContext();
        }

        if (triggerType == TriggerType.POSITION)
        {
            this.gameObject.SetActive(false);
        }
        else
        {
            trigcol.enabled = false;
        }
        
    }
    public enum TriggerType
    {
        OBJECT,
        POSITION
    }
}
