/*
 * Makes every listed button non-interactable and records, through returningToMain, that a return
 * to the main menu has begun.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonDisabler : MonoBehaviour
{
    public Button[] buttonToBeDisable;
    public bool returningToMain;

    public void DisableButtons()
    {
        returningToMain = true;

        foreach (Button btn in buttonToBeDisable)
        {
            btn.interactable = false;
        }
    }
}
