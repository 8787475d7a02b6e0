/*
 * Starts the queen's capture attack when the player touches this trigger. It fires the web's
 * "active" trigger, marks the player as hit, forces the queen into SpiderQueen_Weave and runs
 * Drain, which moves health from the player to the queen.
 */
using UnityEngine;
using System.Collections;

public class SpiderQueenCapureHitBoxBehavior : MonoBehaviour
{

    public SpiderQueenCaptureWebBehavior spiderQueenWeb;
    public SpiderQueenBehavior spiderQueenBehavior;
    private Player gulgorPlayer;
    private PlayerMovement gulgorMovement;
    private Collider2D col2D;
    public Animator spiderQueenAnimator;

    void Start()
    {
        //assign references ye
        gulgorPlayer = GameObject.Find("Player_Gulgor").GetComponent<Player>();
        gulgorMovement = gulgorPlayer.GetComponent<PlayerMovement>();
        col2D = GetComponent<Collider2D>();
    }

    void Update()
    {

    }

    void OnTriggerEnter2D(Collider2D otherCollider2D)
    {
        //determine the hitter is gulgor
        if (otherCollider2D.gameObject == gulgorPlayer.gameObject)
        {
            spiderQueenWeb.GetComponent<Animator>().SetTrigger("active");
            gulgorMovement.isHit = true;
            // Disabling its own collider makes the capture fire once per contact; nothing here
            // turns it back on.
            col2D.enabled = false;
            spiderQueenAnimator.Play("SpiderQueen_Weave");
            StartCoroutine(Drain());
        }
    }

    IEnumerator Drain()
    {
        // Runs 20 ticks 0.1 s apart, each moving 4% of max health, so about 2 s and 80% in total;
        // e.g. a player with 100 max health loses 80. The queen's health field is written directly
        // and clamped, while the player's health is not clamped here.
        for (int x = 0; x < 20; x++)
        {
            gulgorPlayer.Health -= gulgorPlayer.MaxHealth * 4 / 100;
            spiderQueenBehavior.health += spiderQueenBehavior.MaxHealth * 4 / 100;

            //clamping
            if (spiderQueenBehavior.health > spiderQueenBehavior.MaxHealth)
            {
                spiderQueenBehavior.health = spiderQueenBehavior.MaxHealth;
            }

            yield return new WaitForSeconds(0.1f);
        }
        yield return null;
    }
}
