/*
 * While enabled, shakes the level camera and releases fifteen pooled boulders a quarter-second
 * apart. Three seconds later it returns any boulders still active to the pool, restores the camera
 * height and disables itself. listOfBoulders records what was drawn from the pool, so both the end
 * of Emit and OnDisable can hand the survivors back.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class SludgeWormCastEmitterBehavior : MonoBehaviour
{
    private ClonePooler clonePooler;
    private HashSet<PooledClone> listOfBoulders = new HashSet<PooledClone>();
    private Transform levelCamera;
    private float originalCameraY;

    void Start()
    {
        clonePooler = GetComponent<ClonePooler>();
    }

    void OnEnable()
    {
        levelCamera = GameObject.Find("LevelCamera").transform;
        StartCoroutine(Emit());
    }

    void Update()
    {
        // Adds an offset that ping-pongs between 0 and 0.2 units above the recorded height.
        levelCamera.position = new Vector3(
            levelCamera.position.x, 
            originalCameraY + (Mathf.PingPong(Time.time, 0.05f) * 4),
            levelCamera.position.z
        );
    }

    IEnumerator Emit()
    {
        // Emit runs synchronously up to its first yield inside OnEnable, so the camera's resting
        // height is captured before Update first shakes it.
        originalCameraY = levelCamera.position.y;

        for (int boulderCount = 0; boulderCount < 15; boulderCount++) {

            yield return new WaitForSeconds(.25f);


            // The pooler is cached in Start, which has run by the time the first quarter-second
            // wait ends.
            PooledClone newBoulder = clonePooler.AquireFromPool().GetComponent<PooledClone>();

            listOfBoulders.Add(newBoulder);
        }

        yield return new WaitForSeconds(3f);

        // A boulder that hit Gulgor has already returned itself to the pool.
        listOfBoulders.RemoveWhere(aBoulder => !aBoulder.gameObject.activeSelf);
        foreach (PooledClone aBoulder in listOfBoulders) {
            aBoulder.GetComponent<Animator>().SetBool("isGrounded", false);
            aBoulder.gameObject.SetActive(false);
            aBoulder.ReturnToPool();
        }
        listOfBoulders.Clear();

        levelCamera.position = new Vector3(
            levelCamera.position.x, 
            originalCameraY, 
            levelCamera.position.z
        );

        // Disabling runs OnDisable, which finds the set already empty and resets the camera height
        // once more.
        gameObject.SetActive(false);

        yield return null;
    }


    /// <summary>
    /// Also covers the emitter being disabled mid-volley, returning whatever boulders are still
    /// out.
    /// </summary>
    void OnDisable()
    {

        listOfBoulders.RemoveWhere(aBoulder => !aBoulder.gameObject.activeSelf);
        foreach (PooledClone aBoulder in listOfBoulders) {
            aBoulder.GetComponent<Animator>().SetBool("isGrounded", false);
            aBoulder.gameObject.SetActive(false);
            aBoulder.ReturnToPool();
        }

        levelCamera.position = new Vector3(
            levelCamera.position.x, 
            originalCameraY, 
            levelCamera.position.z
        );
    }

}
