/*
 * Drives an on-screen analog stick. Pointer down and drag turn the touch point into a vector
 * clamped to the unit circle, store it in inputPosition and move the knob image to match. The
 * stick goes back to zero when the pointer is released, when the reset flag is set, or when the
 * component is disabled. In the tutorial setup, the first touch hides the arrow pointer.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class AnalogController : MonoBehaviour, IDragHandler, IPointerDownHandler, IPointerUpHandler 
{
	/// <summary>
	/// The Image on this object. Its rect sets the stick's area and scale.
	/// </summary>
	Image background;
	/// <summary>
	/// The Image on the first child, moved as the stick knob. Awake expects that child to exist.
	/// </summary>
	Image controller;
	public Vector3 inputPosition;
	/// <summary>
	/// Read once in Update and cleared there, so setting it recenters the stick on the next frame.
	/// </summary>
	public bool reset;

	//*for kart only
	public bool hasTutorial;
	public GameObject arrowPointer;

	void Awake () {
		background = GetComponent<Image>();
		controller = transform.GetChild(0).GetComponent<Image>();
	}

	public virtual void OnDrag (PointerEventData data)
	{
		Vector2  position;
		if(RectTransformUtility.ScreenPointToLocalPointInRectangle (background.rectTransform, data.position, data.pressEventCamera, out position))
		{
			// Dividing by the rect size turns local units into fractions of the background. For
			// example, local (-50, 75) on a 100×100 rect becomes (-0.5, 0.75).
			position.x = position.x/background.rectTransform.sizeDelta.x;
			position.y = position.y/background.rectTransform.sizeDelta.y;

			// x maps with *2+1 and y with *2-1. The example above gives (0, 0.5).
			inputPosition = new Vector3 (position.x*2 +1, position.y *2-1);
			// Corners are pulled onto the circle. (1, 1) becomes about (0.707, 0.707), so
			// diagonals are no stronger than straight pushes.
			inputPosition = (inputPosition.magnitude > 1) ? inputPosition.normalized : inputPosition;

			// The knob offset is the input times half the background size, so full input puts the
			// knob on the edge.
			controller.rectTransform.anchoredPosition = new Vector3(inputPosition.x *(background.rectTransform.sizeDelta.x/2), inputPosition.y *(background.rectTransform.sizeDelta.y/2));

			if(hasTutorial && arrowPointer != null)
			{
				if (arrowPointer.activeInHierarchy)
				{
					arrowPointer.SetActive(false);
				}			
			}

		}
	}

	public virtual void OnPointerDown(PointerEventData data)
	{
		OnDrag(data);
		
		if(hasTutorial && arrowPointer != null)
		{
			if (arrowPointer.activeInHierarchy)
			{
				arrowPointer.SetActive(false);
			}			
		}


	}

	public virtual void OnPointerUp(PointerEventData data)
	{
		inputPosition = Vector3.zero;
		controller.rectTransform.anchoredPosition = Vector3.zero;
	}

	void Update()
	{
		if(reset)
		{
			reset = false;
			inputPosition = Vector3.zero;
			controller.rectTransform.anchoredPosition = Vector3.zero;
		}
	}

    void OnDisable ()
    {
        inputPosition = Vector3.zero;
    }
}
