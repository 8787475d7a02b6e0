using UnityEngine;

/// <summary>
/// Flags when the player's face touches an object tagged "wall".
/// </summary>
public class PlayerFace : MonoBehaviour {

    public bool hitFace;
    PlayerMovement pMovement;

    //its for player's face to check if the player has collided/give impact to anybody
    void OnCollisionEnter2D(Collision2D col)
    {
        if(col.transform.tag.Equals("wall"))
        {
            hitFace = true;
        }
    }

    void OnCollisionExit2D(Collision2D col)
    {
        // Cleared only on leaving a wall, so another collider leaving keeps the flag.
        if(col.transform.tag.Equals("wall"))
        {
            hitFace = false;
        }
    }


}
