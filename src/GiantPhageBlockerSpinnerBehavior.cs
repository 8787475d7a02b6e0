/*
 * Spins this object each frame. Each of three blockers is switched off once the player holds a
 * full set of parts: blockers[0] needs the three AI unit parts, blockers[1] the five command unit
 * parts and blockers[2] the seven override chip parts. The checks run every frame, so a blocker
 * that is already off gets set off again.
 */
using UnityEngine;

public class GiantPhageBlockerSpinnerBehavior : MonoBehaviour {

    public Collider2D[] blockers;
    public PlayerData gulgorData;

	// Use this for initialization
	void Start () {
        gulgorData = GameObject.Find("Player_Gulgor").GetComponent<PlayerData>();
    }
	
	// Update is called once per frame
	void Update () {
        transform.RotateAround(Vector3.forward, Time.deltaTime);

        if (gulgorData.HasCollectedAIUnitIO && gulgorData.HasCollectedAIUnitMemory && gulgorData.HasCollectedAIUnitProcessor)
            blockers[0].gameObject.SetActive(false);

        if (gulgorData.HasCollectedCommandUnitAntenna && gulgorData.HasCollectedCommandUnitCamera && gulgorData.HasCollectedCommandUnitIO && gulgorData.HasCollectedCommandUnitMemory && gulgorData.HasCollectedCommandUnitProcessor)
            blockers[1].gameObject.SetActive(false);

        if (gulgorData.HasCollectedOverrideChipAntenna && gulgorData.HasCollectedOverrideChipBattery && gulgorData.HasCollectedOverrideChipCamera && gulgorData.HasCollectedOverrideChipConnectors && gulgorData.HasCollectedOverrideChipIO && gulgorData.HasCollectedOverrideChipMemoryBank && gulgorData.HasCollectedOverrideChipProcessor)
            blockers[2].gameObject.SetActive(false);
    }
}
