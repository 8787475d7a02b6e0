/*
 * Turns the state held by the sibling GameData into encrypted JSON pairs: a data file in
 * SavedGames and an inventory file in Bulk. Slot saves name both files with a counter kept in
 * PlayerPrefs and bump it after each write, so every save gets a fresh number. SaveButton fills an
 * empty slot at once; for a filled slot it stores the button and shows the overwrite confirmation,
 * and OverwriteButton later completes that save. AutoSave writes a fixed-name pair. GameTimer, if
 * present, refreshes play time before every serialization.
 */
using System;
using UnityEngine;
using System.IO;
using UnityEngine.UI;

public class GameDataHandler : MonoBehaviour
{
    public Button temporarySaveButton;
    public GameObject overwriteConfirmation;

    public Text gameSaved;
    public bool overwrite;
    private Animator gameSavedAnimator;
    GameData gameData;

    string dataPath;
    string inventoryPath;

    /// <summary>
    /// Key of the save counter; the two writes below spell it as a literal with the same text.
    /// </summary>
    private string saveCount = "countOfSaves";
    public int countOfSaves;

    public int currentMapNumber;


    private Button buttonToOverwrite;


    /// <summary>
    /// Static, so every instance writes the same shared value when its Start runs.
    /// </summary>
    public static DateTime sessionStart;
    public bool endingPart;

    private GameTimer gameTimer;


	void Awake ()
    {
        if ( gameSaved != null )
        {
            gameSavedAnimator = gameSaved.GetComponent<Animator>( );
        }

        gameData = GetComponent<GameData>( );

        // On first run the counter starts at 0, so the first slot save is SaveGame0.json.
        if( !PlayerPrefs.HasKey( saveCount ) )
        {
            PlayerPrefs.SetInt( saveCount, 0 );
            countOfSaves = PlayerPrefs.GetInt( saveCount );
        }
        else if( PlayerPrefs.HasKey( saveCount ) )
        {
            countOfSaves = PlayerPrefs.GetInt( saveCount );
        }

    }

    void Start ()
    {
        // GameTimer is optional. Without it, the played time fields keep whatever values were
        // loaded.
        if(GameObject.Find("GameTimer") != null)
        {
            gameTimer = GameObject.Find("GameTimer").GetComponent<GameTimer>();
        }

        sessionStart = DateTime.Now;
    }

    public void SaveButton( Button button)
    {
        DataButton dataButton = button.GetComponent<DataButton>();

        Text buttonText = button.GetComponentsInChildren<Text>()[0];
        Text playedTime = button.GetComponentsInChildren<Text>()[1];

        string jsonContents = string.Empty;
        string inventoryJsonContents = string.Empty;

        // Worked example: with countOfSaves 3, the pair is SavedGames/SaveGame3.json and
        // Bulk/SaveGame_Objects3.json. The data file matches DataButton's SaveGame*.json scan.
        string subDirectory = "SavedGames/SaveGame" + countOfSaves + ".json";
        string subInventoryDirectory = "Bulk/SaveGame_Objects"+ countOfSaves + ".json";

        // The folders must exist first, because File.WriteAllBytes does not create directories.
        this.DirectoryChecker( );

        dataPath = Application.persistentDataPath + "/" + subDirectory;
        inventoryPath = Application.persistentDataPath + "/" + subInventoryDirectory;

        Debug.Log( "datapath: " + dataPath );

        // An empty dataPath on the slot means the slot holds no save, so it is written straight
        // away.
        if (dataButton.dataPath == "")
        {
            gameData.itemData.item_picked_up = new string[0];
            gameData.itemData.not_spawnable = new string[0];

            dataButton.dataPath = dataPath;
            dataButton.invPath = inventoryPath;

            // Set only for the time of serialization. It is stored in the file, then reset to
            // false after the write.
            gameData.data.saveFromLab = true;

            // Stored so that DataButton can match this file back to its slot on the next scan.
            gameData.data.btnIndex = dataButton.buttonIndex;

            gameData.data.inventory_path = inventoryPath;

            gameData.data.timestamp = DateTime.Now.ToString( );
            gameData.data.path = dataPath;

            gameData.data.currentMapNumber = currentMapNumber;

            // The gameplay lists are copied into itemData's arrays, because itemData is what gets
            // serialized.
            gameData.itemData.item_picked_up = new string[gameData.itemToBeProcessed.Count];
            gameData.itemData.not_spawnable = new string[gameData.notSpawnable.Count];

            if (gameTimer != null)
            {
                // Runs before ToJson, so both the file and the label get the refreshed play time
                // fields.
                gameTimer.ProcessPlayTime();
            }
        
            for ( int i = 0; i < gameData.itemToBeProcessed.Count; i++)
            {
                gameData.itemData.item_picked_up[i] = gameData.itemToBeProcessed[i];
            }
            
            for( int i = 0; i < gameData.notSpawnable.Count; i++)
            {
                gameData.itemData.not_spawnable[i] = gameData.notSpawnable[i];
            }


            buttonText.text = gameData.data.timestamp;
            if ( !endingPart )
            {
                playedTime.text = "[" + gameData.data.playedDays + "d:" + gameData.data.playedHours + "h:" + gameData.data.playedMinutes + "m:" + gameData.data.playedSeconds + "s]";
            }
            else
            {
                playedTime.text = "COMPLETED";
            }

            // gameCompleted is only ever set to true here, never cleared, so it stays true in
            // memory for later saves.
            if (endingPart )
            {
                gameData.data.gameCompleted = true;
            }


            jsonContents = JsonUtility.ToJson( gameData.data );
            inventoryJsonContents = JsonUtility.ToJson( gameData.itemData );

            // The counter is saved before the files are written; if a write throws, that number is
            // skipped rather than reused.
            countOfSaves++;
            PlayerPrefs.SetInt( "countOfSaves", countOfSaves );

            File.WriteAllBytes( dataPath, Encryption.Encrypt( jsonContents ) );


            File.WriteAllBytes( inventoryPath, Encryption.Encrypt( inventoryJsonContents ) );

            gameData.data.saveFromLab = false;

            // gameSavedAnimator is only set when gameSaved is assigned, so a slot save needs that
            // label.
            gameSavedAnimator.SetTrigger( "play" );

            dataButton = null;
        }
        else if (dataButton.dataPath != string.Empty)
        {
            // Kept for OverwriteButton, which the confirmation panel is expected to call.
            buttonToOverwrite = button;

            if ( overwriteConfirmation != null )
            {
                overwriteConfirmation.SetActive( true );
            }
        }

    }

    /// <summary>
    /// Acts on the button stored by SaveButton; a new pair is written under a fresh number and the
    /// old pair then deleted.
    /// </summary>
    public void OverwriteButton()
    {
        // Depends on SaveButton having stored buttonToOverwrite first; before that the field is
        // null.
        DataButton dataButton = buttonToOverwrite.GetComponent<DataButton>();

        Text buttonText = buttonToOverwrite.GetComponentsInChildren<Text>()[0];
        Text playedTime = buttonToOverwrite.GetComponentsInChildren<Text>()[1];

        // The old paths are captured before the slot's fields are replaced, so they can be deleted
        // afterwards.
        string currentPath = dataButton.dataPath;
        string currentInvPath = dataButton.invPath;

        dataButton.dataPath = string.Empty;
        dataButton.invPath = string.Empty;

        string jsonContents = string.Empty;
        string inventoryJsonContents = string.Empty;

        string subDirectory = "SavedGames/SaveGame" + countOfSaves + ".json";
        string subInventoryDirectory = "Bulk/SaveGame_Objects" + countOfSaves + ".json";

        this.DirectoryChecker();

        dataPath = Application.persistentDataPath + "/" + subDirectory;
        inventoryPath = Application.persistentDataPath + "/" + subInventoryDirectory;

        gameData.itemData.item_picked_up = new string[0];
        gameData.itemData.not_spawnable = new string[0];

        dataButton.dataPath = dataPath;
        dataButton.invPath = inventoryPath;

        // The same field updates as a fresh save follow, so the new pair is indistinguishable from
        // a first save of this slot.
        gameData.data.currentMapNumber = currentMapNumber;

        gameData.data.saveFromLab = true;

        gameData.data.btnIndex = dataButton.buttonIndex;

        gameData.data.inventory_path = inventoryPath;

        gameData.data.timestamp = DateTime.Now.ToString();
        gameData.data.path = dataPath;

        gameData.itemData.item_picked_up = new string[gameData.itemToBeProcessed.Count];
        gameData.itemData.not_spawnable = new string[gameData.notSpawnable.Count];

        if (gameTimer != null)
        {
            gameTimer.ProcessPlayTime();
        }

        for (int i = 0; i < gameData.itemToBeProcessed.Count; i++)
        {
            gameData.itemData.item_picked_up[i] = gameData.itemToBeProcessed[i];
        }

        for (int i = 0; i < gameData.notSpawnable.Count; i++)
        {
            gameData.itemData.not_spawnable[i] = gameData.notSpawnable[i];
        }

        

        buttonText.text = gameData.data.timestamp;

        if ( !endingPart )
        {
            playedTime.text = "[" + gameData.data.playedDays + "d:" + gameData.data.playedHours + "h:" + gameData.data.playedMinutes + "m:" + gameData.data.playedSeconds + "s]";
        }
        else
        {
            playedTime.text = "COMPLETED";
        }
        if(endingPart)
        {
            gameData.data.gameCompleted = true;
        }

        jsonContents = JsonUtility.ToJson(gameData.data);
        inventoryJsonContents = JsonUtility.ToJson(gameData.itemData);

        // Every overwrite takes a fresh number, so with countOfSaves 5 slot files SaveGame2 are
        // replaced by SaveGame5.
        countOfSaves++;
        PlayerPrefs.SetInt("countOfSaves", countOfSaves);

        File.WriteAllBytes(dataPath, Encryption.Encrypt(jsonContents));

        File.WriteAllBytes(inventoryPath, Encryption.Encrypt(inventoryJsonContents));

        // The old files go only once the new ones are written, so a failed write keeps the slot's
        // save.
        File.Delete(currentPath);
        File.Delete(currentInvPath);

        gameSavedAnimator.SetTrigger("play");

        gameData.data.saveFromLab = false;

        dataButton = null;

    }

    /// <summary>
    /// Writes a fixed-name pair, so each call replaces the previous autosave. The counter and
    /// saveFromLab are left untouched, and btnIndex is forced to 0. The name does not match
    /// DataButton's SaveGame*.json scan, so no slot lists it.
    /// </summary>
    public void AutoSave()
    {
        string jsonContents = string.Empty;
        string inventoryJsonContents = string.Empty;

        string subDirectory = "SavedGames/autosave_data.json";
        string subInventoryDirectory = "Bulk/autosave_item.json";

        this.DirectoryChecker();

        dataPath = Application.persistentDataPath + "/" + subDirectory;
        inventoryPath = Application.persistentDataPath + "/" + subInventoryDirectory;

        // Old files are removed only when both exist. If exactly one exists, neither is deleted
        // and the next check fails, so nothing is written.
        if (File.Exists(dataPath) && File.Exists(inventoryPath))
        {
            File.Delete(dataPath);
            File.Delete(inventoryPath);
        }
        if (!File.Exists(dataPath) && !File.Exists(inventoryPath))
        {
            gameData.itemData.item_picked_up = new string[0];
            gameData.itemData.not_spawnable = new string[0];

            gameData.data.currentMapNumber = currentMapNumber;

            gameData.data.btnIndex = 0;

            gameData.data.timestamp = DateTime.Now.ToString();

            gameData.data.inventory_path = inventoryPath;

            gameData.data.path = dataPath;

            gameData.itemData.item_picked_up = new string[gameData.itemToBeProcessed.Count];
            gameData.itemData.not_spawnable = new string[gameData.notSpawnable.Count];

            if (gameTimer != null)
            {
                gameTimer.ProcessPlayTime();
            }

            for (int i = 0; i < gameData.itemToBeProcessed.Count; i++)
            {
                gameData.itemData.item_picked_up[i] = gameData.itemToBeProcessed[i];
            }

            for (int i = 0; i < gameData.notSpawnable.Count; i++)
            {
                gameData.itemData.not_spawnable[i] = gameData.notSpawnable[i];
            }

            jsonContents = JsonUtility.ToJson(gameData.data);
            inventoryJsonContents = JsonUtility.ToJson(gameData.itemData);

            File.WriteAllBytes(dataPath, Encryption.Encrypt(jsonContents));

            File.WriteAllBytes(inventoryPath, Encryption.Encrypt(inventoryJsonContents));

        }
        

    }

    /// <summary>
    /// Called before every write. It creates SavedGames and Bulk under the persistent path when
    /// either is missing.
    /// </summary>
    public void DirectoryChecker ()
    {
        DirectoryInfo savedGamesPath = new DirectoryInfo( Application.persistentDataPath + "/SavedGames" );
        if ( !savedGamesPath.Exists )
        {
            savedGamesPath.Create( );
        }

        DirectoryInfo bulkPath = new DirectoryInfo( Application.persistentDataPath + "/Bulk" );
        if ( !bulkPath.Exists )
        {
            bulkPath.Create( );
        }
    }
}
