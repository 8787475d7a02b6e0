/*
 * Keeps a box's draw order consistent with other boxes its trigger overlaps. Boxes tagged
 * InteractiveBox are recorded by OnTriggerStay2D and dropped by OnTriggerExit2D. When a new box
 * arrives, Update makes one pass: on land the box with the lower y gets the lower order, and when
 * both boxes are on water x decides instead. Afterwards, for a box on water, the pass keeps the x
 * ordering every frame and starts a wave effect when the player stands on a neighbouring box that
 * is not on water. With nothing in range, the default order comes back.
 */
using System.Collections.Generic;
using UnityEngine;

//Controls box sorting layer in relation to itself when colliding with another object
//other box
public class BoxSortingLayerController : MonoBehaviour
{
	/// <summary>
	/// These three lists run in parallel, with index x in each naming the same box, so they are
	/// added to and removed from together.
	/// </summary>
	public List<GameObject> boxInRange = new List<GameObject>();
	public List<SpriteRenderer> boxInRangeSprite = new List<SpriteRenderer>();
	public List<BoxController> boxInRangeControl = new List<BoxController>();
	SpriteRenderer spriteRender;
	public int defaultSortingOrder;
	BoxController boxControl;
	int sortingOrderHolder;
	public bool sort;
	bool notyetregistered;
	int count;
	bool displayWaves;


	void Awake(){
		// The trigger sits on a child of the box, so the renderer being reordered and the box's
		// own BoxController are both read through the parent.
		spriteRender = transform.parent.GetComponent<SpriteRenderer> ();
		boxControl = transform.parent.GetComponentInChildren<BoxController> ();
	}

	void Start(){
		// Read in Start, after Awake has cached spriteRender; this is the order restored once no
		// box is in range.
		defaultSortingOrder = spriteRender.sortingOrder;
		sortingOrderHolder = defaultSortingOrder;
	}

	void OnTriggerStay2D(Collider2D col){
		//add in the list if new box was in range
		 if (col.tag.Equals ("InteractiveBox") && !boxInRange.Contains(col.gameObject)) {
			boxInRange.Add (col.gameObject);
			boxInRangeSprite.Add (col.GetComponent<SpriteRenderer> ());
			boxInRangeControl.Add (col.transform.GetComponentInChildren<BoxController> ());

			if (!sort) {
				sort = true;
			}
		}


	}

	void OnTriggerExit2D(Collider2D col){
		//subtract if a box exited the range
		if (boxInRange.Contains(col.gameObject)) {
			boxInRangeSprite.Remove (col.GetComponent<SpriteRenderer> ());
			boxInRangeControl.Remove (col.transform.GetComponentInChildren<BoxController> ());
			boxInRange.Remove (col.gameObject);

			// Steps the order only one place toward the default, so 3 with a default of 5 becomes
			// 4; the full reset happens when the list empties.
			if (spriteRender.sortingOrder > defaultSortingOrder) {
				spriteRender.sortingOrder--;
			} else if (spriteRender.sortingOrder < defaultSortingOrder) {
				spriteRender.sortingOrder++;
			}
			sort = false;
		}
	}



	void Update(){
		// A single pass that runs after a box has been added.
		if (boxInRange.Count > 0 && sort) {

			for (int x = 0; x < boxInRange.Count; x++) {

				if (!boxControl.onWater) {  //pag hindi nasa ilog mode ang box
					if (transform.position.y < boxInRange [x].transform.position.y) {
						// Example: this box at order 5 and y 1, the other at order 5 and y 2,
						// gives this box order 4. Equal y changes nothing.
						if (spriteRender.sortingOrder >= boxInRangeSprite [x].sortingOrder) {
							spriteRender.sortingOrder = boxInRangeSprite [x].sortingOrder - 1;
						}
					} else if (transform.position.y > boxInRange [x].transform.position.y) {
						if (spriteRender.sortingOrder <= boxInRangeSprite [x].sortingOrder) {
							spriteRender.sortingOrder = boxInRangeSprite [x].sortingOrder + 1;
						}
					}
				} else if (boxControl.onWater && boxInRangeControl [x].onWater) { //if on water both and in sa loob ng range
					if (transform.position.x < boxInRange [x].transform.position.x) {

						if (spriteRender.sortingOrder >= boxInRangeSprite [x].sortingOrder) {


							spriteRender.sortingOrder = boxInRangeSprite [x].sortingOrder - 1;
						}
					} else if (transform.position.x > boxInRange [x].transform.position.x) {

						if (spriteRender.sortingOrder <= boxInRangeSprite [x].sortingOrder) {
							spriteRender.sortingOrder = boxInRangeSprite [x].sortingOrder + 1;
						}
					}
				}
			}
				sort = false;
		} else if(!sort && boxInRange.Count > 0){
			// A pass that repeats every frame while no new box is waiting to be sorted.
			for (int x = 0; x < boxInRange.Count; x++) {
				if (boxControl.onWater) {
					if (!boxInRangeControl [x].onWater) {
						if (boxInRangeControl [x].playerOnTop) {
							// displayWaves latches, so initializeEffect is raised once per stay of
							// the player and is rearmed only after playerOnTop goes false.
							if (!displayWaves) {
								displayWaves = true;
								boxControl.initializeEffect = true;
							}
						} else if(!boxInRangeControl[x].playerOnTop) {
							displayWaves = false;
						}
					} else if (boxInRangeControl [x].onWater && boxInRangeControl [x].onWater) {
						if (transform.position.x < boxInRange [x].transform.position.x) {

							if (spriteRender.sortingOrder >= boxInRangeSprite [x].sortingOrder) {
								spriteRender.sortingOrder = boxInRangeSprite [x].sortingOrder - 1;
							}
						} else if (transform.position.x > boxInRange [x].transform.position.x) {
							if (spriteRender.sortingOrder <= boxInRangeSprite [x].sortingOrder) {
								spriteRender.sortingOrder = boxInRangeSprite [x].sortingOrder + 1;
							}
						}
					}
				}
			}
		} else if (boxInRange.Count == 0) {
			spriteRender.sortingOrder = defaultSortingOrder;
		}
	}
}
