using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class BookshelfSpotBehavior : MonoBehaviour
{
	/// <summary>
	/// Shared by every spot. Entries are added in Start and never removed, so a destroyed spot's
	/// RectTransform stays in the set.
	/// </summary>
	public static HashSet<RectTransform> allInstances = new HashSet<RectTransform>();
	public DraggableWidgetBehavior insertedBook;
	public DraggableWidgetBehavior expectedBook;

    // Start is called before the first frame update
    void Start()
    {
    	// Registration happens in Start, so a spot that has never been active is not checked by
    	// drops or by the win test.
    	allInstances.Add(this.GetComponent<RectTransform>());
    }

	// Update is called once per frame
	void Update()
	{

	}

	void OnDisable()
	{

	}
}
