/*
 * Models a tree of slime containers. Each container fills over real time once it connects to a
 * root through a chain of full parents, and it shows its level by stretching an image's x-scale up
 * to the glass's x-scale. `Awake` links nested containers to each other in both directions.
 * `Start` loads the saved length from the parallel key and value arrays in `GameData`, keyed by
 * object name, and `OnDisable` writes it back. Draining recurses through the children and refunds
 * skill points for round flasks.
 */
using System.Collections.Generic;
using UnityEngine;

public class SlimeFilledBehavior : MonoBehaviour
{
    /// <summary>
    /// Length units per real second, shared by all instances; for example, 6 fills a glass of
    /// x-scale 3 in half a second.
    /// </summary>
    public static float fillSpeedFactor = 6f;
    public GameObject slimeImage;
    public Transform glass;
    public List<SlimeFilledBehavior> childConnections;
    public List<SlimeFilledBehavior> parentConnections;
    /// <summary>
    /// It is -1 until the first `Start`; each `Start` raises and lowers it within the same call, so
    /// it reads 0 after any `Start` completes.
    /// </summary>
    public static int containersStartingCount = -1;     // Used to disable the skilltree
    /// <summary>
    /// Taken from the glass x-scale by `Drain`; the `SlimeLength` setter clamps to it.
    /// </summary>
    protected float slimeImageMaxLength;
    public bool isInitialized;
    public bool parentObject;

    private GameData gameData;
    private bool isConnectedToTheSource;
    /// <summary>
    /// Set once the length hits the maximum, which stops `Update` from adding more.
    /// </summary>
    private bool stopFill;

    protected float slimeLength;

    private void Awake()
    {
        // The result includes this object itself as well as all its descendants.
        SlimeFilledBehavior[] allSlimeFilled = transform.GetComponentsInChildren<SlimeFilledBehavior>();

        foreach (SlimeFilledBehavior childslimeFilled in allSlimeFilled)
        {
            // Searching from the child's parent finds the nearest container above it, so only the
            // nearest nested containers become children of this one.
            SlimeFilledBehavior parentSlimeFilled = childslimeFilled.transform.parent.GetComponentInParent<SlimeFilledBehavior>();
            if (parentSlimeFilled == this && !parentSlimeFilled.childConnections.Contains(childslimeFilled))
                parentSlimeFilled.childConnections.Add(childslimeFilled);
        }

        // Back-links the children; `Contains` prevents duplicates when lists are already filled
        // in.
        foreach (SlimeFilledBehavior childConnection in childConnections)
            if (!childConnection.parentConnections.Contains(this))
                childConnection.parentConnections.Add(this);
    }

    private void Start()
    {
        if (containersStartingCount == -1)
            containersStartingCount = 0;

        containersStartingCount++;

        // `Drain` must run first so `slimeImageMaxLength` is set before the loaded value passes
        // through the clamping setter.
        Drain();

        var gameDataGO = GameObject.FindGameObjectWithTag("GameDataHandler");
        if (gameDataGO != null)
        {
            gameData = gameDataGO.GetComponent<GameData>();

            // Empty arrays let `IndexOf` and the list copies below work.
            if (gameData.data.unlockableSkillAllocationKeys == null)
            {
                gameData.data.unlockableSkillAllocationKeys = new string[0];
                gameData.data.unlockableSkillAllocationValues = new float[0];
            }

            // Containers that share a name map to the first matching entry.
            int index = System.Array.IndexOf(gameData.data.unlockableSkillAllocationKeys, gameObject.name);

            if (index > -1)
                SlimeLength = gameData.data.unlockableSkillAllocationValues[index];
            else
            {
                // The keys and values arrays are grown together, so the same index refers to the
                // same container in both.
                var skillKeys = new List<string>(gameData.data.unlockableSkillAllocationKeys);
                skillKeys.Add(gameObject.name);
                gameData.data.unlockableSkillAllocationKeys = skillKeys.ToArray();

                var skillValues = new List<float>(gameData.data.unlockableSkillAllocationValues);
                skillValues.Add(0);
                gameData.data.unlockableSkillAllocationValues = skillValues.ToArray();
            }
        }

        containersStartingCount--;

        // Runs after `Awake` has linked everything, so an empty parent list marks a root.
        if (parentConnections.Count == 0)
            parentObject = true;
    }

    /// <summary>
    /// Recurses upward: a container with no parents is connected, and any other is connected when
    /// some parent is full and itself connected. For example, in A→B→C, C connects only once both B
    /// and A are full.
    /// </summary>
    public virtual bool IsConnectedToSource()
    {
        if (parentConnections.Count > 0)
        {
            foreach (var parentConnection in parentConnections)
            {
                if (parentConnection.IsFull &&
                    parentConnection.IsConnectedToSource())
                    return true;
            }
        }
        else if (parentConnections.Count == 0)
            return true;

        return false;
    }

    private void Update()
    {
        // Once true, the result is cached until `DrainIncludingChildren` clears it, so the upward
        // walk stops.
        if (!isConnectedToTheSource)
        {
            if (IsConnectedToSource())
                isConnectedToTheSource = true;
        }
        else if (!stopFill)
        {
            // Unscaled time keeps filling while `LevelUpSystem` holds `timeScale` at 0.
            SlimeLength += fillSpeedFactor * Time.unscaledDeltaTime;
        }
    }

    void OnDisable()
    {
        if (GameObject.FindGameObjectWithTag("GameDataHandler") != null)
        {
            // Writes back into the slot found by name in `Start`.
            int index = System.Array.IndexOf(gameData.data.unlockableSkillAllocationKeys, gameObject.name);
            gameData.data.unlockableSkillAllocationValues[index] = SlimeLength;
        }
    }

    public virtual void Drain(bool turnOffIfValve = false)
    {
        // Re-reading the glass scale here keeps the maximum in step with the glass.
        slimeImageMaxLength = glass.localScale.x;
        SlimeLength = 0;
        slimeImage.transform.localScale = new Vector2(SlimeLength, slimeImage.transform.localScale.y);
    }

    public void DrainIncludingChildren(bool turnOffIfValve = false)
    {
        // Hands back the points of the skill drained here, so points spent elsewhere stay spent.
        if (this is SlimeFilledRoundFlaskBehavior && UnlockableSkill.allUnlockableSkills.ContainsKey(name))
            UnlockableSkill.RemainingAquiredPoints += UnlockableSkill.allUnlockableSkills[name].CurrentPoints;

        Drain(turnOffIfValve);
        // This is an exact type check, so subclasses of the valve are not turned off.
        if (GetType() == typeof(SlimeFilledValveBehavior) && turnOffIfValve) (this as SlimeFilledValveBehavior).Turn(false);

        foreach (SlimeFilledBehavior child in childConnections)
            child.DrainIncludingChildren(turnOffIfValve);

        // Clears the flags so the drained container checks its connection again and refills.
        stopFill = false;
        isConnectedToTheSource = false;
    }

    public virtual bool IsFull
    {
        get
        {
            // For example, with a maximum of 3, a length of 3 counts as full.
            return SlimeLength >= slimeImageMaxLength;
        }
    }

    public virtual float SlimeLength
    {
        get
        {
            return slimeLength;
        }
        set
        {
            // Values above the maximum are capped and halt filling.
            slimeLength = value;
            if (slimeLength > slimeImageMaxLength)
            {
                slimeLength = slimeImageMaxLength;
                stopFill = true;
            }
            try
            {
                slimeImage.transform.localScale = new Vector2(SlimeLength, slimeImage.transform.localScale.y);
            }
            catch (System.Exception)
            {
                // Can happen, because something like  "MakeSlimeValve" script gets disabled. Harmless.
            }
        }
    }
}
