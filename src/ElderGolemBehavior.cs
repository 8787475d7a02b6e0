/*
 * Runs the elder golem boss. Its health only changes once SetStarted has set the animator's
 * "started" flag. A lethal hit plays the death animation and starts a coroutine that hands the
 * camera back to the player, waits for the pan to end, then activates the younger golem's scene
 * trigger. Public methods toggle the player-pinning object, fire the wave and start a two-second
 * camera shake with the earthquake sound. Each frame Update holds the golem at its enabled height
 * and copies the stored SFX volume and mute settings onto the earthquake audio.
 */
using System;
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;

public class ElderGolemBehavior : MonoBehaviour, IHealth
{
    public GameObject gulgorReposition;
    public Animator animator;
    public Animator youngerGolemAnimator;
    public ElderGolemWaveBehavior elderGolemWave;

    public GameObject playerGulgor;
    public Transform playerGulgorTransform;

    public GameObject earthquakeSound;

    private AudioSource earthquakeAudioSource;
    
    private DataHandler dataHandler;

    private Transform levelCamera;
    /// <summary>
    /// Camera height that the shake oscillates above and returns to when it ends.
    /// </summary>
    private float originalCameraY;
    /// <summary>
    /// Golem height captured on enable; Update forces the golem back to it every frame.
    /// </summary>
    private float originalY;

    public float currentHealth;

    public RatKingEncounterCutsceneScripts olderGolemSceneHandler;
    public GameObject youngerGolemSceneTrigger;
    public float maxHealth;

    public float CurrentHealth
    {
        get => currentHealth;
        set
        {
            // Hits that land before the intro finishes, or after death, leave health untouched.
            if (animator.GetBool("started") && currentHealth > 0)
            {
                currentHealth = value;
                // Any value at or below zero counts as death, e.g. 5 set to -2; death triggers
                // only once because later sets fail the check above.
                if (currentHealth <= 0)
                {
                    animator.Play("ElderGolem_Death");
                    
                    StartCoroutine(TransferToYoungerGolem());
                }
            }
        }
    }

    public bool IsEnergyImmune => true;

    public IEnumerator TransferToYoungerGolem()
    {
        olderGolemSceneHandler.TransferTargetFromCenteringObjectToPlayer();
        
        // The younger golem's trigger waits until the follow camera finishes its dramatic pan back
        // to the player.
        yield return new WaitUntil(() => !olderGolemSceneHandler.followCam.dramaticCameraPanning);
        
        youngerGolemSceneTrigger.SetActive(true);
    }

    
    public float MaxHealth => maxHealth;

    void Start()
    {
        playerGulgor = GameObject.Find("Player_Gulgor");
        animator = GetComponent<Animator>();
        playerGulgorTransform = playerGulgor.transform;
        levelCamera = GameObject.Find("LevelCamera").transform;
        originalCameraY = levelCamera.position.y;
        earthquakeAudioSource = earthquakeSound.GetComponent<AudioSource>();
        // Start throws if the player, the LevelCamera object or the DataHandler tag is not in the
        // scene.
        dataHandler = GameObject.FindGameObjectWithTag("DataHandler").GetComponent<DataHandler>();
        
    }

    void OnEnable()
    {
        // OnEnable runs before Start on the first activation, so the camera baseline is only taken
        // here on later activations; Start takes the first one.
        if (levelCamera != null)
        {
            originalCameraY = levelCamera.position.y;
        }

        originalY = transform.position.y;
    }

    public void ActivateGulgorReposition()
    {
        gulgorReposition.SetActive(true);
    }

    public void DeactivateGulgorReposition()
    {
        gulgorReposition.SetActive(false);
    }

    public void ActivateWave()
    {
        elderGolemWave.TriggerWave();
    }

    public void StartCameraShake()
    {
        StartCoroutine(CameraShake());
    }

    IEnumerator CameraShake()
    {
        var startTime = DateTime.Now;

        while (DateTime.Now - startTime < TimeSpan.FromSeconds(2))
        {
            if (!earthquakeSound.activeInHierarchy)
            {
                earthquakeSound.SetActive(true);
            }
            
            // PingPong bounces between 0 and 0.05 every 0.1 s, so times 4 the camera rises 0 to
            // 0.2 units above its baseline and never drops below it.
            levelCamera.position = new Vector3(levelCamera.position.x,
                originalCameraY + Mathf.PingPong(Time.time, 0.05f) * 4, levelCamera.position.z);
            // A zero-second wait resumes on a later frame, so the shake updates about once per
            // frame until two seconds of wall-clock time pass.
            yield return new WaitForSeconds(0);
        }

        if (earthquakeSound.activeInHierarchy)
        {
            earthquakeSound.SetActive(false);
        }
        
        levelCamera.position = new Vector3(levelCamera.position.x, originalCameraY, levelCamera.position.z);

        yield return null;
    }

    void Update()
    {
        transform.position = new Vector3(transform.position.x, originalY,
            transform.position.z); // fixed yo-yo bug when animation curve not at 0

        earthquakeAudioSource.volume = dataHandler.storedSFXvolume;
        earthquakeAudioSource.mute = dataHandler.storedSFXmuteValue;
    }

    public void SetStarted()
    {
        animator.SetBool("started", true);
    }
}
