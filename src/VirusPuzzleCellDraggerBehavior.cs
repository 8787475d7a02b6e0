/*
 * Turns a virus cell by dragging around it. Each drag event measures the pointer's angle around
 * the cell's screen-space centre, as seen through ButtonCamera. It passes the change since the
 * previous event to AddRotation, which halts the spin and rotates the cell.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class VirusPuzzleCellDraggerBehavior : MonoBehaviour, IBeginDragHandler, IDragHandler
{
	public VirusPuzzleBehavior cell;
	private Camera cam;
	private float previousDeg;

    // Start is called before the first frame update
    void Start()
    {
        this.cam = GameObject.Find("ButtonCamera").GetComponent<Camera>();
    }

	public void OnBeginDrag(PointerEventData eventData)
	{
		Vector2 centerPoint = RectTransformUtility.WorldToScreenPoint(this.cam, this.cell.GetComponent<RectTransform>().position);
		Vector2 mousePoint = eventData.position;
		this.previousDeg = Mathf.Atan2(mousePoint.y - centerPoint.y, mousePoint.x - centerPoint.x) * Mathf.Rad2Deg;

	}

	public void OnDrag(PointerEventData eventData)
	{
		Vector2 centerPoint = RectTransformUtility.WorldToScreenPoint(this.cam, this.cell.GetComponent<RectTransform>().position);
		Vector2 mousePoint = eventData.position;
		float mouseInRad = Mathf.Atan2(mousePoint.y - centerPoint.y, mousePoint.x - centerPoint.x);
		float mouseInDeg = mouseInRad * Mathf.Rad2Deg;

		// Crossing ±180, for example from 179 to -179, gives a step of -358, which leaves the same
		// orientation as +2.
		float rotationAddition = mouseInDeg - this.previousDeg;
		this.cell.AddRotation(rotationAddition);


		this.previousDeg = mouseInDeg;
	}

    // Update is called once per frame
    void Update()
    {
        
    }
}
