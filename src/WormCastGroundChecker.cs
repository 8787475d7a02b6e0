/*
 * Marks grounded when any collider enters this trigger and sets the parent Animator's isGrounded;
 * leaving clears only the field, not the Animator flag.
 */
using UnityEngine;

public class WormCastGroundChecker : MonoBehaviour
{
    public bool isGrounded;
    private Animator anim;

    void Awake()
    {
        anim = GetComponentInParent<Animator>();
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        isGrounded = true;
        anim.SetBool("isGrounded", true);
    }

    void OnTriggerExit2D(Collider2D col)
    {
        isGrounded = false;
    }
}
