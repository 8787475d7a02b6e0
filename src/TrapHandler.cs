/*
 * Tracks how far the player is from this trap and whether that distance is strictly less than
 * requiredDistance; TrapController reads these through distanceOfPlayer, shouldPlay and anim. Both
 * values stop updating once the player's health is zero or less, keeping their last readings.
 * OnAttack and OffAttack show and hide the first child's hit box.
 */
using UnityEngine;

public class TrapHandler : MonoBehaviour
{
    private Player player;

    private TrapHitBox hitBox;

    public Animator anim;

    public float requiredDistance;

    public float distanceOfPlayer;

    public bool shouldPlay;


    void Awake()
    {
        player = GameObject.Find("Player_Gulgor").GetComponent<Player>();
        hitBox = transform.GetChild(0).GetComponent<TrapHitBox>();
        anim = GetComponentInChildren<Animator>();
    }

    void Update()
    {
        if (player.health > 0)
        {
            distanceOfPlayer = Vector3.Distance(transform.position, player.transform.position);

            shouldPlay = (requiredDistance > distanceOfPlayer) ? true : false;

        }
    }

    public void OnAttack()
    {
        hitBox.gameObject.SetActive(true);
    }

    public void OffAttack()
    {
        hitBox.gameObject.SetActive(false);
    }
}
