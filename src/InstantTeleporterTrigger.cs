/*
 * Sets isInside when a collider tagged 'Player' enters, and clears it when any collider exits.
 */
using UnityEngine;

public class InstantTeleporterTrigger : MonoBehaviour
{
    public bool isInside;

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag.Equals("Player"))
        {
            isInside = true;
        }
    }

    private void OnTriggerExit2D(Collider2D col)
    {
        isInside = false;
    }
}
