/*
 * Repairs the persistent save folders once, on Awake. If either SavedGames or Bulk is missing, the
 * whole persistent data folder is deleted. Otherwise each file in SavedGames is decrypted and read
 * as Data. A file with no inventory_path gets a new empty inventory file in Bulk and has that path
 * recorded. Every file is then re-encrypted and written back to its own path.
 */
using UnityEngine;
using System.IO;

public class DataUpdater : MonoBehaviour
{
    DirectoryInfo savedGamePath;
    DirectoryInfo bulkGamePath;
    DirectoryInfo mainPath;

    FileInfo[] savedGameInfo;
    FileInfo[] bulkGameInfo;

    string savePath;
    string bulkPath;

    public Data data = new Data();
    public UserData userData = new UserData();
    public ItemData item = new ItemData();

    void Awake ()
    {
        savedGamePath = new DirectoryInfo( Application.persistentDataPath + "/SavedGames" );
        bulkGamePath = new DirectoryInfo( Application.persistentDataPath + "/Bulk" );
        mainPath = new DirectoryInfo( Application.persistentDataPath );

        // Even one missing folder wipes both, because DeleteAllData is given the root persistent
        // path.
        if ( !savedGamePath.Exists || !bulkGamePath.Exists )
        {
            DeleteAllData( mainPath.ToString( ) );
        }
        else if ( savedGamePath.Exists && bulkGamePath.Exists )
        {
            savePath = Application.persistentDataPath + "/SavedGames/";
            bulkPath = Application.persistentDataPath + "/Bulk";
            Debug.Log( "savePath: " + savePath );

            // "*.*" takes every file in the folder, the autosave included, and each must decrypt
            // to Data JSON.
            savedGameInfo = savedGamePath.GetFiles( "*.*" );

            if ( savedGameInfo.Length > 0 )
            {
                foreach ( FileInfo info in savedGameInfo )
                {
                    data = JsonUtility.FromJson<Data>( FileReader.LoadTextFromPersistentData( info.FullName ) );

                    // Worked example: path ".../SavedGames/SaveGame3.json" becomes
                    // "SaveGame3.json", then "SaveGame3", giving
                    // ".../Bulk/SaveGame3_Objects.json". Stripping works only when data.path
                    // begins with the current savePath.
                    string trimPath = data.path.Replace( savePath, string.Empty ).Trim( );
                    string fileName = trimPath.Replace( ".json", string.Empty ).Trim( );

                    Debug.Log( "FileName: " + fileName );

                    string itemPath = bulkPath + "/" + fileName + "_Objects.json";
                    string serializedDataContent = string.Empty;
                    string serializedItemContent = string.Empty;
                    Debug.Log( "item edit path:" + itemPath );

                    string dataPath = info.FullName;

                    // Both null and empty count as missing. The shared item object is reset to
                    // empty arrays so each new inventory file starts blank.
                    if ( data.inventory_path == string.Empty || data.inventory_path == null )
                    {
                        data.inventory_path = itemPath;
                        item.item_picked_up = new string[0];
                        item.not_spawnable = new string[0];

                        serializedItemContent = JsonUtility.ToJson( item );
                        File.WriteAllBytes( itemPath, Encryption.Encrypt( serializedItemContent ) );
                    }

                    // The file is rewritten even when nothing changed; its content is the
                    // re-serialized Data, so any JSON fields Data does not hold are dropped.
                    File.Delete( dataPath );
                    serializedDataContent = JsonUtility.ToJson( data );
                    File.WriteAllBytes( info.FullName, Encryption.Encrypt( serializedDataContent ) );
                }
            }
        }
	}

    void Start( )
    {}

    private void EmptyInventoryCreation( )
    { }


    public static void DeleteFile( string path )
    {
        File.Delete( path );
    }

    /// <summary>
    /// Recurses depth first. Files have their attributes set to Normal before deletion, and each
    /// directory is removed non-recursively only after its contents are gone, including the root
    /// passed in.
    /// </summary>
    public static void DeleteAllData( string path )
    {
        string[] files = Directory.GetFiles( path );
        string[] directories = Directory.GetDirectories( path );

        foreach ( string file in files )
        {
            File.SetAttributes( file, FileAttributes.Normal );
            File.Delete( file );
        }

        foreach ( string directory in directories )
        {
            DeleteAllData( directory );
        }

        Directory.Delete( path, false );
    }
}
