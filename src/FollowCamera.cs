/*
 * Moves a camera each frame from a coroutine started in Start. With one target it follows the
 * target's x, clamped between leftConstraint and rightConstraint. With a secondary target it aims
 * at their midpoint, pulled back to within thresholdDistanceFromPrimaryTarget of the primary, and
 * then clamps. Dramatic panning limits how fast the goal approaches, and followVertical also
 * tracks y. Every move is a Lerp by smooth, so 1 snaps and values near 0 ease slowly.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Follows the target along x within the level ends; with a second target it centres between them,
/// staying within thresholdDistanceFromPrimaryTarget of the primary.
/// </summary>
public class FollowCamera : MonoBehaviour
{
    public Transform target;
    public Transform secondaryTarget;
    public Transform leftEnd;
    public Transform rightEnd;
    public float smooth;
    Camera cam;
    public float leftConstraint;
    public float rightConstraint;
    float halfWidth;
    public float thresholdDistanceFromPrimaryTarget = 3.0f;
    float currentThresholdDistanceFromPrimaryTarget;
    Vector3 desiredPosition;
    public bool dramaticCameraPanning = false;
    public bool playerIsNotTarget;

    public bool followVertical = false;

    void Awake()
    {
        cam = GetComponent<Camera>();
        // Awake moves the camera toward the target's x before the first frame. This step is not
        // clamped, because halfWidth is only computed in Start.
        desiredPosition = new Vector3(target.position.x, transform.position.y, transform.position.z);
        transform.position = Vector3.Lerp(transform.position, desiredPosition, smooth);
    }

    // Use this for initialization
    void Start()
    {
        // Half the visible width in world units is orthographicSize (half the height) times the
        // aspect ratio. For example, size 5 at 1920x1080 gives about 8.89, so a leftEnd at x 0
        // yields a leftConstraint of 8.89.
        halfWidth = cam.orthographicSize * Screen.width / Screen.height;
        leftConstraint = leftEnd.position.x + halfWidth;
        rightConstraint = rightEnd.position.x - halfWidth;

        StartCoroutine(CameraUpdate());
    }

    IEnumerator CameraUpdate()
    {
        while (true)
        {
            if (secondaryTarget == null)
            {
                // The constraints are recomputed every frame, so end markers that move still bound
                // the camera.
                leftConstraint = leftEnd.position.x + halfWidth;
                rightConstraint = rightEnd.position.x - halfWidth;
                // Max keeps x at or right of leftConstraint and Min keeps it at or left of
                // rightConstraint. If the level is narrower than the view, rightConstraint wins.
                float TargetPosX = Mathf.Min(Mathf.Max(target.position.x, leftConstraint), rightConstraint);
                var unsmoothedPositionX = TargetPosX;
                if(dramaticCameraPanning)
                {
                    if(Mathf.Abs(transform.position.x - TargetPosX) > 0.1f)
                    {
                        // Pans at a fixed 4 units per unscaled second, so it keeps moving when
                        // Time.timeScale is 0. Within 0.1 of the goal it takes the goal directly,
                        // and the Lerp below still applies.
                        unsmoothedPositionX = transform.position.x + Time.unscaledDeltaTime * (transform.position.x < TargetPosX ? 4 : -4);

                    }
                }
                desiredPosition = new Vector3(unsmoothedPositionX, transform.position.y, transform.position.z);
                transform.position = Vector3.Lerp(transform.position, desiredPosition, smooth);
            }
            else
            {
                leftConstraint = leftEnd.position.x + halfWidth;
                rightConstraint = rightEnd.position.x - halfWidth;
                var TargetPosX = (target.position.x + secondaryTarget.position.x) / 2;
                // Target at 0 and secondary at 10 give a midpoint of 5, which is capped to the
                // threshold (3 by default).
                if(Mathf.Abs(target.position.x - TargetPosX) > thresholdDistanceFromPrimaryTarget)
                {
                    TargetPosX = target.position.x + thresholdDistanceFromPrimaryTarget * (target.position.x < TargetPosX? 1 : -1);
                }
                // Clamping comes after the threshold cap, so the level ends take precedence over
                // the distance to the primary target.
                var clampedPosX = Mathf.Min(Mathf.Max(TargetPosX, leftConstraint), rightConstraint);
                var unsmoothedPositionX = clampedPosX;
                if(dramaticCameraPanning)
                {
                    if (Mathf.Abs(transform.position.x - clampedPosX) > 0.1f)
                    {
                        // Here the speed is proportional to the gap, 2.5 times the distance per
                        // second. A 4-unit gap moves at 10 units per second, and the pan slows as
                        // it nears the goal.
                        unsmoothedPositionX = transform.position.x + Time.unscaledDeltaTime * (transform.position.x < clampedPosX ? 2.5f : -2.5f) * Mathf.Abs(transform.position.x - clampedPosX);
                    }
                }
                desiredPosition = new Vector3(unsmoothedPositionX, transform.position.y, transform.position.z);
                transform.position = Vector3.Lerp(transform.position, desiredPosition, smooth);
            }
            if(followVertical)
            {
                // This local desiredPosition hides the field. The vertical pass is a second Lerp
                // applied after the horizontal one in the same frame.
                Vector3 desiredPosition = new Vector3(transform.position.x, ((secondaryTarget == null) ? target.position.y : (target.position.y + secondaryTarget.position.y) / 2), transform.position.z);
                transform.position = Vector3.Lerp(transform.position, desiredPosition, smooth);
            }
            yield return null;
        }
    }
}
