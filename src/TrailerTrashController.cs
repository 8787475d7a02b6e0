using UnityEngine;

public class TrailerTrashController : MonoBehaviour 
{
    public TrailerTrash[] trashControl;



	/// <summary>
	/// index must be a valid index into trashControl.
	/// </summary>
	public void Disappear(int index)
    {
        trashControl[index].startFading = true;
    }

}
