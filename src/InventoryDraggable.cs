/*
 * Drags an inventory item onto a target to use it, driven by event-trigger callbacks. Select
 * clicks the button and records the item's anchored start position, so it must run before a drag.
 * BeginDrag stops the canvas blocking raycasts; OnDrag moves the item under the pointer and shows
 * a copy of its sprite and text in imageHolder; OnRelease consumes the item through
 * inventoryHandler when dropped near targetRect, then returns it and hides the copy. Update and
 * OnDisable show or hide the item's explanation panel to match the selector.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Linq;

public class InventoryDraggable : MonoBehaviour {
    public Canvas mainCanvas;
    public RectTransform rectThis;
    public Image imageHolder;

    public Animator effectAnimator;
    public ButtonAudio effectButton;
    Vector3 placeMent;

    Vector3 myInitialPosition;
    Vector3 initialImagePosition;

    Text imageHolderText;
    Text myText;
    Image myImage;
    Button myButton;

    public GameObject selector;
    public RectTransform targetRect;
    public ConsumableItemButtonBehavior inventoryHandler;

    /// <summary>
    /// Measured in world units between the item's and the target's transform positions in
    /// OnRelease.
    /// </summary>
    float distanceRequired = 0.9f;
    bool isSet;
	
	void Awake () 
    {
        myImage = GetComponent<Image>();
        myText = transform.GetChild(1).GetComponent<Text>();
        myButton = GetComponent<Button>();
	}

    void Start()
    {
        Debug.Log("rect this x: " + transform.position.x + " rect this y: " + transform.position.y);
        imageHolderText = imageHolder.transform.GetChild(0).GetComponent<Text>();
        // The holder starts fully transparent and is made visible only while dragging.
        imageHolder.color = new Color(1, 1, 1, 0);
        initialImagePosition = imageHolder.transform.position;
    }


    public void Select(BaseEventData data)
    {
        PointerEventData pointerData = data as PointerEventData;
        myButton.onClick.Invoke();
        myInitialPosition = new Vector3(rectThis.anchoredPosition3D.x, rectThis.anchoredPosition3D.y, 0);
    }
    public void BeginDrag(BaseEventData data)
    {
        PointerEventData pointerData = data as PointerEventData;
        // While dragging, this canvas stops blocking raycasts so the pointer can reach what lies
        // beneath; OnRelease turns it back on.
        mainCanvas.GetComponent<CanvasGroup>().blocksRaycasts = false;
    }

    public void OnDrag(BaseEventData data)
    {
        PointerEventData pointerData = data as PointerEventData;
        // The screen position is turned into world space through the canvas camera, so mainCanvas
        // needs a worldCamera.
        Vector2 position = this.mainCanvas.worldCamera.ScreenToWorldPoint(new Vector2(pointerData.position.x, pointerData.position.y));
        placeMent = rectThis.anchoredPosition3D;
        placeMent.z = 0;

        rectThis.anchoredPosition3D = new Vector3(placeMent.x, placeMent.y, placeMent.z);

        imageHolder.color = new Color(1, 1, 1, 1);
        imageHolder.transform.position = transform.position;
        imageHolder.sprite = myImage.sprite;
        imageHolderText.text = myText.text;
        rectThis.position = new Vector3(position.x, position.y, placeMent.z);
    }

    public void OnRelease(BaseEventData data)
    {
        PointerEventData pointerData = data as PointerEventData;
        rectThis.anchoredPosition3D = new Vector3(rectThis.anchoredPosition3D.x, rectThis.anchoredPosition3D.y, 0);
        float distance = Vector2.Distance(rectThis.transform.position, targetRect.transform.position);
        // An item dropped 0.5 units from the target is consumed, one 0.9 or more away is not;
        // either way it jumps back to where Select recorded it.
        if (distance < distanceRequired)
        {
            inventoryHandler.ConsumePowerup(this.gameObject);
            rectThis.anchoredPosition3D = myInitialPosition;
            effectAnimator.SetTrigger("play");
            effectButton.OnPowerUpSelect();
        }
        else
        {
            rectThis.anchoredPosition3D = myInitialPosition;
        }
        imageHolder.color = new Color(1, 1, 1, 0);
        imageHolder.transform.position = initialImagePosition;
        mainCanvas.GetComponent<CanvasGroup>().blocksRaycasts = true;

    }

    void Update()
    {
        if(selector.activeInHierarchy)
        {
            // Panels are matched by name, so an item named X pairs with Panel_X; FirstOrDefault
            // gives null when no panel matches, so each item needs one.
            GameObject currentObject = inventoryHandler.explanationPanels.Where(
                eP => eP.name == "Panel_" + this.gameObject.name).FirstOrDefault();
            currentObject.SetActive(true);
        }
        else
        {
            GameObject currentObject = inventoryHandler.explanationPanels.Where(
                eP => eP.name == "Panel_" + this.gameObject.name).FirstOrDefault();
            currentObject.SetActive(false);
        }
    }

    void OnDisable()
    {
        // Turning the item off also clears its selector and hides its panel, so neither stays
        // shown while the item is inactive.
        selector.SetActive(false);
        GameObject currentObject = inventoryHandler.explanationPanels.Where(
                eP => eP.name == "Panel_" + this.gameObject.name).FirstOrDefault();
        currentObject.SetActive(false);
    }
}
