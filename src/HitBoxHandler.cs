using UnityEngine;

public class HitBoxHandler : MonoBehaviour
{
	public HitBox[] hitbox;
	public int numOfHitboxes;
	public HitBoxType hitType;
	Player player;
	void Awake()
	{
		player = this.GetComponentInParent<Player> ();
	}
	/// <summary>
	/// Separate type from HitBox.HitBoxType, with different values.
	/// </summary>
	public enum HitBoxType
	{
		NORMAL,
		AXE//will also be used for enemies
	}
}
