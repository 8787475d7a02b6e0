/*
 * Runs one teleporter pad that rises while the player stands on it and holds its partner pad open.
 * Awake wires the detector, light and Teleport from child objects, and Start disables the teleport
 * and its end points. Update raises or lowers the pad each frame and enables the teleport only
 * once the rise animation has finished.
 */
using UnityEngine;

public class LaboratoryPad : MonoBehaviour
{
    LaboratoryDetector labDetector;
    public Animator teleportPadAnim;
    Animator upperPadAnim;
    GameObject telepadLight;
    public Teleport teleport;
    public GameObject startPoint;
    public GameObject endPoint;
    public LaboratoryPadManager manager;

    public LaboratoryPad partneredLabPad;
    public bool labWorking;

    public bool forcedOpen;
    bool started;

    public bool resettingLimits;
    LevelHandler level;

    void Awake() {
        manager = GameObject.FindGameObjectWithTag("LaboratoryPadManager").GetComponent<LaboratoryPadManager>();
        level = GameObject.FindGameObjectWithTag("levelHandler").GetComponent<LevelHandler>();
        labDetector = GetComponentInChildren<LaboratoryDetector>();
        teleportPadAnim = GetComponent<Animator>();
        // Child order matters: child 1 is the light, and child 2 may hold the Teleport whose start
        // point and first end point are cached.
        telepadLight = transform.GetChild(1).gameObject;
        if (transform.GetChild(2).GetComponent<Teleport>() != null) {
            teleport = transform.GetChild(2).GetComponent<Teleport>();
            startPoint = teleport.startPoint.gameObject;
            endPoint = teleport.endPoint[0].gameObject;
        }
    }

    void Start()
    {
        teleport.enabled = false;
        startPoint.SetActive(false);
        endPoint.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        if (labDetector.isInside) {
            labWorking = true;
            teleportPadAnim.SetBool("goUp", true);
            partneredLabPad.forcedOpen = true;
            if (teleportPadAnim.GetCurrentAnimatorStateInfo(0).IsName("up_teleport")) {
                // A normalizedTime of 1 or more means up_teleport has played through once, so the
                // teleport stays off until the pad has fully risen.
                if (teleportPadAnim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f) {
                    telepadLight.SetActive(true);
                    teleport.enabled = true;
                    startPoint.SetActive(true);
                    endPoint.SetActive(true);
                }
            }
        }
        else if (!labDetector.isInside && !partneredLabPad.labDetector.isInside) {
            labWorking = false;
            teleportPadAnim.SetBool("goUp", false);
            partneredLabPad.forcedOpen = false;
            telepadLight.SetActive(false);
            teleport.enabled = false;
            startPoint.SetActive(false);
            endPoint.SetActive(false);
            resettingLimits = false;
        }

        if (forcedOpen) {
            teleportPadAnim.SetBool("goUp", true);
            if (teleportPadAnim.GetCurrentAnimatorStateInfo(0).IsName("up_teleport_pt2")) {
                telepadLight.SetActive(true);
                teleport.enabled = true;
                startPoint.SetActive(true);
                endPoint.SetActive(true);
            }
        }
    }

}
