/*
 * Pauses the game and opens a dialog when a Player-tagged object runs into this solid wall,
 * marking dialogAreOn and switching to this object's context.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class InviWallController : MonoBehaviour {
    public Canvas dialogCanvas;
    ContextChanger context;
    Player player;
    // Use this for initialization

    private void Awake()
    {
        context = GetComponent<ContextChanger>();
        player = GameObject.Find("Player_Gulgor").GetComponent<Player>();
    }
    void Start () {
        dialogCanvas.gameObject.SetActive(false);
    }

    private void OnCollisionEnter2D(Collision2D col)
    {
		if (col.gameObject.tag.Equals ("Player")) {
			player.dialogAreOn = true;

			Time.timeScale = 0;
			dialogCanvas.gameObject.SetActive (true);
			context.ChangeToThisContext ();
		}
    }
}
