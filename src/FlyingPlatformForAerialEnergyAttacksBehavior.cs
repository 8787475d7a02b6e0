/*
 * Keeps a platform under the player for two seconds. On enable it snaps 0.75 units below
 * gulgorTransform, then follows only its x position.
 */
using UnityEngine;

public class FlyingPlatformForAerialEnergyAttacksBehavior : MonoBehaviour
{
    public Transform gulgorTransform;

    System.DateTime enableTime = new System.DateTime();

    void OnEnable()
    {
        transform.position = gulgorTransform.position + new Vector3(0, -0.75f, 0);
        enableTime = System.DateTime.Now;
    }

    void Update()
    {

        transform.position = new Vector3(gulgorTransform.position.x, transform.position.y, transform.position.z);

        // DateTime.Now is wall-clock time, so the two-second limit still runs out while
        // Time.timeScale is zero.
        if( System.DateTime.Now - enableTime > System.TimeSpan.FromSeconds(2))
        {
            gameObject.SetActive(false);
        }
    }

    void OnDisable()
    {
    }
}
