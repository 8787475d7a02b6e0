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
        // Cleared on leaving any collider, not only walls, so touching something else while at a
        // wall can clear the flag early.
        hitFace = false;
    }


}
