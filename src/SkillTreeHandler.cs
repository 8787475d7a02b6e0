/*
 * Waits until the static start counter on `SlimeFilledBehavior` leaves -1 and then is not
 * positive. It then deactivates this object's parent and activates the level-up camera.
 */
using System.Collections;
using UnityEngine;

public class SkillTreeHandler : MonoBehaviour
{
    public Camera levelUpSystemCamera;

    // Use this for initialization
    void Start() => StartCoroutine(WaitForInitializationAndDeactivate());

    private IEnumerator WaitForInitializationAndDeactivate()
    {
        yield return new WaitWhile(() => SlimeFilledBehavior.containersStartingCount == -1);
        yield return new WaitWhile(() => SlimeFilledBehavior.containersStartingCount > 0);

        transform.parent.gameObject.SetActive(false);
        levelUpSystemCamera.gameObject.SetActive(true);
        yield return null;
    }
}
