/*
 * Runs the sting traps and the ambushing worm traps while the worm boss lives. Each frame it
 * gathers the TrapHandlers that report the player in range into activeSting and fires them one
 * after another until ten releases are counted. It then picks the wormBite trap nearest the player
 * and triggers it; when that ambush nearly finishes, the counters reset and the sting cycle starts
 * over. tempCount is the index of the sting taking its turn. The component disables itself once
 * the worm's health reaches zero.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class TrapController : MonoBehaviour
{
    public List<TrapHandler> sting;
    public List<TrapHandler> activeSting;
    public List<TrapHandler> wormBite;
    public TrapHandler closestWorm;
    public bool wormFound = false;
    public int tempCount = 0;
    public int stingReleaseCount = 0;
    private GameData gameData;
    public SludgeWormBehavior sludgeBehavior;

    void Awake()
    {
        gameData = GameObject.FindGameObjectWithTag("GameDataHandler").GetComponent<GameData>();
    }

    void Start()
    {
        // we check to see if worm is defeated, we disable ourself if true
        if (gameData.data.boss_worm_health <= 0)
        {
            // A worm beaten in saved data leaves all traps idle for the session.
            enabled = false;
        }
        stingReleaseCount = 0;
    }

    void Update()
    {
        if (sludgeBehavior.health > 0)
        {

            //checks for sting that are in a certain range using TrapHandler
            foreach (TrapHandler stingTrap in sting)
            {
                if (stingTrap.shouldPlay)
                {
                    //will add to list if not included
                    if (!activeSting.Contains(stingTrap))
                    {
                        activeSting.Add(stingTrap);
                    }
                }
                else if (activeSting.Contains(stingTrap)) //will remove to list if included
                {
                    // An out-of-range sting stays listed until its strike is over 90% done or it
                    // is back in the idle Empty state, so it is not dropped mid-attack.
                    if (stingTrap.anim.GetCurrentAnimatorStateInfo(0).IsName("Sling_attack"))
                    {
                        if (stingTrap.anim.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.9f)
                        {
                            activeSting.Remove(stingTrap);
                            // continue skips the Empty check for a sting already removed.
                            continue;
                        }
                    }

                    if (stingTrap.anim.GetCurrentAnimatorStateInfo(0).IsName("Empty"))
                    {
                        activeSting.Remove(stingTrap);
                    }

                }

            }

            //attacks player with sting
            if (!stingReleaseCount.Equals(10) && !wormFound)
            {
                //if only one sting is in my range
                if (activeSting.Count == 1)
                {
                    // With a single sting, each return to Empty fires it again and counts one
                    // release.
                    if (activeSting[0].anim.GetCurrentAnimatorStateInfo(0).IsName("Empty"))
                    {
                        activeSting[0].anim.SetTrigger("attack");
                        stingReleaseCount++;
                    }
                }

                if (activeSting.Count > 1)
                {
                    // Round robin: when the current sting's strike passes 90%, tempCount moves to
                    // the next sting, wrapping from the last to index 0, and that sting is
                    // triggered. With three stings the order is 0, 1, 2, 0 and so on.
                    if (tempCount < activeSting.Count)
                    {
                        if (activeSting[tempCount].anim.GetCurrentAnimatorStateInfo(0).IsName("Sling_attack"))
                        {
                            if (activeSting[tempCount].anim.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.9f)
                            {
                                if (tempCount < activeSting.Count - 1)
                                {
                                    tempCount++;
                                    activeSting[tempCount].anim.SetTrigger("attack");
                                }
                                else if (tempCount == activeSting.Count - 1)
                                {
                                    tempCount = 0;
                                    activeSting[tempCount].anim.SetTrigger("attack");
                                }

                                stingReleaseCount++;
                            }
                        }

                        // An idle sting at tempCount is also triggered, which starts the chain;
                        // this trigger is not counted.
                        if (activeSting[tempCount].anim.GetCurrentAnimatorStateInfo(0).IsName("Empty"))
                        {
                            activeSting[tempCount].anim.SetTrigger("attack");
                        }
                    }
                    else if (tempCount >= activeSting.Count)
                    {
                        // Brings tempCount back in range after stings left the list.
                        tempCount = 0;
                    }

                }

            }


            //When sting count equals 10, activates closest undersea worm
            if (stingReleaseCount.Equals(10) && !wormFound)
            {
                // Waits for the sting at tempCount to finish; once that sting has left the list (the
                // player moved out of range), the search below runs at once.
                if (tempCount < activeSting.Count && activeSting[tempCount].anim.GetCurrentAnimatorStateInfo(0).IsName("Sling_attack"))
                {
                    if (activeSting[tempCount].anim.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.9f)
                    {
                        // Linear search for the lowest distanceOfPlayer; a tie replaces the
                        // current pick, so distances 5, 3, 3 select index 2.
                        for (int i = 0; i < wormBite.Count; i++)
                        {
                            if (i == 0)
                            {
                                closestWorm = wormBite[i];
                            }
                            else if (i > 0)
                            {
                                if (closestWorm.distanceOfPlayer < wormBite[i].distanceOfPlayer)
                                {
                                    continue;
                                }
                                else
                                {
                                    closestWorm = wormBite[i];
                                }
                            }
                        }
                        // Setting wormFound stops both sting firing and this search until the
                        // ambush completes.
                        wormFound = true;
                    }
                }

                if (tempCount >= activeSting.Count || activeSting[tempCount].anim.GetCurrentAnimatorStateInfo(0).IsName("Empty"))
                {
                    // Same search as above for the case where the last sting is already idle or gone.
                    for (int i = 0; i < wormBite.Count; i++)
                    {
                        if (i == 0)
                        {
                            closestWorm = wormBite[i];
                        }
                        else if (i > 0)
                        {
                            if (closestWorm.distanceOfPlayer < wormBite[i].distanceOfPlayer)
                            {
                                continue;
                            }
                            else
                            {
                                closestWorm = wormBite[i];
                            }
                        }
                    }
                    wormFound = true;
                }

            }
            else if (stingReleaseCount.Equals(10) && wormFound)
            {
                // The chosen worm is triggered while idle; once its Worm_ambush animation passes
                // 90%, all three counters reset and stings fire again.
                if (closestWorm.anim.GetCurrentAnimatorStateInfo(0).IsName("Empty"))
                {
                    closestWorm.anim.SetTrigger("attack");
                }
                else if (closestWorm.anim.GetCurrentAnimatorStateInfo(0).IsName("Worm_ambush"))
                {
                    if (closestWorm.anim.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.9f)
                    {
                        wormFound = false;
                        stingReleaseCount = 0;
                        tempCount = 0;
                    }
                }
            }
        }
        else if (sludgeBehavior.health <= 0)
        {
            // Disabling also runs OnDisable, whose clearing is skipped here because health is no
            // longer above zero.
            this.enabled = false;
        }
    }

    void OnDisable()
    {
        // Clears the active stings and the chosen worm only while the worm's health is above zero.
        if (sludgeBehavior.health > 0)
        {
            activeSting.Clear();
            closestWorm = null;
        }

    }

}
