using UnityEngine;

/// <summary>
/// Falling debris from the pool; it launches with a random impulse each time it is enabled.
/// </summary>
public class SludgeWormCast : MonoBehaviour
{

    bool hasHitPlayer;
    bool isFirstEnable = true;
    void OnEnable()
    {
        // From the second enable onward the debris starts at the pooler's position before the
        // impulse is added.
        if (!isFirstEnable) {
            transform.position = GetComponent<PooledClone>().clonePooler
                                                            .gameObject
                                                            .transform.position;
        } else {
            // Can't return to pool in Sludge Worm Partical System AnimEvent,
            // or it will deactivate gameobject and return immediately to pool
            // without updating position first
            isFirstEnable = false;
        }

        // x from -200 to 199 and y from 300 to 399, so debris always flies upward with a random
        // sideways spread.
        GetComponent<Rigidbody2D>().AddForce(new Vector2(
            Random.Range(-200, 200), Random.Range(300, 400)), ForceMode2D.Impulse
        );

    }

    void OnCollisionEnter2D(Collision2D gulgorProbably)
    {
        if (gulgorProbably.gameObject.tag == "Player")
        {
            gulgorProbably.gameObject.GetComponent<Player>().Health -= 10;
            gulgorProbably.gameObject.GetComponent<PlayerMovement>().isHit = true;

            // Deactivates before returning to the pool so it cannot hit the player again this
            // frame.
            GetComponent<PooledClone>().gameObject.SetActive(false);
            GetComponent<PooledClone>().ReturnToPool();
        }

    }
}
