/*
 * Object pool that builds minimumCloneCount inactive copies of original in Start, hands them out
 * from a queue, and creates extras when the queue is empty. Each clone's PooledClone receives a
 * reference to this pooler so that it can hand itself back. After Start, minimumCloneCount is
 * overwritten to track how many instances are available.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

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
            var clone = Instantiate(original.gameObject);
            clone.SetActive(false);

            clone.GetComponent<PooledClone>().clonePooler = this;
            instances.Add(clone);
            availableInstances.Enqueue(clone);
        }
        // Right after this prefill, the value equals the number of clones built.
        minimumCloneCount = instances.Count;
    }

    public GameObject AquireFromPool()  //acquires instances from instance list and displays them
    {
        GameObject instance = null;
        // An empty queue grows the pool; the new clone is listed in instances but enters the queue
        // only when it is returned.
        if (availableInstances.Count > 0)
        {
            instance = availableInstances.Dequeue();
        }

        else
        {
            var clone = Instantiate(original.gameObject);

            clone.GetComponent<PooledClone>().clonePooler = this;
            instances.Add(clone);
            instance = clone;
        }
        if (instance != null)
        {
            instance.SetActive(true);
        }

        // Now mirrors the available count rather than a minimum, e.g. 3 queued and one taken gives
        // 2.
        minimumCloneCount = availableInstances.Count;
        return instance;

    }

    /// <summary>
    /// The object is only queued here; callers such as BulletBehavior deactivate it first.
    /// </summary>
    public void ReturnToPool(PooledClone pooledClone)
    {
        availableInstances.Enqueue(pooledClone.gameObject);
        minimumCloneCount = availableInstances.Count;
    }
}
