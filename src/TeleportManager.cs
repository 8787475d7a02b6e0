using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Script fo Telepad/Ladders/Portals that are at the same room.
/// </summary>
public class TeleportManager : MonoBehaviour {

	// Update is called once per frame
	void Update () {
        // targetLevel must be assigned; teleporters turn on only after a teleport sets
        // turnOnTeleporters and the level is active.
        if (targetLevel.activeInHierarchy == true)
        {
            if (turnOnTeleporters == true)
            {
                foreach (GameObject g in relatedTeleporters)
                {
                    g.SetActive(true);
                }
            }
        }
        else
        {
            // Leaving the room clears the flag, so re-entering needs a new teleport to turn them
            // on again.
            turnOnTeleporters = false;
            foreach (GameObject g in relatedTeleporters)
            {
                g.SetActive(false);
            }
        }
    }
    public GameObject targetLevel;
    public List<GameObject> relatedTeleporters = new List<GameObject>();
    public bool turnOnTeleporters;
}
