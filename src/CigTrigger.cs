/*
 * When the object named Player_Gulgor enters this trigger, waits startDisplayTimer seconds and
 * then turns on the player's dialogAreOn flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CigTrigger : MonoBehaviour
{
    public float startDisplayTimer;
    public bool play;


    Player player;

    private void Awake()
    {
        player = GameObject.Find("Player_Gulgor").GetComponent<Player>();

        
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }


    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.name.Equals("Player_Gulgor"))
        {
            // Each entry starts its own coroutine, so repeated entries set the flag again after
            // their own delay.
            StartCoroutine(NextEventUpdate());
        }
    }

    IEnumerator NextEventUpdate()
    {
        yield return new WaitForSeconds(startDisplayTimer);      
        player.dialogAreOn = true;
        
    }

}
