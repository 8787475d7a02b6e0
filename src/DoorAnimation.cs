/*
 * Fires the 'open' trigger on this object's Animator each time Animate is called.
 */
using UnityEngine;

public class DoorAnimation : MonoBehaviour
{
    private Animator anim;
    private TeleportController teleport;

    void Awake()
    {
        anim = GetComponent<Animator>();
        teleport = GetComponent<TeleportController>();
    }

    public void Animate()
    {
        anim.SetTrigger("open");
    }
}
