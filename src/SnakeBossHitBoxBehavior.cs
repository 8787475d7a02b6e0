/*
 * Hurts the player when the object named Player_Gulgor enters this trigger. It subtracts damage
 * (33 by default) from that object's Player health, then sets a stagger force of 2 and the hit
 * flag on its PlayerMovement.
 */
using UnityEngine;

public class SnakeBossHitBoxBehavior : MonoBehaviour
{
    Player gulgorPlayer;
    PlayerMovement gulgorMovement;
    public float damage = 33;
    void Awake()
    {
        gulgorPlayer = GameObject.Find("Player_Gulgor").GetComponent<Player>();
        gulgorMovement = GameObject.Find("Player_Gulgor").GetComponent<PlayerMovement>();
    }

    private void OnTriggerEnter2D(Collider2D otherCollider2D)
    {
        if(otherCollider2D.gameObject == gulgorPlayer.gameObject)
        {
            gulgorPlayer.Health -= damage;
            gulgorMovement.horizontalStaggerForce = 2;
            gulgorMovement.isHit = true;
        }
    }
}
