using UnityEngine;
using UnityEngine.UI;

public class LevelUpSystemShowUnshow : MonoBehaviour
{
    public Canvas itemsToShowUnshow;               // The thing that is shown or unshown when the button is pressed

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void ShowUnshow()
    {
        // Toggles only the Canvas component, so the objects stay active and their scripts keep
        // running while hidden.
        itemsToShowUnshow.enabled = !itemsToShowUnshow.enabled;
    }
}
