/*
 * Watches the health ratio of an IHealth on the same object and, the first time that ratio falls
 * strictly between two bounds, plays a one-off conversation. TriggerDialog fires the CallBacks
 * events and hands dialogSource to the ConversationProcessor, with LinesDeliveredCallBack as the
 * completion hook. It then either pauses the game and swaps the UI context, or just shows that
 * context. When every line has been delivered, the callback restores time, the UI and the player's
 * dialog flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class BossHealthBasedTrigger : MonoBehaviour
{
    public Player player;
    /// <summary>
    /// Set to true once the dialog starts, so it never fires twice, even if health later re-enters
    /// the band.
    /// </summary>
    bool hasBeenSeen;
    public float upperHealthPercent, lowerHealthPercent;
    public TextAsset dialogSource;
    public ConversationProcessor conversationProcessor;
    private IHealth ratKingBehavior;
    public UnityEngine.Events.UnityEvent[] CallBacks;
    public UnityEngine.Events.UnityEvent[] callBackOnAllLinesDelivered;
    public bool pauseInducing;
    private void Start()
    {
        ratKingBehavior = GetComponent<IHealth>();
    }

    private void Update()
    {
        if (!hasBeenSeen)
        {
            float healthPercent = ratKingBehavior.CurrentHealth / ratKingBehavior.MaxHealth;
            // Both bounds are exclusive and on the same scale as the ratio: with bounds 0.5 and
            // 0.25, a ratio of 0.4 starts the dialog but exactly 0.5 does not.
            if ((healthPercent < upperHealthPercent) && (healthPercent > lowerHealthPercent) && (hasBeenSeen == false))
            {
                hasBeenSeen = true;
                StartCoroutine(TriggerDialog());
            }
        }
    }

    private void LinesDeliveredCallBack()
    {
        Time.timeScale = 1f;
        GetComponent<ContextChanger>().ChangeToOppositeContext();
        conversationProcessor.Deconfigure();
        player.dialogAreOn = false;
        if (callBackOnAllLinesDelivered != null)
        {
            foreach (UnityEngine.Events.UnityEvent callBack in callBackOnAllLinesDelivered)
            {
                callBack.Invoke();
            }
        }
    }

    private IEnumerator TriggerDialog()
    {
        if (CallBacks != null)
        {
            foreach (UnityEngine.Events.UnityEvent callBack in CallBacks)
            {
                callBack.Invoke();
            }
        }
        conversationProcessor.Configure(dialogSource, LinesDeliveredCallBack);
        yield return new WaitForSecondsRealtime(0.1f);
        if (pauseInducing)
        {
            player.dialogAreOn = true;
            Time.timeScale = 0f;
            GetComponent<ContextChanger>().ChangeToThisContext();
        }
        else
        {
            GetComponent<ContextChanger>().ShowThisContext();
        }
        // Assigning the property, rather than relying on Configure's reset of the field, is what
        // puts the first line on screen.
        conversationProcessor.CurrentDisplayedLine = 0;
        
    }
}
