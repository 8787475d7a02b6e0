/*
 * Scrolls the credits camera right at 1.5 units per second and bobs it between y -6.03 and -5.88,
 * since PingPong gives 0 to 0.5 and that is scaled by 0.3. Volume is set once in Start; mute is
 * re-read every frame.
 */
using UnityEngine;

public class CreditsRollCameraBehavior : MonoBehaviour
{
    public AudioSource audiosSource;

    private UserDataHandler userData;

	// Use this for initialization
	void Start ()
    {
        userData = GameObject.FindGameObjectWithTag ("UserDataHandler").GetComponent<UserDataHandler> ();
        audiosSource.volume = userData.bgmVolume;
    }
	
	// Update is called once per frame
	void Update ()
    {
        audiosSource.mute = userData.bgmMute;

        transform.position = new Vector3 (transform.position.x + Time.deltaTime * 1.5f, -6.03f + Mathf.PingPong (Time.time, 0.5f) * 0.3f, transform.position.z);
    }
}
