using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Plays the blooming animation of a new crack, then its idle crack animation
public class MakingNewCrackBehavior : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
		StartCoroutine (PlayBloom ());
	}

	IEnumerator PlayBloom()
	{
		GetComponent<Animator> ().Play ("crack_bloom");
		// Scaled time, so the bloom holds longer while the game is paused.
		yield return new WaitForSeconds (4.0f);
		GetComponent<Animator> ().Play ("cracks");
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
}
