using UnityEngine;
using System;

/// <summary>
/// Serialised by JsonUtility, so only public fields are saved and renaming one drops its stored
/// value.
/// </summary>
[System.Serializable]
public class Data 
{
	public string timestamp;
    /// <summary>
    /// For saving into newly created file.
    /// </summary>
	public string path;
    /// <summary>
    /// Empty or null in older saves; DataUpdater fills it at startup.
    /// </summary>
    public string inventory_path;
    /// <summary>
    /// Zero for autosaves.
    /// </summary>
    public int btnIndex;

    /// <summary>
    /// True only while a slot save is serialised, then reset to false.
    /// </summary>
    public bool saveFromLab;

    public int currentMapNumber;


    public float player_health;
    public float player_healthRegen;

    public float player_energy;
    public float player_energyRegen;

    public int player_numberOfLives;

    public float player_xPos;
    public float player_yPos;

    public int player_currentLevel;

    public string teleporterOutside;

    public float totalAquiredPoints;
    public int player_numberOfDeath;
    public int player_numberEnterLaboratory;

    public int player_numberOfKilledEnemies;

    //player skills
    public bool player_skill_axe;
    public bool player_skill_hammer;
    public bool player_skill_porcuspike;
    public bool player_skill_laser;
    public bool player_skill_wave;
    public bool player_skill_scatter;

    //boss healt
    public float boss_rat_health;
    public float boss_swarm_health;
    public float boss_worm_health;
    public float boss_spider_health;
    public float boss_snake_health;
    public float boss_frog_health;
    public float boss_alligator_health;

    public bool storyItem_AIChip;
    public bool storyItem_AIMemory;
    public bool storyItem_AIProcessor;

    public bool storyItem_CommandIO;
    public bool storyItem_CommandMemory;
    public bool storyItem_CommandCPU;
    public bool storyItem_CommandCamera;
    public bool storyItem_CommandAntenna;

    public bool storyItem_OverrideIO;
    public bool storyItem_OverrideMemory;
    public bool storyItem_OverrideCPU;
    public bool storyItem_OverrideCamera;
    public bool storyItem_OverrideAntenna;
    public bool storyItem_OverrideConnector;

    public bool storyItem_OverrideBattery;
    public bool storyItem_OverrideMotherBoard;

    public bool map2TeleporterUnlocked;

    /// <summary>
    /// Number of items picked-up in the experiment room (Map 1).
    /// </summary>
    public int pickup_bones;

    /// <summary>
    /// Used for Laboratory pickups during Enhanced character initialization state.
    /// </summary>
    public int pickup_cigarette;
    /// <summary>
    /// Used for Laboratory pickups during Enhanced character initialization state.
    /// </summary>
    public int pickup_clothes;
    /// <summary>
    /// Used for Laboratory pickups during Enhanced character initialization state.
    /// </summary>
    public int pickup_condom;
    /// <summary>
    /// Used for Laboratory pickups during Enhanced character initialization state.
    /// </summary>
    public int pickup_nappy;
    /// <summary>
    /// Used for Laboratory pickups during Enhanced character initialization state.
    /// </summary>
    public int pickup_poo;
    /// <summary>
    /// Used for Laboratory pickups during Enhanced character initialization state.
    /// </summary>
    public int pickup_rubbish;
    /// <summary>
    /// Used for Laboratory pickups during Enhanced character initialization state.
    /// </summary>
    public int pickup_tampon;

    /// <summary>
    /// Parallel arrays standing in for a dictionary, which JsonUtility cannot serialise; indexes
    /// must line up.
    /// </summary>
    public string[] unlockableSkillAllocationKeys;
    public float[] unlockableSkillAllocationValues;

    public string keys;

    public string[] completedScenes;

    public bool BookshelfPuzzleUnlocked;

    public int playedDays;
    public int playedHours;
    public int playedMinutes;
    public int playedSeconds;
    
    /// <summary>
    /// Appears to hold the whole play time while the day to second fields hold its parts for
    /// display.
    /// </summary>
    public double playedTotalMilliseconds;

    public bool gameCompleted;

    public bool levelUpSystemTutorialDone;

}
