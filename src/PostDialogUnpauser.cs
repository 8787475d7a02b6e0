/*
 * Ends a dialog once TextImport reports done. It switches context, sets timeScale back to 1,
 * clears the player's dialog flag, deactivates this object and advances the TriggerHandler.
 */
using UnityEngine;

public class PostDialogUnpauser : MonoBehaviour
{
    Player player;
    TextImport textImport;
    ContextChanger context;
    public TriggerHandler handler;

    void Awake()
    {
        player = GameObject.Find("Player_Gulgor").GetComponent<Player>();
        textImport = GetComponent<TextImport>();
        context = GetComponent<ContextChanger>();
    }

	// Update is called once per frame
	void Update ()
    {
        if (textImport.done)
        {
            context.ChangeToThisContext();
            Time.timeScale = 1f;
            player.dialogAreOn = false;
            gameObject.SetActive(false);   
            // Raising currentTrigger makes TriggerHandler activate the next dialog in its list on
            // its next Update.
            handler.currentTrigger += 1;   
        }
        
    }
}
