using UnityEngine;

public class SnakeBossAttackPatternBehavior : MonoBehaviour
{
    public SnakeBossBehavior snakeBossBehavior;
    /// <summary>
    /// Passes the animation name to the linked boss, so calls on this object drive it.
    /// </summary>
    public void PlaySnakeBossAnimation(string name)
    {
        snakeBossBehavior.PlayAnimation(name);
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
