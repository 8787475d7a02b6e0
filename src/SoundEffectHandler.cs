using UnityEngine;

/// <summary>
/// Sound effects on the object "SoundEffectHandler" and its children. While
/// temporaryTurnOffAudio is set, as during a teleport's fade, they are muted; clearing it gives
/// each source back the mute it had before.
/// </summary>
public class SoundEffectHandler : MonoBehaviour
{
    public bool temporaryTurnOffAudio;

    AudioSource[] soundEffects;
    bool[] mutedBefore;
    bool turnedOff;

    void Awake()
    {
        soundEffects = GetComponentsInChildren<AudioSource>();
        mutedBefore = new bool[soundEffects.Length];
    }

    void Update()
    {
        // Acts only on the frame the flag changes.
        if (temporaryTurnOffAudio == turnedOff)
        {
            return;
        }
        turnedOff = temporaryTurnOffAudio;

        for (int i = 0; i < soundEffects.Length; i++)
        {
            if (turnedOff)
            {
                mutedBefore[i] = soundEffects[i].mute;
                soundEffects[i].mute = true;
            }
            else
            {
                soundEffects[i].mute = mutedBefore[i];
            }
        }
    }
}
