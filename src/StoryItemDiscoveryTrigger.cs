/*
 * Starts a story cutscene once: when an object tagged "Player" enters the trigger, it marks
 * dialogs as open, sets Time.timeScale to 0, shows the dialog canvas, switches the context, and
 * then turns itself off so it cannot fire again.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoryItemDiscoveryTrigger : MonoBehaviour {

    public Canvas cutsceneDialog;
    Player player;
    ContextChanger context;

    // Use this for initialization
    void Awake()
    {
        player = GameObject.Find("Player_Gulgor").GetComponent<Player>();
        context = GetComponent<ContextChanger>();
    }
    void Start () {
        cutsceneDialog.gameObject.SetActive(false);
    }

    void OnTriggerEnter2D(Collider2D collider2D)
    {
        if (collider2D.tag.Equals("Player"))
        {
            player.dialogAreOn = true;
            // Stops all deltaTime-based movement and timers until something else puts timeScale
            // back.
            Time.timeScale = 0.0f;
            cutsceneDialog.gameObject.SetActive(true);
            context.ChangeToThisContext();

            gameObject.SetActive(false);
        }
    }
}
