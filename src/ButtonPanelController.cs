/*
 * Slides in the button panel once the main mover reports isReached, or plays the alternate
 * animation when ContextChanger.noTransition is set; shouldAnimate makes the "move" flag get set
 * just once.
 */
using UnityEngine;

public class ButtonPanelController : MonoBehaviour
{
    public GameObject buttonPanel;

    Animator buttonAnimator;

    GulgorMainMover gulgor;

    bool shouldAnimate;

    private void Awake()
    {
        gulgor = GameObject.FindGameObjectWithTag("objectGulgor").GetComponent<GulgorMainMover>();
        buttonAnimator = buttonPanel.GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
        // With noTransition set, "move_ver2" is set every frame and the isReached wait is skipped.
        if (!ContextChanger.noTransition)
        {
            if (gulgor.isReached && !shouldAnimate)
            {
                shouldAnimate = true;
                buttonAnimator.SetBool("move", true);
            }
        }

        else
        {
            buttonAnimator.SetBool("move_ver2", true);
        }
    }
}
