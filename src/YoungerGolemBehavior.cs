/*
 * Runs the younger golem boss. Health changes only after SetStarted sets the animator's "started"
 * flag. A lethal hit plays the death animation and starts a coroutine that returns the camera to
 * the player, waits for its pan to finish, then activates the merged golem and its scene trigger.
 * StartCameraShake shakes the camera for 1.5 seconds, and Update holds the golem at the height
 * captured on enable.
 */
using System;
using System.Collections;
using UnityEngine;

public class YoungerGolemBehavior : MonoBehaviour, IHealth
{
    public GameObject playerGulgor;
    public Transform playerGulgorTransform;
    private Animator animator;
    private Transform levelCamera ;
    private float originalCameraY;
    private float originalY;
    public float currentHealth;

    public RatKingEncounterCutsceneScripts youngerGolemSceneHandler;
    public GameObject mergedGolemSceneTrigger;
    public GameObject mergedGolem;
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
                // Overkill counts too: 3 health set to -4 dies once, and later hits are ignored.
                if (currentHealth <= 0)
                {
                    animator.Play("YoungerGolem_Death");
                    StartCoroutine(TransferToMergedGolem());
                }
            }
        }
    }

    public bool IsEnergyImmune => true;

    public IEnumerator TransferToMergedGolem()
    {
        youngerGolemSceneHandler.TransferTargetFromCenteringObjectToPlayer();
        
        yield return new WaitUntil(() => !youngerGolemSceneHandler.followCam.dramaticCameraPanning);
        
        // The merged golem appears only after the camera pan has ended.
        mergedGolem.SetActive(true);
        
        mergedGolemSceneTrigger.SetActive(true);
    }
    
    public float MaxHealth => maxHealth;

    void Start()
    {
        playerGulgor = GameObject.Find("Player_Gulgor");
        animator = GetComponent<Animator>();
        playerGulgorTransform = playerGulgor.transform;
        levelCamera = GameObject.Find("LevelCamera").transform;
        // Start throws if the player or the LevelCamera object is not found by name.
        originalCameraY = levelCamera.position.y;
    }
    
    void OnEnable()
    {
        // OnEnable runs before Start on the first activation, so this baseline is only taken on
        // later activations; Start takes the first one.
        if (levelCamera != null)
        {
            originalCameraY = levelCamera.position.y;
        }

        originalY = transform.position.y;
    }

    public void StartCameraShake()
    {
        StartCoroutine(CameraShake());
    }

    IEnumerator CameraShake()
    {
        var startTime = DateTime.Now;

        // Shorter than the elder golem's two-second shake; the camera rises 0 to 0.2 units above
        // its baseline.
        while (DateTime.Now - startTime < TimeSpan.FromSeconds(1.5))
        {
            levelCamera.position = new Vector3(levelCamera.position.x,
                originalCameraY + Mathf.PingPong(Time.time, 0.05f) * 4, levelCamera.position.z);
            yield return new WaitForSeconds(0);
        }

        // Resets the camera to the baseline so the shake leaves no offset.
        levelCamera.position = new Vector3(levelCamera.position.x, originalCameraY, levelCamera.position.z);

        yield return null;
    }

    void Update()
    {
        transform.position = new Vector3(transform.position.x, originalY,
            transform.position.z); // fixed yo-yo bug when animation curve not at 0
    }

    public void SetStarted()
    {
        animator.SetBool("started", true);
    }
}
