/*
 * Shows a fixed list of poem stanzas in a UI Text, moving to the next one every three seconds and
 * wrapping from the last back to the first. The back and forward button handlers change the same
 * index and restart the timer, so a manual step stays on screen for a full three seconds.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PrimalPurgePoemTextBehavior : MonoBehaviour
{
    private Text text;

    private DateTime latestUpdate;
    private int index;

    /// <summary>
    /// The first entry is the title. Each later entry is one stanza, with its lines separated by
    /// \r\n.
    /// </summary>
    private string[] stanzas = new string[]{ "Primal Purge", "Methuselah was ancient \r\nyet had to die before the flood\r\na lamb upon an altar \r\na bristlecone harvested for lumber", "Noah gazed upon the water\r\nthat leaked inside\r\nand Noah surveyed them all\r\ninhabitants of the massive ark,", "and Noah counted,\r\nas waters raged outside\r\nand his heart ached \r\nfor none of them was Methuselah", "First seen was the rodent who\r\nsafely scampered up the mast\r\nNext was the swarm that flew too high\r\nand was caught by a gust", "the worm burrowed too deep \r\nand was poisoned by rust\r\nwhile above hang the spider\r\nsafe from the flood", "a snake slithered on the water\r\nbut was swallowed by a surge\r\nas a frog hopped on a lily \r\nfloating well above the purge", "The gator seized the chance\r\nto snap upon the frog\r\nbut he ticked and cocked\r\na well winded clock in his gut", "the frog lept away\r\nand the gator died of hunger\r\nand the cockroach and the mosquito\r\nfed on his cadaver", "In waters unseen swam\r\none unbeknownst to Noah\r\nNone had the idea \r\nthe tenth passenger was an amoeba", "Abel tilted \r\na vessel upon his mouth\r\nwhat's served to him was\r\na cup of dysentery death drank", "poured by his brother Cain\r\nhim who survived\r\nthe traitor \r\nthe twelfth\r\nthe last" };

    // Start is called before the first frame update
    void Start()
    {
        text = GetComponent<Text>();
    }

    void OnEnable()
    {
        // Each time the object is enabled again, the display returns to the title and the timer
        // restarts.
        latestUpdate = DateTime.Now;
        index = 0;
    }

    // Update is called once per frame
    void Update()
    {
        // The timer uses DateTime.Now, not Unity's game time, so it keeps running even when
        // Time.timeScale is zero.
        if ((DateTime.Now - latestUpdate) > TimeSpan.FromSeconds(3.0))
        {
            index++;
            if (index >= stanzas.Length)
            {
                index = 0;
            }
            latestUpdate = DateTime.Now;
        }
        // The text is set again every frame, so any other change to it is overwritten on the next
        // frame.
        text.text = stanzas[index];
    }

    public void ButtonBack()
    {
        index--;
        // With 12 entries, stepping back from index 0 wraps to 11, the last stanza.
        if (index < 0)
        {
            index = stanzas.Length - 1;
        }
        latestUpdate = DateTime.Now;
        text.text = stanzas[index];
    }
    public void ButtonForward()
    {
        index++;
        if (index >= stanzas.Length)
        {
            index = 0;
        }
        latestUpdate = DateTime.Now;
        text.text = stanzas[index];
    }
}
