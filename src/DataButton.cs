/*
 * A save slot button for the menu. At Start it scans SavedGames for encrypted SaveGame*.json files
 * and adopts the file whose btnIndex equals its own buttonIndex. It then shows that file's
 * timestamp and either its play time or "COMPLETED"; with no match it shows "Empty Slot". Saved
 * hands the button to GameDataHandler.SaveButton, which either fills the slot or raises the
 * overwrite confirmation. Update locks the button while that confirmation is active. Load passes
 * the slot's save path and map number through PlayerPrefs to the loading screen scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.IO;


public class DataButton : MonoBehaviour {

    private GameDataHandler gameDataHandler;
    private Button myButton;
    private Text text;

    public GameObject overwriteConfirmation;

    public int buttonIndex;

    public string dataPath;
    public string invPath;

    public int currentMapNumber;

    public bool isPressed;


    public bool completedGame;


    void Awake()
    {
        // Needs an object tagged GameDataHandler that carries a GameDataHandler component; if none
        // is found, the chained GetComponent call throws.
        gameDataHandler = GameObject.FindGameObjectWithTag( "GameDataHandler" ).GetComponent <GameDataHandler>();
        myButton = GetComponent<Button>();

        // The first Text found under the button is the timestamp label; the play time label is
        // taken separately as the second Text.
        text = GetComponentInChildren<Text>( );
    }

    void Start()
    {
        // A slot is filled from the save on disk that was written for its index.
        DirectoryInfo savedGames = new DirectoryInfo( Application.persistentDataPath + "/SavedGames" );
        // Scanning runs only while no path has been assigned, so a path set in the Inspector or by
        // an earlier save is kept.
        if ( dataPath.Equals( string.Empty ) && savedGames.Exists )
        {
            foreach ( FileInfo info in savedGames.GetFiles( "SaveGame*.json" ) )
            {
                Data data = JsonUtility.FromJson<Data>( FileReader.LoadTextFromPersistentData( info.FullName ) );
                // If several files carry the same btnIndex, each match overwrites the fields, so
                // the last file enumerated wins.
                if ( data.btnIndex == buttonIndex )
                {
                    dataPath = info.FullName;
                    invPath = data.inventory_path;
                    currentMapNumber = data.currentMapNumber;
                    completedGame = data.gameCompleted;

                    text.text = data.timestamp;
                    // Assumes at least two Text components under the button; index 1 is the play
                    // time label.
                    Text playedTime = GetComponentsInChildren<Text>( )[1];
                    if ( !completedGame )
                    {
                        playedTime.text = "[" + data.playedDays + "d:" + data.playedHours + "h:" + data.playedMinutes + "m:" + data.playedSeconds + "s]";
                    }
                    else
                    {
                        playedTime.text = "COMPLETED";
                    }
                }
            }
        }

        // Still empty here when the folder is missing or no file matched this slot's index.
        if ( dataPath.Equals( string.Empty ) )
        {
            text.text = "Empty Slot";
        }
    }

    void Update ()
    {
        if ( overwriteConfirmation != null )
        {
            if ( overwriteConfirmation.activeInHierarchy )
            {
                // Re-evaluated every frame, so the button unlocks as soon as the confirmation
                // panel is hidden.
                myButton.interactable = false;
            }
            else
            {
                myButton.interactable = true;
            }
        }
    }

    public void Saved()
    {
        gameDataHandler.SaveButton( myButton );
    }

    /// <summary>
    /// A filled slot loads its save and its map through the loading screen.
    /// </summary>
    public void Load ()
    {
        isPressed = true;

        // On an empty slot isPressed is still set, but nothing is stored and no scene loads.
        if ( !dataPath.Equals( string.Empty ) )
        {
            PlayerPrefs.SetString( "dataPath", dataPath );
            PlayerPrefs.SetInt( "SceneToLoad", currentMapNumber );
            SceneManager.LoadScene( "scene_loadingScreen" );
        }
    }
}
