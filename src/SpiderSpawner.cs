/*
 * Spawns a spider that drops on a thread when the player enters this trigger. When entered,
 * SpiderCreator clones the spider template at startingPos and lowers it to endPos while a
 * LineRenderer traces the drop. It then plays the spawn animation, switches on physics and the
 * controller, tags the spider hostile and deactivates the spawner. A spawner with a uniqueID
 * passes it to the copy with an "_instantiated" suffix and records itself in the save data, while
 * an empty id spawns without saving. A spawner marked dead recreates the copy directly at endPos
 * unless the save lists the copy's id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SpiderSpawner : MonoBehaviour
{
    public LineRenderer line;
    public bool entered;
    public float fallingSpeed;
    public int sortingOrder;
    private Collider2D currentCollider;
    public GameObject spiderGameObject;
    /// <summary>
    /// controller, enemy and animationClass are overwritten by GetGameObjectComponent with the
    /// spawned spider's components.
    /// </summary>
    public EnemyController controller;
    public Enemy enemy;
    public AnimationClass animationClass;
    private Animator spiderAnim;
    private Rigidbody2D rb;
    public Transform startingPos;
    public Transform endPos;
    /// <summary>
    /// Set once the falling spider has passed below endPos.
    /// </summary>
    public bool done;
    public float healthModifier;
    private bool started;
    private SpawnableUniqueID myID, spiderID;
    public List<Vector3> pointsList;
    private LocationRestoreableEnemyBehavior restorePoint;
    private GameObject spider;
    private GameData gameData;
    private bool doAnimation;
    /// <summary>
    /// True once a copy exists or is known not to be needed; it keeps each path to a single clone.
    /// </summary>
    private bool createCopy;
    /// <summary>
    /// Set in Start from whether the spawner's uniqueID is empty; an empty id takes the path that
    /// does not save.
    /// </summary>
    public bool emptyID;

    void Awake()
    {
        // The handler may be missing, in which case gameData stays null.
        if (GameObject.FindGameObjectWithTag("GameDataHandler") != null)
        {
            gameData = GameObject.FindGameObjectWithTag("GameDataHandler").GetComponent<GameData>();
        }

        myID = GetComponent<SpawnableUniqueID>();
        currentCollider = GetComponent<Collider2D>();
    }

    void Start()
    {
        if (myID.uniqueID.Equals(string.Empty))
        {
            emptyID = true;
        }
        else
        {
            emptyID = false;
        }
        // A thin white additive line, 0.007 units wide and drawn at sortingOrder, that serves as
        // the spider's thread.
        line.material = new Material(Shader.Find("Particles/Additive"));
        line.SetColors(Color.white, Color.white);
        line.SetWidth(0.007f, 0.007f);
        line.sortingOrder = sortingOrder;
        pointsList = new List<Vector3>();
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        // Matches the player by object name. The collider is turned off so that entry is
        // registered only once.
        if (col.name.Equals("Player_Gulgor"))
        {
            entered = true;
            currentCollider.enabled = false;
        }
    }

    void Update()
    {

        //if the spider spawner shall not save data
        if (!emptyID)
        {
            //if the spider is dead
            if (myID.dead)
            {
                //if the spider copy is present
                for (int i = 0; i < gameData.itemData.not_spawnable.Length; i++)
                {
                    // Both sides are trimmed before comparing. A match means the copy's own id is
                    // listed as not spawnable, so no copy is made.
                    if ((myID.uniqueID + "_instantiated").Trim().Equals(gameData.itemData.not_spawnable[i].Trim()))
                    {
                        createCopy = true;
                    }
                    else
                    {
                        continue;
                    }
                }
                //if the spider copy is not present
                if (!createCopy)
                {
                    //create a copy
                    createCopy = true;
                    // The recreated copy skips the fall. It is cloned, moved straight to endPos,
                    // and made live and hostile in the same frame, as the end of SpiderCreator
                    // does.
                    spider = Instantiate(spiderGameObject,startingPos.position,Quaternion.identity);
                    spider.transform.parent = transform.parent;
                    spider.transform.position = endPos.position;
                    // The clone stays Untagged while its components are set up and is tagged
                    // hostile only at the end.
                    spider.tag = "Untagged";
                    GetGameObjectComponent(spider);
                    enemy.health = healthModifier;
                    spiderID.uniqueID = myID.uniqueID + "_instantiated";
                    spiderAnim.Play("spider_idle_anim");
                    rb.isKinematic = false;
                    controller.enabled = true;
                    restorePoint.RecallRestorePoint(endPos);
                    spider.tag = "hostile";
                    // Both outcomes of the dead branch hide the spawner, so this branch runs for
                    // at most one frame.
                    gameObject.SetActive(false);
                }
                else if (createCopy)
                {
                    gameObject.SetActive(false);
                }
            }
            if(!myID.dead)
            {
                SpiderCreator(true);
            }
        }
        else if (emptyID)
        {
            // With no id, the spider is spawned without parenting, without passing an id and
            // without saving.
            SpiderCreator(false);
        }
    }

    /// <summary>
    /// Steps through three phases over many frames, chosen by createCopy, done and doAnimation.
    /// Nothing happens until the player has entered the trigger.
    /// </summary>
    private void SpiderCreator(bool dataCanBeSaved)
    {
        //if gulgor enters the trigger
        if (entered)
        {
            started = true;
            //if the copy is not created
            if (!createCopy)
            {
                //create the copy
                createCopy = true;
                spider = Instantiate(spiderGameObject,startingPos.position,Quaternion.identity);
                if (dataCanBeSaved)
                {
                    // Only spawners that may save parent the clone to their own parent.
                    spider.transform.parent = transform.parent;
                }
                spider.tag = "Untagged";
                GetGameObjectComponent(spider);
                // Health is set to healthModifier on the clone's Enemy, not scaled by it.
                enemy.health = healthModifier;
                if (dataCanBeSaved)
                {
                    spiderID.uniqueID = (myID.uniqueID + "_instantiated").Trim();
                }
                spiderAnim.Play("spider_init_Spawn");
                line.SetVertexCount(0);
                // Clears any points left from earlier, so the thread starts fresh.
                pointsList.RemoveRange(0, pointsList.Count);
            }
            /*if the spider is still falling*/
            else if (!done)
            {
                // On each frame above endPos, the position before the move is recorded and the
                // spider moves down fallingSpeed × deltaTime in its own local space. E.g.
                // fallingSpeed 2 at 60 fps moves about 0.033 units a frame, so a 3-unit drop adds
                // about 90 vertices.
                if (spider.transform.position.y >= endPos.position.y)
                {
                    Vector3 target = new Vector3(spider.transform.position.x, spider.transform.position.y, 0);
                    spider.transform.Translate(new Vector3(0, -fallingSpeed * Time.deltaTime, 0));
                    // A point already in the list is skipped, so an unchanged position adds no
                    // vertex. Otherwise the line grows by one vertex set to the newest point.
                    if (!pointsList.Contains(target))
                    {
                        pointsList.Add(target);
                        line.SetVertexCount(pointsList.Count);
                        line.SetPosition(pointsList.Count - 1, pointsList[pointsList.Count - 1]);
                    }
                }
                else
                {
                    done = true;
                }
            }
            /*if the non-functional spider object has reached destined location*/
            else
            {
                // On the first frame after landing, the thread is cleared and the spider's spawn
                // animation is started once.
                if (!doAnimation)
                {
                    doAnimation = true;
                    line.SetVertexCount(0);
                    pointsList.RemoveRange(0, pointsList.Count);
                    animationClass.SpawnAnim();
                }
                /*if the spider animation played is not finished*/
                if (spiderAnim.GetCurrentAnimatorStateInfo(0).IsName("spider_Spawn_anim"))
                {
                    /*if the spider animation played is finished*/
                    if (spiderAnim.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.9f)
                    {
                        // Past 90% of spider_Spawn_anim the spider goes live: idle animation,
                        // dynamic rigidbody, enabled controller, restore point at endPos, and the
                        // hostile tag.
                        spiderAnim.Play("spider_idle_anim");
                        rb.isKinematic = false;
                        controller.enabled = true;
                        restorePoint.RecallRestorePoint(endPos);
                        spider.tag = "hostile";
                        /*its safe to save and data handler is already present*/
                        if (dataCanBeSaved && GameObject.FindGameObjectWithTag("GameDataHandler") != null)
                        {
                            // Adds the spawner's own trimmed id to gameData.notSpawnable, which is
                            // a different list from the itemData.not_spawnable read in Update.
                            // This only happens when saving is allowed and the handler exists.
                            gameData.notSpawnable.Add(myID.uniqueID.Trim());
                        }
                        gameObject.SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Copies the spawned spider's components into this spawner's fields, replacing any inspector
    /// values; every later step acts through these fields.
    /// </summary>
    private void GetGameObjectComponent(GameObject spider)
    {
        enemy = spider.GetComponent<Enemy>();
        restorePoint = spider.GetComponent<LocationRestoreableEnemyBehavior>();
        controller = spider.GetComponent<EnemyController>();
        spiderAnim = spider.GetComponent<Animator>();
        animationClass = spider.GetComponent<AnimationClass>();
        rb = spider.GetComponent<Rigidbody2D>();
        spiderID = spider.GetComponent<SpawnableUniqueID>();
    }
}
