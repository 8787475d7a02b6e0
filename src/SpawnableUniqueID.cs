using UnityEngine;

/// <summary>
/// Save ID of a foe or spider spawner. dead is set in Awake when the ID is in the loaded
/// not_spawnable list, so EnemyController and SpiderSpawner can skip it from their Start on; a dead
/// foe is also switched off, as the pickups' ObjectUniqueID does with item_picked_up.
/// </summary>
public class SpawnableUniqueID : MonoBehaviour
{
    // An empty ID is never saved, so it is never dead.
    public string uniqueID = string.Empty;

    public bool dead;

    void Awake()
    {
        if (GameObject.FindGameObjectWithTag("GameDataHandler") != null && uniqueID.Trim() != string.Empty)
        {
            string[] notSpawnable = GameObject.FindGameObjectWithTag("GameDataHandler").GetComponent<GameData>().itemData.not_spawnable;

            // Both sides are trimmed, as the callers trim the IDs they record.
            for (int i = 0; notSpawnable != null && i < notSpawnable.Length; i++)
            {
                if (uniqueID.Trim().Equals(notSpawnable[i].Trim()))
                {
                    dead = true;
                    // A spawner stays on: it puts back the spider it already dropped.
                    if (GetComponent<EnemyController>() != null) gameObject.SetActive(false);
                    break;
                }
            }
        }
    }
}
