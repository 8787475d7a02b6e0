/*
 * Chooses and plays the background music on this object's AudioSource every frame. Update runs
 * three stages in order. It watches the death panel's dim animation and latches playGameOver.
 * While that flag is false, it picks a laboratory, save/load, boss or domain clip from the
 * LevelHandler's active level. Once the flag is set, it forces the game-over clip. Each clip is
 * assigned only when it differs from the current one, so playback is not restarted every frame.
 * Bosses are read through IHealth, so any component implementing it under a boss level keeps the
 * boss music going.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class BackgroundController : MonoBehaviour
{
    private AudioSource audioSource;
    private LevelHandler levelHander;
    private GameData gameData;

    private GameObject accentAudio;

    public bool hasAccentAudio;

    public AudioClip laboratoryClip;
    public AudioClip saveLoadClip;
    public AudioClip gameOverClip;

    /// <summary>
    /// Level numbers that have a boss; the position of a level in this list selects the clip at the
    /// same position in bossFightClips.
    /// </summary>
    public List<int> bossStageNumber = new List<int>();
    public List<AudioClip> bossFightClips = new List<AudioClip>();

    /// <summary>
    /// Start level of each domain in ascending order, matched by index with domainClips;
    /// currentDomain indexes both lists.
    /// </summary>
    public List<int> domainStageNumber = new List<int>();
    public List<AudioClip> domainClips = new List<AudioClip>();

    public float playDelay;

    public int currentDomain;

    public bool playGameOver;
    public Animator deathPanel;
    public GameObject saveLoadPanel;

    void Awake ()
    {
        if (GameObject.FindGameObjectWithTag ("GameDataHandler") != null) {
            gameData = GameObject.FindGameObjectWithTag ("GameDataHandler").GetComponent<GameData> ();
        }
        if (GameObject.FindGameObjectWithTag ("levelHandler") != null) {
            levelHander = GameObject.FindGameObjectWithTag ("levelHandler").GetComponent<LevelHandler> ();
        }
        // The accent player is the first child of this object's parent; Start hides it until
        // Update decides whether the first domain clip is playing.
        accentAudio = transform.parent.GetChild (0).gameObject;
        audioSource = GetComponent<AudioSource> ();
        // A scene object with this name replaces any death panel assigned in the inspector.
        if (GameObject.Find ("Panel_blackscreen") != null) {
            deathPanel = GameObject.Find ("Panel_blackscreen").GetComponent<Animator> ();
        }
    }

    void Start ()
    {
        accentAudio.SetActive (false);
    }

    // Update is called once per frame
    void Update ()
    {
        if (hasAccentAudio == true) {
            if (audioSource.clip == domainClips [0]) {
                accentAudio.SetActive (true);
            } else {
                accentAudio.SetActive (false);
            }
        }

        //when the death screen has dimmed, switch to the game over music.
        if (deathPanel.GetCurrentAnimatorStateInfo (0).IsName ("anim_deathDim") == true) {
            if (deathPanel.GetCurrentAnimatorStateInfo (0).normalizedTime > 0.9f) {
                playGameOver = true;
            }
        }

        //set correct background music
        if (levelHander != null && playGameOver == false) {
            if (levelHander.activeLevel.Equals (levelHander.laboratoryLevel)) {
                if (saveLoadPanel.activeInHierarchy == false) {
                    if (audioSource.clip != laboratoryClip) {
                        audioSource.clip = laboratoryClip;
                        audioSource.Play ();
                    }
                } else {
                    if (saveLoadPanel.activeInHierarchy == true) {
                        if (audioSource.clip != saveLoadClip) {
                            audioSource.clip = saveLoadClip;
                            audioSource.PlayDelayed (0.2f);
                        }
                    }
                }
            } else if (levelHander.activeLevel.Equals (levelHander.laboratoryLevel) == false) {
                // currentDomain moves at most one step per frame. For example, with
                // domainStageNumber {0, 10, 20} and active level 25, it goes 0→1→2 over two
                // frames. At 2 the bounds check fails, and the else branch only steps back if 20 >
                // level. If the level later drops to 5, it steps 2→1 then 1→0. At 0 it never
                // decrements.
                if (currentDomain + 1 <= domainStageNumber.Count - 1)
                {
                    if (currentDomain.Equals (0)) {
                        if (domainStageNumber [currentDomain + 1] <= levelHander.activeLevel) {
                            currentDomain++;
                        }
                    } else if (currentDomain > 0) {
                        if (domainStageNumber [currentDomain + 1] <= levelHander.activeLevel) {
                            currentDomain++;
                        } else if (domainStageNumber [currentDomain] > levelHander.activeLevel) {
                            currentDomain--;
                        }
                    }
                } else {
                    if (domainStageNumber [currentDomain] > levelHander.activeLevel) {
                        currentDomain--;
                    }
                }

                if (bossStageNumber.Contains (levelHander.activeLevel)) {
                    // The levels collection is indexed by level number, and the bosses are all
                    // IHealth components under that level object.
                    GameObject bossLevel = levelHander.levels [levelHander.activeLevel];
                    IHealth[] bossList = bossLevel.GetComponentsInChildren<IHealth> ();

                    int bossClipIndex = bossStageNumber.IndexOf (levelHander.activeLevel);

                    if (bossList != null && bossList.Length > 0) {
                        // Boss music holds while at least one boss has health above zero; once all
                        // are at or below zero, the domain clip takes over.
                        if (bossList.Where (currentBoss => currentBoss.CurrentHealth > 0).Count () > 0) {
                            if (audioSource.clip != bossFightClips [bossClipIndex]) {
                                audioSource.clip = bossFightClips [bossClipIndex];
                                audioSource.PlayDelayed (playDelay);
                            }
                        } else {
                            if (audioSource.clip != domainClips [currentDomain]) {
                                audioSource.clip = domainClips [currentDomain];
                                audioSource.Play ();
                            }
                        }
                    } else {
                        if (audioSource.clip != domainClips [currentDomain]) {
                            audioSource.clip = domainClips [currentDomain];
                            audioSource.Play ();
                        }
                    }
                } else {
                    if (bossStageNumber.Contains (levelHander.activeLevel) == false) {
                        if (audioSource.clip != domainClips [currentDomain]) {
                            audioSource.clip = domainClips [currentDomain];
                            audioSource.Play ();
                        }
                    }
                }
            }
        }

        // While playGameOver is true the level branch above is skipped, so this clip keeps playing
        // until the flag is cleared.
        if (playGameOver == true) {
            if (audioSource.clip != gameOverClip) {
                audioSource.clip = gameOverClip;
                audioSource.Play ();
            }
        }
    }
}
