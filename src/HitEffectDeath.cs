using UnityEngine;

/// <summary>
/// Removes a short-lived effect after lifeTimer seconds, optionally tracking a target meanwhile.
/// </summary>
public class HitEffectDeath : MonoBehaviour
{
    public float lifeTimer;
    public Transform followPos;
    public bool isFollowing;

    // Use this for initialization
    void Start ()
    {
        Destroy (gameObject, lifeTimer);
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (isFollowing == true) {
            // followPos must be set whenever isFollowing is true; if the target is destroyed
            // first, this throws every frame until the effect dies.
            transform.position = followPos.position;
        }
    }
}
