using UnityEngine;

/// <summary>
/// Trigger under the player (child "AlmostGrounded"). isAlmostGrounded is true while it touches a
/// collider tagged "platform", the ground tag CollisionDetection also uses.
/// </summary>
public class AlmostGroundedDetection : MonoBehaviour
{
    public bool isAlmostGrounded;

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag.Equals("platform"))
        {
            isAlmostGrounded = true;
        }
    }

    void OnTriggerStay2D(Collider2D other)
    {
        if (other.tag.Equals("platform"))
        {
            isAlmostGrounded = true;
        }
    }

    /// <summary>
    /// Leaving one platform clears the flag even while another is still touched; that one's next
    /// Stay sets it again.
    /// </summary>
    void OnTriggerExit2D(Collider2D other)
    {
        if (other.tag.Equals("platform"))
        {
            isAlmostGrounded = false;
        }
    }
}
