/*
 * Pairs each outside pad with the central pad at the same index and shows only the central pad
 * whose outside partner is working. While beginNow is false, Update tracks that index. Once a
 * teleport starts, the choice is held until the used central pad returns to down_teleport.
 */
using UnityEngine;

public class LaboratoryPadManager : MonoBehaviour {
    public LaboratoryPad[] outsideLabPad;
    public LaboratoryPad[] centralLabPad;

    public bool replacePartner;

    public bool beginNow;
    public bool disappear;
    
    public int currentTeleporter;

    GameData gameData;
    GameDataHandler gameDataHandler;

    public bool dontCheckSaveFromLab;
    void Awake() {
        gameData = GameObject.FindGameObjectWithTag("GameDataHandler").GetComponent<GameData>();
        gameDataHandler = gameData.GetComponent<GameDataHandler>();
    }

    void Start() {
        // A lab save is resumed only when the handler's map number matches the saved one and
        // saveFromLab is true; otherwise every central pad starts visible.
        if (gameDataHandler.currentMapNumber == gameData.data.currentMapNumber) {
            if (gameData.data.saveFromLab) {
                beginNow = true;
            }
        } else if (gameDataHandler.currentMapNumber != gameData.data.currentMapNumber) {
            Debug.Log("not equal");
        }
        if (beginNow) {
            for (int i = 0; i < centralLabPad.Length; i++) {
                if (i.Equals(currentTeleporter)) {
                    centralLabPad[i].gameObject.SetActive(true);
                } else {
                    centralLabPad[i].gameObject.SetActive(false);
                }
            }
        } else {
            for (int i = 0; i < centralLabPad.Length; i++) {
                centralLabPad[i].gameObject.SetActive(true);
            }
        }
    }

    void Update() {
        if (!beginNow) {
            // If several outside pads are working, the last working index wins currentTeleporter.
            for (int i = 0; i < outsideLabPad.Length; i++) {
                if (outsideLabPad[i].labWorking) {
                    centralLabPad[i].gameObject.SetActive(true);
                    currentTeleporter = i;
                } else {
                    centralLabPad[i].gameObject.SetActive(false);
                }
            }
            if (outsideLabPad[currentTeleporter].teleport.started) {
                beginNow = true;
            }
        }

        if (beginNow) {
            if (outsideLabPad[currentTeleporter].teleport.started) {
                disappear = false;
            }

            if (centralLabPad[currentTeleporter].teleport.started) {
                disappear = true;
            }

            // disappear turns true after the central teleport starts and false if the outside one
            // starts again; the lock ends once the central pad shows down_teleport.
            if (disappear) {
                if (centralLabPad[currentTeleporter].teleportPadAnim.GetCurrentAnimatorStateInfo(0).IsName("down_teleport")) {
                    beginNow = false;
                    disappear = false;
                }
            }
        }
    }
}
