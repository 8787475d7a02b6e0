using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// Marks this scene as complete based on whether a certain condition is met
// and also sets the scene into inactive mode if said condition holds
// NOTE: This is made to work with GameDataHandler in mind 
public class SceneCompletionMarker : MonoBehaviour 
{
	public bool checkForDeadBossOnDisable = true;

	private IHealth bossWhoseHealthToCheck;

	private GameData gameData;

	// Checks if the scene has been completed last time
	void Start () 
	{
		CheckIfThisSceneHasPreviouslyBeenCompleted ();
	}

	// Checks if this scene has been completed in previous sessions
	private void CheckIfThisSceneHasPreviouslyBeenCompleted()
	{
		// The health checked is the first IHealth among this object and its children.
		bossWhoseHealthToCheck = GetComponentInChildren <IHealth> ();

		if (gameData == null) {
			GameObject gameDataHandler = GameObject.FindGameObjectWithTag("GameDataHandler");
			if (gameDataHandler != null)
			{
				gameData = gameDataHandler.GetComponent<GameData> ();
			}
		}


		// Null saved data is normalised to an empty array before searching.
		if (gameData.data.completedScenes == null) {
			gameData.data.completedScenes = new string[0];
		}

		// Completion is keyed by this GameObject's name, so names must be unique across marked
		// scenes.
		bool sceneCompletedBefore = Array.IndexOf (gameData.data.completedScenes, name) > -1;

		if (sceneCompletedBefore) 
		{
			// A completed scene turns itself off, which in turn runs OnDisable.
			gameObject.SetActive (false);
		}
	}

	// Checks if this scene has previously been completed since 
	// Start method is no longer called when gameObject is re-enabled
	void OnEnable()
	{
		// Runs again on every re-enable because Start runs only once.
		CheckIfThisSceneHasPreviouslyBeenCompleted ();
	}

	// Checks or detects if designated character is dead and marks this scene is complete
	void OnDisable()
	{
		CheckForDeadBossOnDisable ();
	}

	void OnDestroy()
	{
	}

	// Checks if designated character is dead and marks this scene as complete
	private void CheckForDeadBossOnDisable()
	{
		if (checkForDeadBossOnDisable) 
		{
			if (gameData.data.completedScenes == null) {
				gameData.data.completedScenes = new string[0];
			}

			// Marked complete only if the boss is dead and the name is not yet listed.
			if (bossWhoseHealthToCheck != null && bossWhoseHealthToCheck.CurrentHealth <= 0 &&
				Array.IndexOf (gameData.data.completedScenes, name) < 0) 
			{
				// The HashSet rebuild keeps the stored list free of duplicates.
				var sceneNames = new HashSet<string>(gameData.data.completedScenes);
				sceneNames.Add (name);
				gameData.data.completedScenes = sceneNames.ToArray ();
			}
		}
	}
}
