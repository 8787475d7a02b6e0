/*
 * Shows the bookshelf puzzle panel while the player character is inside this trigger and the
 * puzzle is unsolved, and hides the pause and inventory buttons meanwhile; leaving the trigger
 * reverses both. Once the shared game data marks the puzzle solved, Update raises the shelf every
 * frame until it reaches y = -4, keeping the door inactive during the rise. It then activates the
 * door and disables itself. While the puzzle is unsolved, the door is kept inactive every frame.
 */
using UnityEngine;

public class BookshelfPuzzleActivator : MonoBehaviour
{
    GameObject gulgor;
    public GameObject bookshelfPuzzle;
    GameData gameData;
    public GameObject doorToUnlock;
    GameObject pauseButton;
    GameObject inventoryButton;

    // Start is called before the first frame update
    void Start()
    {
        this.gulgor = GameObject.Find("Player_Gulgor");
        this.gameData = GameObject.FindGameObjectWithTag("GameDataHandler").GetComponent<GameData>();
        pauseButton = GameObject.Find("pause");
        inventoryButton = GameObject.Find("btnInventory");
    }

    // Update is called once per frame
    void Update()
    {
        if(gameData.data.BookshelfPuzzleUnlocked)
        {
            if(this.transform.position.y < -4)
            {
                // The shelf rises one unit per second, so a shelf starting at y = -6 takes about
                // two seconds to arrive.
                this.transform.position += Vector3.up * Time.deltaTime;
                doorToUnlock.SetActive(false);
                return;
            }
        }

        if(gameData.data.BookshelfPuzzleUnlocked)
        {
            if(this.transform.position.y >= -4)
            {
                doorToUnlock.SetActive(true);
                // Disabling the component stops Update, so the door stays active and the shelf
                // stops moving.
                this.enabled = false;
            }
        }
        else{
            doorToUnlock.SetActive(false);
        }
    }

    void OnTriggerEnter2D(Collider2D collider2D)
    {
        if (collider2D.gameObject == this.gulgor && !gameData.data.BookshelfPuzzleUnlocked)
        {
            bookshelfPuzzle.SetActive(true);
            pauseButton.SetActive(false);
            inventoryButton.SetActive(false);
         }
    }

    public void OnTriggerExit2D(Collider2D collider2D)
    {
        if (collider2D.gameObject == this.gulgor)
        {
            bookshelfPuzzle.SetActive(false);
            pauseButton.SetActive(true);
            inventoryButton.SetActive(true);
        }
    }
}
