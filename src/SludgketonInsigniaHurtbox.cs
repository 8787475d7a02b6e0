/*
 * Separate hurtbox with its own health that accepts damage only once the assigned animator's
 * started bool is set, and hides its own GameObject when health is 0 or below.
 */
using UnityEngine;

public class SludgketonInsigniaHurtbox : MonoBehaviour, IHealth {
    public Animator sludgketonAnimator;
    public float currentHealth;
    public float CurrentHealth {
        get {
            return currentHealth;
        }
        set {
            if (sludgketonAnimator.GetBool("started")) {
                currentHealth = value;
            }
            // Checked after every set, even a blocked one, so any write hides an insignia that is
            // already at 0.
            if (currentHealth <= 0) {
                gameObject.SetActive(false);
            }
        }
    }
    public bool IsEnergyImmune
    {
        get
        {
            return false;
        }
    }
    public float maxHealth;
    public float MaxHealth {
        get {
            return maxHealth;
        }
    }
    // Start is called before the first frame update
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }
}
