/*
 * Collision action that points another Relocator at newTarget and saves newTarget's name in game
 * data, where RelocatorTargetLoader reads it back on start.
 */
using UnityEngine;

public class RelocatorTargetChanger : CollideExecuter {

	public Transform newTarget;
	public Relocator ownerOfTargetToBeReplaced;

	private GameData gameData;

	public override void Start () {
		base.Start();
		gameData = GameObject.Find("GameDataHandler").GetComponent<GameData>();
	}

	protected override void ExecuteCollisionEvent () {
		ownerOfTargetToBeReplaced.targetLocation = newTarget;
		gameData.data.teleporterOutside = newTarget.name;
	}
}
