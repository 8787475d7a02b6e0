/*
 * Presses the save button when the player touches this hitbox, ignoring any contact during the
 * first five seconds after Start.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using System;

public class DisketteHitBoxBehavior : MonoBehaviour {

    public Button saveBtn;
    DateTime awakeTime;

	// Use this for initialization
	void Start () {
        awakeTime = DateTime.Now;
    }

    private void OnTriggerEnter2D(Collider2D col)
    {

        if (col.name.Equals("Player_Gulgor") && (DateTime.Now - awakeTime > TimeSpan.FromSeconds(5)) )
        {
            saveBtn.onClick.Invoke();

        }

    }
	
}
