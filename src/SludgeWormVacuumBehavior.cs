/*
 * Each frame pulls the player at 4 units per second toward a point 4 units right of this object:
 * with this object at x=10, a player at x=12 moves right and one at x=15 moves left. It drains 10
 * health per second while the two colliders touch.
 */
using UnityEngine;

public class SludgeWormVacuumBehavior : MonoBehaviour
{
    private GameObject gulgorPlayer;
    private Collider2D col2D;

    void Start()
    {
        gulgorPlayer = GameObject.Find("Player_Gulgor");
        col2D = GetComponent<Collider2D>();
    }

    void Update()
    {
        float gulgorCenter = gameObject.transform.position.x + 4;
        gulgorPlayer.transform.position += Vector3.right * Time.deltaTime * (
            gulgorPlayer.transform.position.x < gulgorCenter ? 4 : -4
        );

        if (col2D.IsTouching(gulgorPlayer.GetComponent<Collider2D>()))
        {
            gulgorPlayer.GetComponent<Player>().Health -= 10 * Time.deltaTime;
        }
    }
}
