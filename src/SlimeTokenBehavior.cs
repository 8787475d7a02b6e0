/*
 * Spawns pooled slime token pickups where this object's particles hit colliders and reports each
 * one to a SlimeTokenAudio it creates in Start. When the particle system has no live particles it
 * sets destroy, which that audio object waits for, and removes itself half a second later.
 */
using System.Collections.Generic;
using UnityEngine;

public class SlimeTokenBehavior : MonoBehaviour
{
    // Caching
    List<ParticleCollisionEvent> collisionEvents;
    ClonePooler slimeTokenPooler;
    HashSet<Vector3> pickupSpawnPoints;

    public GameObject tokenAudio;
    SlimeTokenAudio slimeAudio;


    ParticleSystem pSystem;

    public bool destroy;

    public List<GameObject> slimesDropped = new List<GameObject>();
    // Use this for initialization
    void Start()
    {
        pSystem = GetComponent<ParticleSystem>();

        pickupSpawnPoints = new HashSet<Vector3>();
        slimeTokenPooler = GameObject.Find("SlimeTokenPickupPooler").GetComponent<ClonePooler>();

        GameObject slimeTokenAudio = Instantiate(tokenAudio, transform.position, Quaternion.identity);
        slimeAudio = slimeTokenAudio.GetComponent<SlimeTokenAudio>();
        slimeAudio.instantiator = this;

        collisionEvents = new List<ParticleCollisionEvent>();
    }

    // Update is called once per frame
    void Update()
    {
        if (gameObject.activeSelf == true)
        {
            if (pSystem.IsAlive() == false)
            {
                if (destroy == false)
                {

                    destroy = true;

                    Destroy(gameObject, 0.5f);
                }
            }
        }
    }

    void OnParticleCollision(GameObject other)
    {
        // GetCollisionEvents refills collisionEvents with the hits against other, and the loop
        // walks that list.
        int numCollision = pSystem.GetCollisionEvents(other, collisionEvents);

        foreach (ParticleCollisionEvent collision in collisionEvents)
        {

            Vector3 collideAt = collision.intersection;

            GameObject collectibles = slimeTokenPooler.AquireFromPool();

            // Tokens landing on an object tagged "wall" are placed 0.05 below the hit point.
            collectibles.transform.position = new Vector3(collideAt.x, (collideAt.y - ((other.tag == "wall") ? 0.05f : 0)), collideAt.z);
            slimeAudio.numberOfTokens += 1;
            slimeAudio.slimesDropped.Add(collectibles);


            // The HashSet keeps each distinct hit point once.
            pickupSpawnPoints.Add(collideAt);
        }
    }

}
