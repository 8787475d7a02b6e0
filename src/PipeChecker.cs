/*
 * At scene start, jumps the pipe Animator straight to its lowered end clip when saved data shows
 * the map 2 teleporter unlocked or the worm boss's health at or below zero.
 */
using UnityEngine;

public class PipeChecker : MonoBehaviour
{
    GameData gameData;
    Animator anim;

    public Vector3 lastPosition;

    void Awake()
    {
        gameData = GameObject.FindGameObjectWithTag("GameDataHandler").GetComponent<GameData>();
        anim = GetComponent<Animator>();
    }

    void Start()
    {
        if (gameData.data.map2TeleporterUnlocked || gameData.data.boss_worm_health <= 0) {
            GetComponent<Animator>().SetBool("down", true);
            GetComponent<Animator>().Play("anim_pipe_map1tomap2_end");
        }
    }
}
