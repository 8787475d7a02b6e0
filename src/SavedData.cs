/*
 * A serializable pair of a path and a btnIndex.
 */
using UnityEngine;

[System.Serializable]
public class SavedData {

    public string path;

    public int btnIndex;

}
