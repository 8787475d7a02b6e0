/*
 * Counts enemies whose health falls to zero and reports an achievement once the GameData kill
 * total reaches totalNumberOfEnemies. Enemies present at load are gathered in Awake and copied
 * into a list in Start, and each Update takes dead ones out of that list.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyCounter : MonoBehaviour
{
    Enemy[] enemiesForThisLevel;

    public List<Enemy> listOfEnemies = new List<Enemy>();

    public int numberOfKilled;

    GameData gameData;
    public int totalNumberOfEnemies;

    static System.Action<bool> achievementCallback;

    private void Awake()
    {
        enemiesForThisLevel = GameObject.FindObjectsOfType<Enemy>();

        if (GameObject.FindGameObjectWithTag("GameDataHandler") != null)
        {
            gameData = GameObject.FindGameObjectWithTag("GameDataHandler").GetComponent<GameData>();
        }
    }
   
    private void Start()
    {
        foreach (Enemy enemy in enemiesForThisLevel)
        {
            listOfEnemies.Add(enemy);
        }

    }

    // Update is called once per frame
    void Update()
    {
        if (listOfEnemies.Count != 0)
        {
            for (int i = 0; i < listOfEnemies.Count; i++)
            {
                // Taking a dead enemy out of the list keeps it from being counted again next
                // frame; the GameData counter is only touched when a GameData object exists.
                if (listOfEnemies[i].health <= 0)
                {
                    numberOfKilled += 1;

                    if (gameData != null)
                    {
                        gameData.data.player_numberOfKilledEnemies += 1;
                    }

                    listOfEnemies.Remove(listOfEnemies[i]);
                }
            }
        }

        // The check uses the GameData total rather than this scene's numberOfKilled, and the
        // report needs a signed-in local user.
        if (gameData != null && gameData.data.player_numberOfKilledEnemies >= totalNumberOfEnemies)
        {
            if (Social.localUser.authenticated)
            {
                Social.ReportProgress("ACHIEVEMENT_ID_PLACEHOLDER", 100d, (bool success) =>
                {

                });
            }
        }
    }
}
