/*
 * Makes the attached Image fully opaque white, fetching the Image on each call.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoryItemWidget : MonoBehaviour {

    Image image;

    public void Unlock()
    {
        image = GetComponent<Image>();
        image.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
    }
}
