using UnityEngine;
using UnityEngine.Events;

public class EndingCutsceneElementsBehavior : MonoBehaviour {
    
    public ConversationProcessor conversationProcessor;

    public UnityEvent[] callBacks;

    public TextAsset[] EndingDialogTexts;

    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }

    void LinesDeliveredCallBack()
    {
        // turn off display
        conversationProcessor.gameObject.SetActive(false);
        // it can no longer be configured until the next config
        conversationProcessor.Deconfigure();

        // Sets time back to normal, undoing the pause made when the dialog began.
        Time.timeScale = 1f;
    }

    public void DeliverEndingDialog(int index)
    {
        conversationProcessor.gameObject.SetActive(true);
        // index must be within EndingDialogTexts.
        conversationProcessor.Configure(EndingDialogTexts[index], new ConversationProcessor.AllLinesPassedCallBack(LinesDeliveredCallBack));
        conversationProcessor.CurrentDisplayedLine = 0;

        // Game time stops while the dialog shows and resumes only through LinesDeliveredCallBack.
        Time.timeScale = 0f;

    }

    public void CallEndCallBacks()
    {
        foreach (UnityEvent ue in callBacks)
            ue.Invoke();
    }
}
