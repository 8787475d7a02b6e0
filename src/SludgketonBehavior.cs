/*
 * Holds the Sludgketon boss's health for the IHealth interface and offers parameterless public
 * methods that switch scene pieces on or off, such as attack entities, debris platform animators,
 * the force field, shadows and the prematureEnder object. Start caches the camera, the earthquake
 * AudioSource and the DataHandler, and Update copies the stored sound settings onto that source
 * every frame. Writes through CurrentHealth take effect only after SetStart sets the animator's
 * started bool, while Revive and DoubleRevive write the field directly to refill it. The camera
 * shake bobs the camera above a stored baseline Y for two seconds and then puts it back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SludgketonBehavior : MonoBehaviour, IHealth {
    public SludgketonInsigniaHurtbox[] insigniaHealthOrbs;
    public float currentHealth;
    public GameObject earthquakeSound;
    private AudioSource earthquakeAudioSource;
    private DataHandler dataHandler;
    public float maxHealth;
    private Animator animator;
    private Collider2D col;
    public GameObject[] volleyAttackEntities;
    public GameObject fightScene;
    public GameObject prematureEnder;

    public GameObject shadows;

    public Animator[] debrisPlatforms;
    public Animator debrisForceField;

    private Transform levelCamera;
    private float originalCameraY;

    public Image[] barImages;
    private int revives = 0;
    /// <summary>
    /// Revive doubles this before dividing, so with maxHealth 100 successive Revives give 50, then
    /// 25, then 12.5; DoubleRevive resets it to 1.
    /// </summary>
    private int reviveLifeDivider = 1;
    /// <summary>
    /// DoubleRevive increments revives before indexing, so its first call paints the bars red and
    /// its second blue.
    /// </summary>
    private Color[] barColors = new Color[] { Color.green, Color.red, Color.blue };
    public float CurrentHealth {
        get {
            return currentHealth;
        }
        // Writes apply only after SetStart. Only the set that takes health to 0 or below plays
        // the death, so later hits on the dead boss do not replay it.
        set {
            // Captured before the write so that only the crossing from alive to dead is detected.
            bool wasAlive = currentHealth > 0;
            if (animator.GetBool("started")) {
                currentHealth = value;
            }
            if (wasAlive && currentHealth <= 0) {
                // The achievement is reported only for a signed-in local user, and the completion
                // callback ignores its result.
                if (Social.localUser.authenticated)
                {
                    Social.ReportProgress("ACHIEVEMENT_ID_PLACEHOLDER", 100.0, (bool success) => { });
                }
                Debug.Log("achievement unlocked on sludge");
                GetComponent<Animator>().Play("Sludgketon_Death");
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
    public float MaxHealth {
        get {
            return maxHealth;
        }
    }
    private void Start() {
        col = GetComponent<Collider2D>();
        animator = GetComponent<Animator>();
        // Needs an object named LevelCamera and one tagged DataHandler in the scene, otherwise the
        // member access on the null result throws.
        levelCamera = GameObject.Find("LevelCamera").transform;
        // Taken here because on the first enable OnEnable runs before Start, while levelCamera is
        // still null.
        originalCameraY = levelCamera.position.y;
        earthquakeAudioSource = earthquakeSound.GetComponent<AudioSource>();
        dataHandler = GameObject.FindGameObjectWithTag("DataHandler").GetComponent<DataHandler>();
    }

    private void Update() {
        // Copied every frame so that changes to the sound settings apply during the fight.
        earthquakeAudioSource.volume = dataHandler.storedSFXvolume;
        earthquakeAudioSource.mute = dataHandler.storedSFXmuteValue;
    }

    public void SetStart() {
        // SludgketonInsigniaHurtbox reads a bool with the same name from its own assigned animator
        // to gate its damage.
        animator.SetBool("started", true);
    }

    public void ActivateRepositioner() {
        foreach (GameObject volleyAttackEntity in volleyAttackEntities) {
            volleyAttackEntity.SetActive(true);
        }
    }

    public void DeactivateRepositioner() {
        foreach (GameObject volleyAttackEntity in volleyAttackEntities) {
            volleyAttackEntity.SetActive(false);
        }
    }

    public void DeactivateFightScene() {
        prematureEnder.SetActive(true);
    }

    public void DeactivateShadow() {
        shadows.SetActive(false);
    }

    public void DebrisPlatformGather() {
        foreach (Animator a in this.debrisPlatforms) {
            a.SetBool("gathered", true);
        }
    }

    public void DebrisPlatformScatter() {
        foreach (Animator a in this.debrisPlatforms) {
            a.SetBool("gathered", false);
        }
    }

    public void ActivateDebrisForceField() {
        debrisForceField.SetTrigger("spin");
    }

    /// <summary>
    /// Baseline Y that the shake offsets from and restores. It is taken only when the camera
    /// reference is already set; Start takes the first one.
    /// </summary>
    private void OnEnable() {
        if (levelCamera != null) {
            originalCameraY = levelCamera.position.y;
        }
    }

    public void StartCameraShake() {
        // Each call starts an independent coroutine, so overlapping calls both write the camera's
        // Y.
        StartCoroutine(CameraShake());
    }

    private IEnumerator CameraShake() {
        // The duration is measured in wall-clock time rather than game time.
        System.DateTime startTime = System.DateTime.Now;
        while (System.DateTime.Now - startTime < System.TimeSpan.FromSeconds(2.0)) {
            if (!earthquakeSound.activeInHierarchy) {
                earthquakeSound.SetActive(true);
            }
            // PingPong over 0.05 times 4 keeps the offset between 0 and 0.2 above baseline; at
            // Time.time 0.07 it is (0.05 - 0.02) * 4 = 0.12.
            levelCamera.position = new Vector3(levelCamera.position.x, originalCameraY + Mathf.PingPong(Time.time, 0.05f) * 4.0f, levelCamera.position.z);
            yield return new WaitForSeconds(0);
        }
        if (earthquakeSound.activeInHierarchy) {
            earthquakeSound.SetActive(false);
        }
        // Restores the exact baseline so no residual offset is left behind.
        levelCamera.position = new Vector3(levelCamera.position.x, originalCameraY, levelCamera.position.z);
        yield return null;
    }

    public void Revive() {
        reviveLifeDivider *= 2;
        // Writes the field directly, which bypasses both the started gate and the death check in
        // CurrentHealth.
        currentHealth = maxHealth / reviveLifeDivider;
    }

    public void DoubleRevive() {
        revives++;
        foreach (Image image in barImages) {
            image.color = barColors[revives];
        }
        reviveLifeDivider = 1;
        // Doubles the maximum and refills to it, so 100 becomes 200, and the next Revive then
        // gives 100.
        maxHealth *= 2;
        currentHealth = maxHealth;
    }
}
