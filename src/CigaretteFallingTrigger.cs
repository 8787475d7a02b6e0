/*
 * When the object named Player_Gulgor enters this trigger, the falling animation is triggered once
 * and this collider is turned off. If the ObjectUniqueID is already marked picked at Start, the
 * falling object is hidden.
 */
using UnityEngine;

public class CigaretteFallingTrigger : MonoBehaviour
{
    public Animator fallingCigaretteAnimator;

    ObjectUniqueID myId;

    void Awake()
    {
        myId = GetComponent<ObjectUniqueID>();
    }
    // Start is called before the first frame update
    void Start()
    {
        if (myId.picked)
        {
            fallingCigaretteAnimator.gameObject.SetActive(false);
        }
    }

    void OnTriggerEnter2D(Collider2D collider2D)
    {
        if (collider2D.name.Equals("Player_Gulgor"))
        {
            fallingCigaretteAnimator.SetTrigger("TriggerFall");
            // With the collider off, TriggerFall cannot be sent a second time.
            GetComponent<Collider2D>().enabled = false;
        }
    }
}
