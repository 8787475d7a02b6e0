using UnityEngine;

// Forces a NPC's location to reset to its starting location upon being activated upon being reactivated
// Necessary b/c scripts are dormant until Unity's Awake method is called, which happens once effectively.
public class LocationRestoreableBehavior : MonoBehaviour
{
	protected bool hasRestorePoint;
	protected Vector3 originPoint;

	/// <summary>
	/// Does nothing until Start has captured a restore point, so the first OnEnable keeps the
	/// placed position.
	/// </summary>
	protected virtual void ReapplyRestorePoint()
	{
		if (hasRestorePoint) 
		{
			transform.position = originPoint;
		}
	}

	protected virtual void ConstructRestorePoint()
	{
		// Captured once; later Starts or calls do not move the saved origin.
		if (!hasRestorePoint) 
		{
			originPoint = transform.position;
			hasRestorePoint = true;
		}
	}

	void Awake () 
	{
		
	}

	/// <summary>
	/// OnEnable runs on every reactivation, unlike Awake and Start, so position resets here.
	/// </summary>
	void OnEnable () 
	{
		ReapplyRestorePoint ();
	}

	void Start () 
	{
		ConstructRestorePoint ();	
	}

	void Update () 
	{
		
	}
}
