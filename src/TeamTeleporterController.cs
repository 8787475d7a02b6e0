using UnityEngine;

/// <summary>
/// On the object "TeamTeleporter". While cantTeleport is set, as during the Rat King encounter, the
/// Teleport components on this object and its children are turned off, so no move can start.
/// </summary>
public class TeamTeleporterController : MonoBehaviour
{
    public bool cantTeleport;

    Teleport[] teleports;

    void Awake()
    {
        teleports = GetComponentsInChildren<Teleport>(true);
    }

    void Update()
    {
        foreach (Teleport teleport in teleports)
        {
            // A move already under way is left to finish.
            teleport.enabled = !cantTeleport || teleport.started;
        }
    }
}
