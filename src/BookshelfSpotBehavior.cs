using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class BookshelfSpotBehavior : MonoBehaviour
{
	/// <summary>
	/// Shared by every spot. Each spot is in the set while it is enabled, so the set holds only the
	/// live spots of the open panel.
	/// </summary>
	public static HashSet<RectTransform> allInstances = new HashSet<RectTransform>();
	public DraggableWidgetBehavior insertedBook;
	public DraggableWidgetBehavior expectedBook;

    void OnEnable()
    {
    	// A spot that is not active is not checked by drops or by the win test.
    	allInstances.Add(this.GetComponent<RectTransform>());
    }

	// Update is called once per frame
	void Update()
	{

	}

	void OnDisable()
	{
		allInstances.Remove(this.GetComponent<RectTransform>());
	}
}
