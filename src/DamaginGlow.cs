using UnityEngine;

/// <summary>
/// This drains player health while the player is within damageRadius of a living parent Enemy, and
/// tints the player green during the drain.
/// </summary>
public class DamaginGlow : MonoBehaviour
{

    private Player player;
    private SpriteRenderer playerSprite;
    public float damageRadius;
    private Transform playerTransform;
    private Enemy enemy;
    private bool isInside;

    void Awake()
    {
        // The Enemy is looked for on this object and its parents, and the glow stops once that
        // enemy's health reaches zero.
        enemy = GetComponentInParent<Enemy>();
        player = GameObject.Find("Player_Gulgor").GetComponent<Player>();
        playerTransform = player.GetComponent<Transform>();
        playerSprite = player.gameObject.GetComponent<SpriteRenderer>();
    }


    // Update is called once per frame
    void Update()
    {
        //if the player is inside the glow radius
        if (Vector2.Distance(new Vector2(playerTransform.position.x, playerTransform.position.y), new Vector2(transform.position.x, transform.position.y)) < damageRadius && enemy.health > 0 && !player.resurrecting)
        {
            //if the player is currenctly not in any transition
            if (player.pstate != Player.PlayerStates.TRANSITIONING)
            {
                //reduce it's current health
                player.Health -= (Time.deltaTime * 8);

                //set the player's color to green
                playerSprite.color = Color.Lerp(Color.white, Color.green, Mathf.PingPong(Time.time, 0.5f));
            }
        }

        //if the player is currently outside the radius or if the enemy is dead
        if ((Vector2.Distance(new Vector2(playerTransform.position.x, playerTransform.position.y), new Vector2(transform.position.x, transform.position.y)) > damageRadius && !player.resurrecting) || enemy.health <= 0)
        {
            //restore the player's color to its default one
            playerSprite.color = new Color(1f, 1f, 1f, playerSprite.color.a);
        }
    }
}
