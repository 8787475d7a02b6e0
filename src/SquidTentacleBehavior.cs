/*
 * Health, mode and helper hooks for one squid tentacle. The mode names the animator states: Start
 * plays "SquidTentacle" + mode + "_Idle", e.g. SquidTentacleAxe_Idle, and the tentacle state
 * machine builds its Walk and Idle names the same way. attackOdds is read by that state machine
 * and overwritten every frame by SquidBodyBehavior.
 */
using UnityEngine;

public class SquidTentacleBehavior : MonoBehaviour, IHealth
{
    public enum SquidTentacleMode
    { Axe, Laser, Hammer, Wave };

    public float currentHealth;
    public float maxHealth;
    public SquidTentacleMode tentacleMode;
    public GameObject repositioner;
    public GameObject scene;
    public int attackOdds = 500;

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
        GetComponent<Animator>().Play("SquidTentacle" + tentacleMode.ToString() + "_Idle");
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void ActivateRepositioner()
    {
        repositioner.SetActive(true);
    }

    public void DeactivateRepositioner()
    {
        repositioner.SetActive(false);
    }

    public void DisableSceneAndEnableRandomTiles()
    {
        scene.SetActive(false);
    }
}
