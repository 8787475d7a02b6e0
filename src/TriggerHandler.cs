/*
 * Shows a list of dialog handlers one at a time, using currentTrigger as the index. Awake hides
 * every element except index 0. While currentTrigger is between 1 and Length-1, Update activates
 * that element. PostDialogUnpauser increments currentTrigger after each dialog.
 */
using UnityEngine;

public class TriggerHandler : MonoBehaviour
{
    //index 0 always the dummy
    public GameObject[] textHandlerAvailable;
    public int currentTrigger;
    bool doneWithThis;

    void Awake()
    {
        // The loop starts at 1, so the element at index 0 keeps its scene state.
        for (int i=1; i < textHandlerAvailable.Length; i ++)
        {
            textHandlerAvailable[i].gameObject.SetActive(false);
        }
    }

    void Update()
    {

        
        if (currentTrigger != textHandlerAvailable.Length)
        {
            // SetActive(true) runs every frame, so the current element turns back on if something
            // else disables it while currentTrigger still points to it. A currentTrigger of 0
            // activates nothing.
            for (int i = 1; i < textHandlerAvailable.Length; i++)
            {
                if(i == currentTrigger)
                {
                    textHandlerAvailable[i].gameObject.SetActive(true);
                }
            }
        }
        else if (currentTrigger == textHandlerAvailable.Length)
        {
            if (!doneWithThis)
            {
                // Past the last dialog there is no handler left to enable.
                doneWithThis = true;
            }
            
        }

    }

}
