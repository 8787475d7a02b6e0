using UnityEngine;

/// <summary>
/// Adjacency rules for the generated backdrop. A tile fits when each neighbour's sprite, or one of
/// its alternates, matches an allowed tile and the z rotations are within 1 degree.
/// </summary>
public class ConditionalTile : MonoBehaviour
{
    [SerializeField] public ConditionalTile[] requiredTop;
    [SerializeField] public ConditionalTile[] requiredLeft;
    [SerializeField] public ConditionalTile[] requiredRight;
    [SerializeField] public Sprite[] alternateSprites;

    public Sprite Sprite
    {
        get { return this.GetComponent<SpriteRenderer>().sprite; }
    }
    /// <summary>
    /// Euler z is read back in the range 0 to 360; TileGenerator compares it by the shortest angle.
    /// </summary>
    public float Rotation
    {
        get { return transform.rotation.eulerAngles.z; }
    }
}
