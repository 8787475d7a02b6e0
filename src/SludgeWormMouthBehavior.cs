/*
 * Damages the player by a fixed amount each time the player's own object enters this trigger. It
 * then places a pooled smoke effect, taken from the parent's ClonePooler, at the player's position
 * and rotation and flags it to deactivate.
 */
using UnityEngine;

public class SludgeWormMouthBehavior : MonoBehaviour
{
    private Player gulgorPlayer;
    public float damage = 29;
    private ClonePooler clonePooler;

    void Awake()
    {
        gulgorPlayer = GameObject.Find("Player_Gulgor").GetComponent<Player>();
        clonePooler = GetComponentInParent<ClonePooler>();
    }

    void OnTriggerEnter2D(Collider2D otherCollider2D)
    {
        if (otherCollider2D.gameObject == gulgorPlayer.gameObject)
        {
            gulgorPlayer.Health -= damage;
            GameObject smokeEffect = clonePooler.AquireFromPool();
            smokeEffect.transform.position = gulgorPlayer.transform.position;
            smokeEffect.transform.rotation = gulgorPlayer.transform.rotation;
            smokeEffect.GetComponent<SpawnedBehavior>().shouldDeactivate = true;
        }
    }
}
