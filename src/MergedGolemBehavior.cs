/*
 * Runs the merged golem boss. Health changes only after SetStarted sets the animator's "started"
 * flag. A lethal hit reports an achievement when a social user is signed in, then plays the death
 * animation. Other public methods fire the wave, shake the camera for a given time, toggle the
 * player-pinning object, spawn a slime emitter and show a dialog. DisableFightScene returns the
 * camera to the player and deactivates the golem and the fight scene, while Update holds the golem
 * at its enabled height.
 */
using System;
using System.Collections;
using UnityEngine;

public class MergedGolemBehavior : MonoBehaviour, IHealth
{
    public ElderGolemWaveBehavior mergedGolemWave;

    private Transform levelCamera;
    private float originalCameraY;
    private float originalY;

    private Animator animator;

    public GameObject gulgorReposition;

    public GameObject fightScene;

    /// <summary>
    /// The two golems that walk together in the combining state; MergedGolemStateMachineBehavior
    /// reads them and needs at least two entries.
    /// </summary>
    public Transform[] golemTransforms;
    
    public float currentHealth;

    public float maxHealth;
    public RatKingEncounterCutsceneScripts mergedSceneHandler;
    public GameObject slimeEmitter;
    public GameObject Over9000Dialog;

    public float CurrentHealth
    {
        get => currentHealth;
        set
        {
            // Hits after death leave health untouched, so the death is not replayed.
            if (animator.GetBool("started") && currentHealth > 0)
            {
                currentHealth = value;
                if (currentHealth <= 0)
                {
                    if (Social.localUser.authenticated)
                    {
                        // The callback ignores the result, so a failed report does not affect the
                        // death.
                        Social.ReportProgress("ACHIEVEMENT_ID_PLACEHOLDER", 100.0, success =>
                        {
                        });
                    }
                    
                    animator.Play("MergedGolem_Death");
                }

            }
        }
    }

    public float MaxHealth => maxHealth;
    public bool IsEnergyImmune => true;

    void OnEnable()
    {
        // As in the other golems, the baseline is only captured here on activations after Start
        // has found the camera; Start captures the first one.
        if (levelCamera != null)
        {
            originalCameraY = levelCamera.position.y;
        }

        originalY = transform.position.y;
    }

    void Start()
    {
        animator = GetComponent<Animator>();
        levelCamera = GameObject.Find("LevelCamera").transform;
        originalCameraY = levelCamera.position.y;
    }
    
    void Update()
    {
        transform.position = new Vector3(transform.position.x, originalY,
            transform.position.z); // fixed yo-yo bug when animation curve not at 0
    }

    public void ActivateWave()
    {
        mergedGolemWave.TriggerWave();
    }

    public void StartCameraShake(float seconds)
    {
        StartCoroutine(CameraShake(seconds));
    }
    
    IEnumerator CameraShake(float seconds)
    {
        var startTime = DateTime.Now;

        while (DateTime.Now - startTime < TimeSpan.FromSeconds(seconds))
        {
            // Same shake as the other golems, 0 to 0.2 units above the baseline, lasting the
            // number of seconds passed in.
            levelCamera.position = new Vector3(levelCamera.position.x,
                originalCameraY + Mathf.PingPong(Time.time, 0.05f) * 4, levelCamera.position.z);
            yield return new WaitForSeconds(0);
        }

        levelCamera.position = new Vector3(levelCamera.position.x, originalCameraY, levelCamera.position.z);

        yield return null;
    }

    public void ActivateGulgorReposition()
    {
        gulgorReposition.SetActive(true);
    }

    public void DeactivateGulgorReposition()
    {
        gulgorReposition.SetActive(false);
    }

    public void SetStarted()
    {
        animator.SetBool("started", true);
    }

    public void DisableFightScene()
    {
        mergedSceneHandler.TransferTargetFromCenteringObjectToPlayer();
        
        gameObject.SetActive(false);
        fightScene.SetActive(false);
    }

    public void ReleaseSlime()
    {
        var slime = Instantiate(slimeEmitter);
        // Spawns a copy one unit above the golem; the copy is activated so it runs even if the
        // template is disabled.
        slime.transform.position = transform.position + Vector3.up;
        slime.SetActive(true);
    }

    public void ActivateOver9000Dialog()
    {
        Over9000Dialog.SetActive(true);
    }
}
