/*
 * Sets every listed button's interactable flag together: false locks them and true restores them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LaboratoryButtonDisabler : MonoBehaviour
{
	public List<Button> buttonToBeDisabled = new List<Button>();

	public void DisableButtons(bool activate){
		foreach (Button button in buttonToBeDisabled) {
			button.interactable = activate;
		}
	}
}
