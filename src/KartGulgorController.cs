/*
 * Switches the player into and out of kart mode through two child KartTrigger zones while
 * canAccess is set. Entering the first sets transformToKart and removes the invisible walls;
 * entering the second clears it, restores the walls and raises resetTrigger, which blocks new
 * entries until the player is out of both zones.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class KartGulgorController : MonoBehaviour
{
	public bool canAccess;
	public bool transformToKart;
	public KartTrigger[] triggers;
	public bool switchPost;
	public Vector3[] initialTriggerPosition;
	public bool reverse;
	public bool resetTrigger;
	public bool stopNow;
    public GameObject invisibleWalls;
	// Use this for initialization
	void Awake ()
	{
		triggers = GetComponentsInChildren<KartTrigger> ();
	}

	void Start()
	{
		initialTriggerPosition = new Vector3[triggers.Length];
		// At least two KartTrigger children are needed: triggers[0] is the entry zone and
		// triggers[1] the exit zone.
		initialTriggerPosition[0] = triggers[0].transform.position;
		initialTriggerPosition[1] = triggers[1].transform.position;
	}
	// Update is called once per frame
	void Update ()
	{
		if (canAccess)
		{
			if (triggers[0].hasEntered)
			{
				transformToKart = true;
                invisibleWalls.SetActive(false);
            }
			if (triggers[1].hasEntered)
			{
				transformToKart = false;
				resetTrigger = true;
                    invisibleWalls.SetActive(true);
            }
			if (resetTrigger){
				if (!triggers [0].hasEntered && !triggers [1].hasEntered)
				{
					resetTrigger = false;
				}
			}
		}
	}
}
