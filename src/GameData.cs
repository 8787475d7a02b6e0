/*
 * Loads the current game state on Awake. The save named by PlayerPrefs "dataPath" is used when it
 * exists on disk and inMainMenu is off; otherwise the bundled Resources default is loaded and the
 * key is cleared. The inventory file at data.inventory_path is then read from the same source, and
 * its two ID arrays are copied into lists. GameDataHandler saves from data, itemData and these
 * lists, and ObjectUniqueID reads itemData.item_picked_up.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;

public class GameData : MonoBehaviour
{
    public bool inMainMenu;

    public bool loadInResource;

    public Data data = new Data( );
    public ItemData itemData = new ItemData( );

    public List<string> itemToBeProcessed = new List<string>( );
    public List<string> notSpawnable = new List<string>( );

    

    void Awake ()
    {
        string json = string.Empty;
        string inventoryJson = string.Empty;

        // All three fallbacks reset "dataPath" to empty. Because PlayerPrefs persists, the next
        // Awake also takes the default instead of retrying a missing save.
        if ( !PlayerPrefs.HasKey( "dataPath" ) || PlayerPrefs.GetString( "dataPath" ) == string.Empty || inMainMenu )
        {
            PlayerPrefs.SetString( "dataPath", string.Empty );

            json = FileReader.LoadTextFromResource( "Default/data.json" );
            
            loadInResource = true;
        }
        else if ( PlayerPrefs.HasKey( "dataPath" ) && PlayerPrefs.GetString( "dataPath" ) != string.Empty && !inMainMenu )
        {
            DirectoryInfo path = new DirectoryInfo( Application.persistentDataPath + "/SavedGames" );

            if ( !path.Exists )
            {
                PlayerPrefs.SetString( "dataPath", string.Empty );

                json = FileReader.LoadTextFromResource( "Default/data.json" );

                loadInResource = true;
            }
            else
            {
            
                string savePath = PlayerPrefs.GetString( "dataPath" );
            
                if ( File.Exists( savePath ) )
                {
                    json = FileReader.LoadTextFromPersistentData( savePath );

                    loadInResource = false;


                }
                else if ( !File.Exists( savePath ) )
                {
                    PlayerPrefs.SetString( "dataPath", string.Empty );

                    json = FileReader.LoadTextFromResource( "Default/data.json" );
            
                    loadInResource = true;
                }
            }
        }

        data = JsonUtility.FromJson<Data>( json );

        // A default Data holds a Resources path for its inventory, while a save holds the absolute
        // persistent path written by GameDataHandler, so the reader must match the source.
        if ( loadInResource )
        {
            inventoryJson = FileReader.LoadTextFromResource( data.inventory_path );
        }
        else
        {
            inventoryJson = FileReader.LoadTextFromPersistentData( data.inventory_path );
        }

        itemData = JsonUtility.FromJson<ItemData>( inventoryJson );

        // The lists are only appended to; they start empty because each GameData is constructed
        // fresh.
        if ( itemData.item_picked_up.Length > 0 )
        {
            for ( int i = 0; i < itemData.item_picked_up.Length; i++)
            {
                itemToBeProcessed.Add( itemData.item_picked_up[i] );
            }
        }
        
        if(itemData.not_spawnable.Length > 0)
        {
            for(int i =0; i<itemData.not_spawnable.Length; i++)
            {
                notSpawnable.Add(itemData.not_spawnable[i]);
            }
        }
    }
}
