/*
 * Arranges three swarms in a spinning triangle around centre c. Each frame c turns 55 degrees per
 * second, and the r, g and b pivots copy c's position and rotation. g and b then turn a further
 * 120 and 240 degrees, and each pivot is pushed distanceFromCenter along its own rotated x, giving
 * three points evenly spaced on a circle. The swarms take those x and y values and keep their own
 * z. The screen shades darken as c's sprite fades, and on disable they return to alpha 0.75.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SwarmTriadBehavior : MonoBehaviour {

    public Transform c;
    public Transform r;
    public Transform g;
    public Transform b;

    public Transform rSwarm;
    public Transform gSwarm;
    public Transform bSwarm;

    public float distanceFromCenter;

    public Image upperShade;
    public Image lowerShade;

    GameObject accentCamera;

	// Use this for initialization
	void Start () {
        upperShade = GameObject.Find("UpperShade").GetComponent<Image>();
        lowerShade = GameObject.Find("LowerShade").GetComponent<Image>();
    }

    void OnDisable() {
        // Skips the reset when the shades were never found or are inactive.
        if(upperShade != null && upperShade.gameObject.activeInHierarchy) {
            upperShade.color = new Color(upperShade.color.r, upperShade.color.g, upperShade.color.b, 0.75f);
            lowerShade.color = upperShade.color;
        }
    }

    void Update()
    {
        // The shade alpha is 0.9 minus c's alpha; for example, a c alpha of 0.4 gives a shade
        // alpha of 0.5.
        float newShadeAlpha = 0.9f - c.GetComponent<SpriteRenderer>().color.a;
        upperShade.color = new Color(upperShade.color.r, upperShade.color.g, upperShade.color.b, newShadeAlpha);
        lowerShade.color = upperShade.color;

        c.Rotate(Vector3.forward, Time.deltaTime * 55);

        r.position = new Vector3(c.position.x, c.position.y, r.position.z);
        g.position = new Vector3(c.position.x, c.position.y, g.position.z);
        b.position = new Vector3(c.position.x, c.position.y, b.position.z);

        r.rotation = c.rotation;
        g.rotation = c.rotation;
        b.rotation = c.rotation;

		g.Rotate(Vector3.forward, 120);
		b.Rotate(Vector3.forward, 240);

        // Translate works in local space by default, so the push follows each pivot's rotation.
        r.Translate(new Vector3(distanceFromCenter, 0, 0));
        rSwarm.position = new Vector3(r.position.x, r.position.y, rSwarm.position.z);

		g.Translate(new Vector3(distanceFromCenter, 0, 0));
        gSwarm.position = new Vector3(g.position.x, g.position.y, gSwarm.position.z);

        b.Translate(new Vector3(distanceFromCenter, 0, 0));
        bSwarm.position = new Vector3(b.position.x, b.position.y, bSwarm.position.z);
    }
}
