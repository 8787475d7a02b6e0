/*
 * Shows and animates this sprite only while the camera's target is within maxDistance
 * horizontally. Beyond that, it disables the renderer and animator. Inside minDistance, it reports
 * the animation's normalized time to the parent WaterStateHandler. On first entering the outer
 * band, it restarts the Water animation at the time that handler returns.
 */
using UnityEngine;

public class ProximityActivatedRendering : MonoBehaviour {

	public Transform reference;
	float currentDistance;
	public float maxDistance,minDistance;
	WaterStateHandler waterState;
	SpriteRenderer spriteRenderer;
	FollowCamera followCamera;
	bool reset = false;
	Animator anim;
	bool resetReference = false;

	void Awake () 
		{
		anim = GetComponent<Animator>();
		waterState = GetComponentInParent<WaterStateHandler>();
		followCamera = Camera.main.GetComponent<FollowCamera>();
		}

	void Start ()
		{
		spriteRenderer = GetComponent<SpriteRenderer>();
		}

	void Update ()
		{
		reference = followCamera.target;
		currentDistance = Mathf.Abs(transform.position.x- reference.position.x);
		if(currentDistance<maxDistance){
			if(currentDistance<minDistance){
				waterState.GetCurrentTime(anim.GetCurrentAnimatorStateInfo(0).normalizedTime);
			}else if(currentDistance<maxDistance && currentDistance>minDistance && !reset){
				reset = true;
				anim.Play("Water",0,waterState.SetCurrentTime());
			}
			spriteRenderer.enabled = true;
			anim.enabled = true;
		}
		else{
			// Clearing reset lets the next entry into the band resync the animation again.
			reset = false;
			spriteRenderer.enabled = false;
			anim.enabled = false;
		}
	}
}
