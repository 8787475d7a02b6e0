/*
 * Shows the puzzle and hides the pause and inventory buttons while the player is inside the
 * trigger. Exiting the trigger or disabling this component restores them.
 */
using UnityEngine;

public class PuzzleDisplayTriggerBehavior : MonoBehaviour 
{
	GameObject gulgor;								
	public GameObject puzzle;						
	GameObject pauseButton;								
	GameObject inventoryButton;

	// Use this for initialization
	void Start () 
	{
		// Found by name once in Start, and both trigger methods compare against this exact object.
		gulgor = GameObject.Find ("Player_Gulgor");


		pauseButton = GameObject.Find ("pause");
		inventoryButton = GameObject.Find ("btnInventory");

	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}

	void OnTriggerEnter2D(Collider2D collider2D)
	{
		if (collider2D.gameObject == gulgor)
		{
			puzzle.SetActive (true);
			pauseButton.SetActive (false);
			inventoryButton.SetActive (false);
		}
	}

	public void OnTriggerExit2D(Collider2D collider2D)
	{
		if (collider2D.gameObject == gulgor)
		{
			puzzle.SetActive (false);
			pauseButton.SetActive (true);
			inventoryButton.SetActive (true);
		}
	}
		
	void OnDisable()
	{
		puzzle.SetActive (false);
		pauseButton.SetActive (true);
		inventoryButton.SetActive (true);
	}
}
