using UnityEngine;

public class SnakeBossHurtBox : MonoBehaviour, IHealth
{
    public SnakeBossBehavior snakeBoss;

    /// <summary>
    /// Reads and writes the snake boss's health directly. Writes are dropped until the boss
    /// animator's "started" is set.
    /// </summary>
    public float CurrentHealth 
    {
        get { return snakeBoss.health; }
        set 
        {
            if (snakeBoss.animator.GetBool("started"))
            {
                snakeBoss.health = value;
            }
        }
    }

    public float MaxHealth { get { return snakeBoss.maxHealth; } }

    public bool IsEnergyImmune
    {
        get { return false; }
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
