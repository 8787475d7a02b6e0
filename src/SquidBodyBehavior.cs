/*
 * Central body of the squid boss; it keeps itself between two limit transforms and picks which of
 * four tentacles may attack. Every frame it pins each tentacle's x to its anchor in
 * tentacleLocations and sets every tentacle's attackOdds to int.MaxValue, then sets the chosen one
 * to 0. The tentacle state machine rolls Random.Range(0, odds) against odds / 2, so odds of 0
 * always attack and int.MaxValue practically never does. Every 13 seconds the choice moves to the
 * next tentacle, from 0 through 3 and back to 0.
 */
using UnityEngine;
using System;

public class SquidBodyBehavior : MonoBehaviour, IHealth
{
    public SquidTentacleBehavior[] squidTentacles;
    public Transform[] tentacleLocations;
    public float currentHealth;
    public float maxHealth;

    private DateTime lastTentacleAttack;

    private int attackingTentacleIndex;
    public Transform leftlimit;
    public Transform rightLimit;

    public float CurrentHealth
    {
        get
        {
            return currentHealth;
        }

        set
        {
            currentHealth = value;
        }
    }

    public bool IsEnergyImmune
    {
        get
        {
            return false;
        }
    }

    public float MaxHealth
    {
        get
        {
            return maxHealth;
        }
    }

    // Use this for initialization
    void Start()
    {
        lastTentacleAttack = DateTime.Now;
    }

    // Update is called once per frame
    void Update()
    {
        //capping movements
        if (transform.position.x < leftlimit.transform.position.x)
        {
            // Only x is clamped to the limit; y and z stay.
            transform.position = new Vector3(leftlimit.transform.position.x, transform.position.y, transform.position.z);
        }

        if (transform.position.x > rightLimit.transform.position.x)
        {
            transform.position = new Vector3(rightLimit.transform.position.x, transform.position.y, transform.position.z);
        }

        DateTime now = DateTime.Now;

        // DateTime.MinValue counts as unset, so no rotation happens until Start has stamped the
        // time.
        if (lastTentacleAttack != DateTime.MinValue && now - lastTentacleAttack > TimeSpan.FromSeconds(13.0f))
        {
            attackingTentacleIndex = attackingTentacleIndex < 3 ? attackingTentacleIndex + 1 : 0;
            lastTentacleAttack = now;
        }

        // The count is fixed at four, so both arrays need at least four entries.
        for (int i = 0; i < 4; i++)
        {
            squidTentacles[i].transform.position = new Vector3(tentacleLocations[i].position.x, squidTentacles[i].transform.position.y, squidTentacles[i].transform.position.z);
            squidTentacles[i].attackOdds = int.MaxValue;
        }

        squidTentacles[attackingTentacleIndex].attackOdds = 0;
    }

}
