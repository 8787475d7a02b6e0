/*
 * The serializable inventory record: two arrays of object IDs stored in a Bulk file.
 */
using UnityEngine;

[System.Serializable]
public class ItemData
{
    public string[] item_picked_up;
    public string[] not_spawnable;

}
