/*
 * Records its RectTransform's width and height once, at Start, into public fields.
 */
using UnityEngine;

public class UIWaterController : MonoBehaviour
{
    public float width;
    public float height;
    private RectTransform rt;
    private void Awake()
    {
        // Cached in Awake, which runs before Start reads it.
        rt = GetComponent<RectTransform>();
    }
    void Start()
    {
        this.width = rt.rect.width;
        this.height = rt.rect.height;
    }
}
