/// <summary>
/// Health of anything the player's shots and hitboxes can damage, such as bosses and their hurt
/// boxes. Damage is dealt by lowering CurrentHealth.
/// </summary>
public interface IHealth
{
    float CurrentHealth { get; set; }

    float MaxHealth { get; }

    /// <summary>
    /// Energy shots (bullets, laser, missiles) pass over a target while this is true.
    /// </summary>
    bool IsEnergyImmune { get; }
}
