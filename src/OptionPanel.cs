using UnityEngine;

public class OptionPanel : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
	// Start runs only once, so reopening later stays visible.
	this.gameObject.SetActive(false);
    }
}
