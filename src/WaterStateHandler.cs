/*
 * Holds one float: GetCurrentTime stores the value passed in, and SetCurrentTime returns it.
 */
using UnityEngine;

public class WaterStateHandler : MonoBehaviour
{

    public float currentFloatTime;

    public void GetCurrentTime(float currentTime)
    {
        currentFloatTime = currentTime;
    }

    public float SetCurrentTime()
    {
        return currentFloatTime;
    }
}
