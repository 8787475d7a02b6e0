/*
 * Pins the player to this object's position every frame while it is active, overriding any other
 * movement.
 */
using UnityEngine;

public class EldgerGolemGulgorRepositionBehavior : MonoBehaviour
{
    private Transform gulgorPlayerTransform;
    void Start()
    {
        gulgorPlayerTransform = GameObject.Find("Player_Gulgor").GetComponent<Transform>();
    }

    void Update()
    {
        gulgorPlayerTransform.position = transform.position;
    }
}
