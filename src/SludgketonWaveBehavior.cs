using UnityEngine;

/// <summary>
/// No logic; Start and Update are empty.
/// </summary>
public class SludgketonWaveBehavior : MonoBehaviour {
    // Start is called before the first frame update
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }
}
