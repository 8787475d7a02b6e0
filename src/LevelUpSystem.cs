/*
 * Pauses game time while enabled and lets the player pan and zoom the `stuffToDragAlong` object.
 * Dragging moves it by the pointer delta. `Resize` changes its uniform scale and keeps its
 * position proportional to that scale. `ShiftFocus` jumps to preset positions stored in unscaled
 * units and multiplied by the current x-scale. Two further methods set static values that
 * `SlimeFilledBehavior` and `UnlockableSkill` read.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class LevelUpSystem : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public GameObject stuffToDragAlong;
    /// <summary>
    /// Must be nonzero; a larger value moves the object less per pointer pixel.
    /// </summary>
    public float dragStrength;        // How sensitive is the dragging

    static Dictionary<string, int> vg;

    private void OnEnable()
    {
        // Freezes scaled-time gameplay while this is active; `SlimeFilledBehavior` fills with
        // unscaled time, so it keeps running.
        Time.timeScale = 0;
    }

    private void OnDisable()
    {
        // Resets to exactly 1, not to whatever scale was set before enabling.
        Time.timeScale = 1;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {

    }

    public void OnDrag(PointerEventData eventData)
    {

        // Translate works in the object's own space by default; for example, a delta of (20, 10)
        // with `dragStrength` 2 moves it by (10, 5).
        stuffToDragAlong.transform.Translate(eventData.delta / dragStrength);
        Vector3 pos = stuffToDragAlong.transform.localPosition / stuffToDragAlong.transform.localScale.x;

    }

    public void OnEndDrag(PointerEventData eventData)
    {

    }

    public void Resize(float scale)
    {
        // This holds a reference to the same `Transform`, not a snapshot, so position must be
        // computed before the scale is overwritten below.
        var previousTransform = stuffToDragAlong.transform;
        // Divides out the old scale and applies the new one; for example, position (100, 50) at
        // scale 2 resized to 3 becomes (150, 75), with z kept.
        stuffToDragAlong.transform.localPosition = new Vector3(previousTransform.localPosition.x / previousTransform.localScale.x * scale, previousTransform.localPosition.y / previousTransform.localScale.y * scale, previousTransform.localPosition.z);
        stuffToDragAlong.transform.localScale = new Vector3(scale, scale, scale);
    }

    public void ShiftFocus(string focusName)
    {
        var previousTransform = stuffToDragAlong.transform;

        // An unknown name leaves the position unchanged; the multiplication also scales z.
        switch (focusName)
        {
            case "beam":
                stuffToDragAlong.transform.localPosition = new Vector3(374.1f, -109.1f, 1) * stuffToDragAlong.transform.localScale.x;
                break;
            case "wave":
                stuffToDragAlong.transform.localPosition = new Vector3(-345.1f, 270.5f, 1f) * stuffToDragAlong.transform.localScale.x;
                break;
            case "scatterbomb":
                stuffToDragAlong.transform.localPosition = new Vector3(-278.9f, -352.3f, 1) * stuffToDragAlong.transform.localScale.x;
                break;
            case "axe":
                stuffToDragAlong.transform.localPosition = new Vector3(-107.5f, -376.7f, 1) * stuffToDragAlong.transform.localScale.x;
                break;
            case "hammer":
                stuffToDragAlong.transform.localPosition = new Vector3(134.2f, 698.9f, 1) * stuffToDragAlong.transform.localScale.x;
                break;
            case "porcuspike":
                stuffToDragAlong.transform.localPosition = new Vector3(247f, -266.9f, 0.7f) * stuffToDragAlong.transform.localScale.x;
                break;
            case "home":
                stuffToDragAlong.transform.localPosition = new Vector3(10f, -680f, 1) * stuffToDragAlong.transform.localScale.x;
                break;
        }
    }

    public void SetFillSpeed(float factor)
    {
        // Static, so it changes the fill rate of every container at once.
        SlimeFilledBehavior.fillSpeedFactor = factor;
    }

    public void ToggleGodMode()
    {
        UnlockableSkill.everythinglearned = !UnlockableSkill.everythinglearned;
    }
}
