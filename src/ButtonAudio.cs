using UnityEngine;

/// <summary>
/// Button sounds of the inventory. InventoryDraggable plays the select sound when a power-up is
/// consumed.
/// </summary>
public class ButtonAudio : MonoBehaviour
{
    AudioSource audioSource;
    public AudioClip powerUpSelectClip;

    void Awake()
    {
        audioSource = GetComponent<AudioSource>();
    }

    public void OnPowerUpSelect()
    {
        audioSource.PlayOneShot(powerUpSelectClip);
    }
}
