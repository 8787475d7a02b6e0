/*
 * Shows a dialogue script one line at a time. Start splits textFile into 'speaker: text' lines,
 * hands each speaker name to the SpeakerChooser on the same object, keeps the text part and shows
 * the first line. Each click while a text area is visible shows the next line and tells
 * SpeakerChooser to advance, until the lines run out and done is set. Lines spoken by 'Gulgor'
 * appear in the left area and all others in the right.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextImport : MonoBehaviour
{
    public TextAsset textFile;
    public GameObject rightArea;
    public GameObject leftArea;

    private Text rightTextHolder;
    private Text leftTextHolder;

    private string[] textString;
    private string[] actorScript;

    public int currentText;
    public int lastText;
    public bool done;

    private SpeakerChooser speaker;

    void Awake()
    {
        speaker = GetComponent<SpeakerChooser>();
    }

    // Use this for initialization
    void Start()
    {
        done = false;

        rightTextHolder = rightArea.GetComponentInChildren<Text>();
        leftTextHolder = leftArea.GetComponentInChildren<Text>();

        if (textFile != null)
        {
            done = false;
            // One entry per line; lines without a colon, such as blank ones, are dropped.
            textString = System.Array.FindAll(textFile.text.TrimEnd().Split('\n'), line => line.Contains(":"));
            lastText = textString.Length;
            actorScript = new string[lastText];

            for (int i = 0; i < lastText; i++)
            {
                actorScript[i] = RemoveSpeaker(textString[i]);
            }

            // currentText counts the lines shown so far: index 0 is shown here and the counter
            // becomes 1. SpeakerChooser's next starts at 0 and only advances on later clicks, so
            // the two stay in step.
            if (speaker.curSpeaker[currentText] == "Gulgor")
            {
                rightArea.SetActive(false);
                leftArea.SetActive(true);
                leftTextHolder.text = actorScript[currentText];
            }
            else
            {
                leftArea.SetActive(false);
                rightArea.SetActive(true);
                rightTextHolder.text = actorScript[currentText];
            }

            currentText++;
        }
    }

    /// <summary>
    /// Splits on ':' and keeps only the first two pieces, so 'A: x: y' shows just 'x'. The name is
    /// appended untrimmed, in the same order as actorScript, so 'Gulgor :' would not match
    /// 'Gulgor'.
    /// </summary>
    string RemoveSpeaker(string unmodified)
    {
        string[] speakerScript = unmodified.Split(':');
        speaker.curSpeaker.Add(speakerScript[0]);

        return speakerScript[1].Trim();
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            if (rightArea.activeInHierarchy || leftArea.activeInHierarchy)
            {
                if (currentText < lastText)
                {
                    if (speaker.curSpeaker[currentText] == "Gulgor")
                    {
                        rightArea.SetActive(false);
                        leftArea.SetActive(true);
                        leftTextHolder.text = actorScript[currentText];
                    }
                    else
                    {
                        leftArea.SetActive(false);
                        rightArea.SetActive(true);
                        rightTextHolder.text = actorScript[currentText];
                    }

                    currentText++;
                    speaker.nextSpeaker = true;
                }
                else
                {
                    // done is set only on a click after the last line, so the final line stays
                    // visible until that click.
                    done = true;
                }
            }
        }
    }
}
