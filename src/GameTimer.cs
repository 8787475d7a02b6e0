/*
 * Adds the player's play time to the saved game data. The GameData reference is looked up by tag
 * in Start and again each frame in Update until found; until then ProcessPlayTime does nothing.
 * Each call adds the time since GameDataHandler.sessionStart to the stored parts, writes them back
 * normalized and moves sessionStart to now, so repeated calls never count the same span twice.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameTimer : MonoBehaviour {

    public float totalTimeAchieved;
    public float timeSinceLevelLoad;
    public float timeDuringPaused;
    bool checkData;
    private GameData gameData;

	void Start () {
        if (GameObject.FindGameObjectWithTag("GameDataHandler") != null)
        {
            gameData = GameObject.FindGameObjectWithTag("GameDataHandler").GetComponent<GameData>();
        }
    }

    void Update () {
        if (gameData == null)
        {
            if (GameObject.FindGameObjectWithTag("GameDataHandler") != null)
            {
                gameData = GameObject.FindGameObjectWithTag("GameDataHandler").GetComponent<GameData>();
            }
        }
    }

    public void ProcessPlayTime()
    {
        if (gameData != null)
        {
            // Time played calculations
            System.DateTime now = System.DateTime.Now;
            System.TimeSpan current = now - GameDataHandler.sessionStart;
            // The stored parts are rebuilt into one TimeSpan so carries work: 0 days 23 h 59 min
            // 50 s plus 15 s becomes 1 day 0 h 0 min 5 s.
            System.TimeSpan total = System.TimeSpan.FromDays((double)gameData.data.playedDays)
                + System.TimeSpan.FromHours((double)gameData.data.playedHours)
                + System.TimeSpan.FromMinutes((double)gameData.data.playedMinutes)
                + System.TimeSpan.FromSeconds((double)gameData.data.playedSeconds)
                + current;
            gameData.data.playedDays = total.Days;
            gameData.data.playedHours = total.Hours;
            gameData.data.playedMinutes = total.Minutes;
            gameData.data.playedSeconds = total.Seconds;
            gameData.data.playedTotalMilliseconds = total.TotalMilliseconds;
            GameDataHandler.sessionStart = now;
        }
        
    }
}
