/*
 * Each frame, shows the sprite only while the reference target stays near this object.
 */
using UnityEngine;


public class TransformBasedSpriteDeactivator : MonoBehaviour
{
	public Transform referenceTarget;
	private SpriteRenderer spriteRenderer;

	public float xThreshold = 11f;
	public float yThreshold = 5f;

	void Start()
	{
		spriteRenderer = GetComponent<SpriteRenderer>();
	}

	void Update()
	{
		// Strict on both axes: an X gap of exactly 11 hides it.
		spriteRenderer.enabled = Mathf.Abs(referenceTarget.position.x - transform.position.x) < xThreshold && Mathf.Abs(referenceTarget.position.y - transform.position.y) < yThreshold;
	}
}
