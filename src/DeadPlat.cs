/*
 * Records the player's position at Start and sends the player back there whenever an object named
 * "Player" enters this trigger.
 */
using UnityEngine;

public class DeadPlat : MonoBehaviour
{
    public Transform playerTransform;

    Vector3 startPos;

    private void Start()
    {
        startPos = playerTransform.position;
    }

    private void OnTriggerEnter2D(Collider2D col)
    { 
        if(col.name.Equals("Player"))
        {
            Debug.Log("isDead");
            playerTransform.position = startPos;
        }
    }
}
