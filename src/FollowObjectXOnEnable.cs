/*
 * When enabled, moves to the target's x plus offset, switches off the target's RandomEnemySpawner
 * and the tile generator, and activates the parent of a boss that is still alive. OnDisable turns
 * the spawner and the generator back on.
 */
using UnityEngine;

public class FollowObjectXOnEnable : MonoBehaviour {

    public Transform target;
    public float offset;
    public RandomTileGenerator tileGenerator;

    public MonoBehaviour[] bosses;
    
    void OnEnable()
    {
        transform.position = new Vector3(
            target.position.x + offset,
            transform.position.y,
            transform.position.z);

        target.GetComponent<RandomEnemySpawner>().enabled = false;

        tileGenerator.enabled = false;

        // Only the first boss with health above zero is activated; if every boss is at zero, none
        // is.
        foreach (MonoBehaviour bos in bosses)
        {
            if (bos.GetComponent<IHealth>().CurrentHealth > 0)
            {
                bos.transform.parent.gameObject.SetActive(true);
                break;
            }
        }
    }

    void OnDisable()
    {
        target.GetComponent<RandomEnemySpawner>().enabled = true;
        tileGenerator.enabled = true;
    }

    // Update is called once per frame
    void Update () {

	}
}
