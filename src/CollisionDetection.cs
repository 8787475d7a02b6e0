/*
 * Sets _bottom while any contact on a "platform"-tagged collider lies at or below a foot line near
 * the bottom of this circle collider, and clears it when any collision ends.
 */
using UnityEngine;

public class CollisionDetection : MonoBehaviour
{
    CircleCollider2D circleCol;

    ContactPoint2D contact;
    public bool _bottom;

    private void Awake()
    {
        circleCol = GetComponent<CircleCollider2D>();
    }

    void DetectCollision(Collision2D col)
    {
        // The foot line is the collider's lowest point raised by 20% of the radius, e.g. min y
        // 1.00 with radius 0.5 gives 1.10. Both sides are rounded to two decimals before they are
        // compared.
        float footPos = circleCol.bounds.min.y + (circleCol.radius * 0.2f);

        footPos = Mathf.Round(footPos * 100f) / 100f;

        foreach (ContactPoint2D contactInfo in col.contacts)
        {
            float contactPos = Mathf.Round(contactInfo.point.y * 100f) / 100f;

            if (contactPos <= footPos && contactInfo.collider.tag.Equals("platform"))
            {
                _bottom = true;
            }
        }
    }

    private void OnCollisionEnter2D(Collision2D col)
    {
        DetectCollision(col);
    }

    private void OnCollisionStay2D(Collision2D col)
    {
        DetectCollision(col);
    }

    private void OnCollisionExit2D(Collision2D col)
    {
        // Any exit clears the flag, even while another platform contact remains; the next Stay
        // event sets it again.
        _bottom = false;
    }
}
