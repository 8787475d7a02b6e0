/*
 * Switches the follow camera into and out of a dramatic mode centred on newTarget. Entering sets
 * encounter, blocks team teleporting if Awake found "TeamTeleporter", and activates the listed
 * objects; leaving reverses all three. TransferTargetFromCenteringObjectToPlayer drops the
 * secondary target at once and leaves two real-time seconds later, while
 * SuddenTurnOffDramaticPanning leaves immediately and cancels that pending wait.
 */
using System.Collections.Generic;
using UnityEngine;

public class RatKingEncounterCutsceneScripts : MonoBehaviour
{
	public FollowCamera followCam;
	public Transform newTarget;

	public GameObject[] gameObjectsToActivate;
	public bool encounter = false;
	private TeamTeleporterController teamController;
	private Coroutine turnOffRoutine;

	void Awake()
	{
		followCam = Camera.main.GetComponent<FollowCamera> ();
		GameObject teamTeleporter = GameObject.Find ("TeamTeleporter");
		if (teamTeleporter != null) { teamController = teamTeleporter.GetComponent<TeamTeleporterController> (); }
	}

	public void TransferTargetFromPlayerToCenteringObject()
	{
		encounter = true;
		if (teamController != null) { teamController.cantTeleport = true; }
		followCam.dramaticCameraPanning = true;
		followCam.secondaryTarget = newTarget;
		if (gameObjectsToActivate != null)
		{
			foreach(GameObject gO in gameObjectsToActivate)
			{
				gO.SetActive(true);
			}
		}
	}

	public void TransferTargetFromCenteringObjectToPlayer()
	{
		followCam.secondaryTarget = null;
		turnOffRoutine = StartCoroutine (TurnOffDramaticPanningAfterAWhile ());
	}
	public void SuddenTurnOffDramaticPanning()
	{
		// Stopping the pending coroutine keeps it from running the shutdown again later, possibly
		// during a new encounter.
		if (turnOffRoutine != null) { StopCoroutine (turnOffRoutine); turnOffRoutine = null; }
		encounter = false;
		if (teamController != null) { teamController.cantTeleport = false; }
		followCam.dramaticCameraPanning = false;
		if (gameObjectsToActivate != null)
		{
			foreach(GameObject gO in gameObjectsToActivate)
			{
				gO.SetActive(false);
			}
		}
	}

	private System.Collections.IEnumerator TurnOffDramaticPanningAfterAWhile()
	{
		// This is a real-time wait, so the delay runs on even when Time.timeScale is zero or
		// scaled.
		yield return new WaitForSecondsRealtime (2f);
		encounter = false;
		if (teamController != null) { teamController.cantTeleport = false; }
		followCam.dramaticCameraPanning = false;
		if (gameObjectsToActivate != null)
		{
			foreach(GameObject gO in gameObjectsToActivate)
			{
				gO.SetActive(false);
			}
		}
		yield return null;
	}
}
