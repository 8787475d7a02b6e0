/*
 * Turns its mesh on only within one time window of a repeating cycle.
 */
using UnityEngine;

namespace Tiled2Unity
{
	public class TileAnimator : MonoBehaviour
	{
		private float timer;
		private MeshRenderer meshRenderer;

		public float StartTime = -1.0f;
		public float Duration = -1.0f;
		public float TotalAnimationTime = -1.0f;

		private void Awake()
		{
			meshRenderer = GetComponent<MeshRenderer>();
		}

		private void Start()
		{
			timer = 0.0f;
		}

		private void Update()
		{
			timer += Time.deltaTime;
			// Wraps the timer into the cycle. Example: with total 1.0, start 0.25 and duration
			// 0.25, the mesh shows while the wrapped timer is between 0.25 and 0.5.
			while (timer > TotalAnimationTime)
			{
				timer -= TotalAnimationTime;
			}

			meshRenderer.enabled = (timer >= StartTime) && (timer < (StartTime + Duration));
		}
	}
}
