/*
 * Lets callers start one trash piece fading by its array index.
 */
using UnityEngine;

public class TrailerTrashController : MonoBehaviour 
{
    public TrailerTrash[] trashControl;



	public void Disappear(int num)
    {
        trashControl[num].startFading = true;
    }

}
