using UnityEngine;

/// <summary>
/// Tutorial gate on the player's on-screen controls, on the object "TutorialPlayerController".
/// Each step of Controllers shows one more group of controls, in the order the tutorial teaches
/// them; the tutorial triggers raise the step as their dialogs end. cancel, set when the last
/// tutorial item was already picked up, shows them all.
/// </summary>
public class TutorialPlayerController : MonoBehaviour
{
    public enum Controllers { NONE, MOVEMENT, ATTACK, SWITCH }
    public Controllers controllers;
    public bool cancel;

    public GameObject movementControls;
    public GameObject attackControls;
    public GameObject switchControls;

    void Update()
    {
        if (cancel)
        {
            controllers = Controllers.SWITCH;
        }

        movementControls.SetActive(controllers >= Controllers.MOVEMENT);
        attackControls.SetActive(controllers >= Controllers.ATTACK);
        switchControls.SetActive(controllers >= Controllers.SWITCH);
    }
}
