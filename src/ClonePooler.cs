using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps inactive clones of original for reuse. Each clone holds a reference back so it can return
/// itself.
/// </summary>
public class ClonePooler : MonoBehaviour
{
    public PooledClone original;
    public int minimumCloneCount;
    List<GameObject> instances = new List<GameObject>();
    Queue<GameObject> availableInstances = new Queue<GameObject>();

    void Awake()
    {

    }


    void Start()
    {
        for (int i = 0; i < minimumCloneCount; ++i)
        {
            var go = Instantiate(original.gameObject);
            go.SetActive(false);

            go.GetComponent<PooledClone>().clonePooler = this;
            instances.Add(go);
            availableInstances.Enqueue(go);
        }
        // From here on, minimumCloneCount holds the number of idle instances, not the configured
        // minimum.
        minimumCloneCount = instances.Count;
    }

    public GameObject AquireFromPool()  //acquires instances from instance list and displays them
    {
        GameObject instanceQueue = null;
        if (availableInstances.Count > 0)
        {
            instanceQueue = availableInstances.Dequeue();
        }

        else
        {
            // An empty queue grows the pool. Instances are never destroyed, so the pool never
            // shrinks.
            var go = Instantiate(original.gameObject);

            go.GetComponent<PooledClone>().clonePooler = this;
            instances.Add(go);
            instanceQueue = go;
        }
        if (instanceQueue != null)
        {
            instanceQueue.SetActive(true);
        }

        minimumCloneCount = availableInstances.Count;
        return instanceQueue;

    }

    public void ReturnToPool(PooledClone pooledClone)
    {
        // Callers deactivate the object before returning it. An object returned twice is queued
        // twice.
        availableInstances.Enqueue(pooledClone.gameObject);
        minimumCloneCount = availableInstances.Count;
    }
}
