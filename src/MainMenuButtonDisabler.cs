/*
 * Sets interactable to false on each listed button when ButtonDisabler is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenuButtonDisabler : MonoBehaviour {

    public Button[] mainMenuButtons;

	public void ButtonDisabler()
    {
        foreach (Button b in mainMenuButtons)
        {
            b.interactable = false;
        }
    }

}
