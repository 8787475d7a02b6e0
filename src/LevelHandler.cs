/*
 * Switches on only the level sections that contain a tracked target and points the follow camera
 * at that section's bounds. Awake reads the saved level, finds each level's bounds and adds the
 * player to the targets. The first Update shows only the saved level. Every later Update picks
 * levels by target x positions, saves the current level and counts laboratory visits.
 * ForceActiveLevel keeps a level on whatever the positions.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelHandler : MonoBehaviour
{
    public GameObject[] levels;
    public GameObject[] stageLimits;

    public Transform[] leftEnds;
    public Transform[] rightEnds;

    //Data

    public int laboratoryLevel;

    public int activeLevel;
    int lastactivelevel;

    GameData gameData;

    bool levelsInitialized;
    FollowCamera follow;
    private Transform leftEnd;
    private Transform rightEnd;

    public bool transitionToAnotherMap;
    bool insideLab;

    public List<Transform> targetsToTrack;
    // Levels kept on by ForceActiveLevel whatever the tracked targets' positions.
    HashSet<int> forcedLevels = new HashSet<int>();


    // Use this for initialization
    private void Awake()
    {

        if (GameObject.FindGameObjectWithTag("GameDataHandler") != null)
        {
            gameData = GameObject.FindGameObjectWithTag("GameDataHandler").GetComponent<GameData>();
            activeLevel = gameData.data.player_currentLevel;
        }
        else
        {
            activeLevel = 0;
        }
     

        // These arrays are rebuilt from levels, so Inspector values are replaced; each level's
        // first child must hold children named LeftEnd and RightEnd.
        stageLimits = new GameObject[levels.Length];
        leftEnds = new Transform[levels.Length];
        rightEnds = new Transform[levels.Length];

        for (int i = 0; i < levels.Length; i++)
        {
            Transform stageLimit = levels[i].transform.GetChild(0);
            stageLimits[i] = stageLimit.gameObject;
            leftEnds[i] = stageLimit.Find("LeftEnd");
            rightEnds[i] = stageLimit.Find("RightEnd");
        }

        follow = Camera.main.GetComponent<FollowCamera>();
        targetsToTrack.Add(GameObject.Find("Player_Gulgor").transform);
    }
    void Start()
    {
        if (GameObject.FindGameObjectWithTag("GameDataHandler") != null)
        {
            activeLevel = gameData.data.player_currentLevel;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Runs on the first frame only: every level is turned off, then the saved one is turned on
        // and gives the camera the first and second children of its stage limit as bounds.
        if (levelsInitialized == false)
        {
            levelsInitialized = true;
            foreach (GameObject go in levels)
            {
                go.SetActive(false);
            }
            leftEnd = stageLimits[activeLevel].transform.GetChild(0).GetComponent<Transform>();
            rightEnd = stageLimits[activeLevel].transform.GetChild(1).GetComponent<Transform>();
            follow.leftEnd = leftEnd;
            follow.rightEnd = rightEnd;
            lastactivelevel = activeLevel;
            levels[activeLevel].SetActive(true);
        }

        if (transitionToAnotherMap == false && gameData != null)
        {
            // The level is saved every frame, except while a map transition is under way or when
            // the scene has no game data.
            gameData.data.player_currentLevel = activeLevel;
        }

        // insideLab latches so the visit counter rises once per stay; it resets as soon as another
        // level is active, so the next return counts again.
        if (activeLevel == laboratoryLevel)
        {
            if (insideLab == false && gameData != null)
            {
                insideLab = true;
                gameData.data.player_numberEnterLaboratory += 1;
            }
        }
        else if (activeLevel != laboratoryLevel)
        {
            insideLab = false;
        }



        for (int x = 0; x < levels.Length; x++)
        {
            GameObject level = levels[x];
            GameObject itsStageLimit = stageLimits[x];
            var act = false;
            // A level is on when any target lies strictly between its LeftEnd and RightEnd x; e.g.
            // ends at 0 and 20 with the player at 10. When several levels match, the highest index
            // sets activeLevel and the camera bounds.
            foreach (Transform target in targetsToTrack)
            {
                var left = leftEnds[x];
                var right = rightEnds[x];
                if (left.position.x < target.transform.position.x)
                {
                    if (right.position.x > target.transform.position.x)
                    {
                        act = true;
                        activeLevel = x;
                        follow.leftEnd = left;
                        follow.rightEnd = right;
                        break;
                    }
                }
            }
            // Every level's state is set here each frame, so a level switched on elsewhere stays
            // on only if a target is inside it or it is in forcedLevels.
            level.SetActive(act || forcedLevels.Contains(x));
        }
    }

    public void ActivateLevel(int levelIndex)
    {
        // Records the level being left so DeactivateLevel can switch it off; DeactivateLevel does
        // nothing when both indices are equal.
        lastactivelevel = activeLevel;
        activeLevel = levelIndex;
        levels[levelIndex].SetActive(true);
    }

    public void DeactivateLevel()
    {
        if (lastactivelevel != activeLevel)
        {
            levels[lastactivelevel].SetActive(false);
        }
    }
    public void ForceActiveLevel(int levelIndex)
    {
        forcedLevels.Add(levelIndex);
        levels[levelIndex].SetActive(true);
    }
    public void ForceDeactivateLevel(int levelIndex)
    {
        // Once removed from forcedLevels, the level comes back next frame if a target is still
        // within its ends.
        forcedLevels.Remove(levelIndex);
        levels[levelIndex].SetActive(false);
    }
}
