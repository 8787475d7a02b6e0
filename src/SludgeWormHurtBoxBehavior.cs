/*
 * Exposes the worm's health through IHealth and ignores writes until SetCanBeDamagedToTrue is
 * called; nothing shown turns that gate off again, and reads always pass straight through to the
 * worm.
 */
using UnityEngine;

public class SludgeWormHurtBoxBehavior : MonoBehaviour, IHealth
{
    public SludgeWormBehavior sludgeWormBehavior;
    bool canBeDamaged = false;

    public void SetCanBeDamagedToTrue()
    {
        canBeDamaged = true;
    }

    public float CurrentHealth
    {
        get { return sludgeWormBehavior.health; }
        set
        {
            if (canBeDamaged)
                sludgeWormBehavior.health = value;
        }
    }

    public float MaxHealth { get { return sludgeWormBehavior.maxHealth; } }
    public bool IsEnergyImmune { get { return false; } }

    void Start()
    {
    }

    void Update()
    {
    }

}
