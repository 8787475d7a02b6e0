/*
 * Keeps a debris platform six units left of the boss on the x axis every frame and runs a longer
 * camera shake. The shake first waits until the dialog's CurrentDisplayedLine reaches 10 or the
 * dialog is no longer active and enabled, then bobs the camera for eight seconds and restores the
 * baseline Y.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SludgketonDebrisPlatformBehavior : MonoBehaviour {
    public Transform sludgKeton;
    private Transform levelCamera;
    private float originalCameraY;
    // Start is called before the first frame update
    void Start() {
        levelCamera = GameObject.Find("LevelCamera").transform;
        originalCameraY = levelCamera.position.y;
    }

    // Update is called once per frame
    void Update() {
        // Only x follows the boss; y and z stay where they are.
        transform.position = new Vector3(sludgKeton.position.x - 6, transform.position.y, transform.position.z);
    }

    private void OnEnable() {
        if (levelCamera != null) {
            originalCameraY = levelCamera.position.y;
        }
    }

    public void StartCameraShake() {
        StartCoroutine(CameraShake());
    }

    private IEnumerator CameraShake() {
        ConversationProcessor conversationProcessor = GameObject.Find("AllPurposeInGameDialog").GetComponent<ConversationProcessor>();
        // WaitUntil re-checks the condition every frame.
        yield return new WaitUntil(() => conversationProcessor.CurrentDisplayedLine >= 10 || !conversationProcessor.isActiveAndEnabled);
        System.DateTime startTime = System.DateTime.Now;
        while (System.DateTime.Now - startTime < System.TimeSpan.FromSeconds(8.0)) {
            // Uses unscaled time, so the bobbing continues even while game time is paused.
            levelCamera.position = new Vector3(levelCamera.position.x, originalCameraY + Mathf.PingPong(Time.unscaledTime, 0.05f) * 4.0f, levelCamera.position.z);
            yield return new WaitForSeconds(0);
        }
        levelCamera.position = new Vector3(levelCamera.position.x, originalCameraY, levelCamera.position.z);
        yield return null;
    }
}
