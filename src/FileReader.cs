/*
 * Two text loaders: one reads a Resources TextAsset, the other decrypts a file's raw bytes through
 * Encryption.Decrypt.
 */
using UnityEngine;
using System.IO;
using System;

public class FileReader
{
    public static string LoadTextFromResource( string path )
    {
        // Resources.Load takes paths without the file extension, so ".json" is removed first.
        string newPath = path.Replace( ".json", string.Empty );

        var dataFile = Resources.Load<TextAsset>( newPath );

        var json = dataFile.text;

        return json;
    }

    public static string LoadTextFromPersistentData( string path )
    {
        var json = Encryption.Decrypt( File.ReadAllBytes( path ) );

        return json;
    }
}
