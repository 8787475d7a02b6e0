/*
 * Now and then pops up a random line from a text asset in a UI panel, and hides it again after
 * seven seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class RandomTrivia : MonoBehaviour
{

    public TextAsset source;
    private string[] randomTrivia;
    public Text targetText;
    public CanvasRenderer targetCanvas;
    private float lastAppearance;

    void Start()
    {
        randomTrivia = source.text.Split(new char[] { '\n' });
    }

    void Update()
    {
        // Random.Range with ints excludes the maximum, so each unpaused frame has a 1 in 1499
        // chance of showing a line.
        if ((Random.Range(1, 1500) == 1) && !(targetCanvas.gameObject.activeSelf) && (Time.timeScale != 0))
        {
            targetCanvas.gameObject.SetActive(true);
            targetText.text = randomTrivia[Random.Range(0, randomTrivia.Length)];
            lastAppearance = Time.fixedTime;
        }
        else if ((targetCanvas.gameObject.activeSelf && (Time.fixedTime - lastAppearance > 7)))
        {
            // Time.fixedTime follows scaled time, so time spent paused does not count toward the 7
            // seconds before hiding.
            targetCanvas.gameObject.SetActive(false);
        }
    }
}
