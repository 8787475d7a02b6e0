/*
 * Adds this object's ObjectUniqueID to GameData's itemToBeProcessed each time the object named
 * Player_Gulgor enters its trigger.
 */
using UnityEngine;

public class GenericPickedUpItem : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.name.Equals("Player_Gulgor"))
        {
            GameObject.FindGameObjectWithTag("GameDataHandler").GetComponent<GameData>().itemToBeProcessed.Add(GetComponent<ObjectUniqueID>().uniqueID);
        }
    }
}
