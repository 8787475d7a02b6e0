/*
 * Bobs a pointer sprite up by height and back down at pointSpeed units per second, with reachApex
 * holding the direction. Start records the rest and top positions and copies the sorting order of
 * the first SpriteRenderer found from the parent upward, so the pointer draws at that object's
 * order.
 */
using UnityEngine;

public class ObjectivePointerControl : MonoBehaviour {
    Vector3 startPos;
    Vector3 endPos;
    public float height;
    public float pointSpeed;
    SpriteRenderer parentRender, myRender;
    public bool reachApex;
    private void Awake()
    {
        parentRender = transform.parent.GetComponentInParent<SpriteRenderer>();
        myRender = GetComponent<SpriteRenderer>();
    }
    // Use this for initialization
    void Start ()
    {
        startPos = transform.position;
        endPos = new Vector3(startPos.x, startPos.y + height, startPos.z);
        myRender.sortingOrder = parentRender.sortingOrder;

    }
	
	// Update is called once per frame
	void Update ()
    {
        if(!reachApex)
        {
            if(transform.position.y < endPos.y)
            {
                // A step can pass the top or bottom by up to one frame's movement before turning;
                // at speed 2 and 0.02 s frames that is at most 0.04 units.
                transform.position += new Vector3(0, pointSpeed * Time.deltaTime, 0);
            }
            else
            {
                if(transform.position.y >= endPos.y)
                {
                    reachApex = true;
                }
            }
        }
        else
        {
            if (transform.position.y > startPos.y)
            {
                transform.position -= new Vector3(0, pointSpeed * Time.deltaTime, 0);
            }
            else
            {
                if (transform.position.y <= startPos.y)
                {
                    reachApex = false;
                }
            }
        }
	}
}
