/*
 * Makes a book widget draggable and, on release, drops it into the first enabled bookshelf spot
 * whose bounds overlap its own, swapping with any book already there. After each drop it compares
 * every live spot with its expected book, then writes the result to the shared game data's unlock
 * flag and to a status text. Pointer down shows the book's title and author.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class DraggableWidgetBehavior : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerDownHandler
{
    private Text titleAndAuthor;
	private Text nothingSomethingHappened;
    public string title;
    public string author;
	public Canvas mainCanvas;
	/// <summary>
	/// World position the book returns to on release: where the drag began, or the spot it was last
	/// placed in.
	/// </summary>
	private Vector2 dropPosition;
	private BookshelfSpotBehavior bookSpot;
	private GameData gameData;

	// Start is called before the first frame update
	void Start()
	{
		this.titleAndAuthor = GameObject.Find("BookDescriptionTextBox").GetComponent<Text>();
		this.nothingSomethingHappened = GameObject.Find("NothingSomethingHappened").GetComponent<Text>();
		this.gameData = GameObject.FindGameObjectWithTag("GameDataHandler").GetComponent<GameData>();
	}

	// Update is called once per frame
	void Update()
	{

	}

    public void OnPointerDown(PointerEventData eventData)
    {
        titleAndAuthor.text = title + "\nby " + author;
    }

	public void OnBeginDrag(PointerEventData eventData)
	{
		this.dropPosition = this.transform.position;
	}

	public void OnDrag(PointerEventData eventData)
	{
		Vector2 mapToPositionInScreen;
		// Maps the mouse into canvas-local space through the canvas camera and then back to world
		// space, so the book follows the pointer on a camera-rendered canvas.
		RectTransformUtility.ScreenPointToLocalPointInRectangle(this.mainCanvas.transform as RectTransform, Input.mousePosition, this.mainCanvas.worldCamera, out mapToPositionInScreen);
		this.transform.position = this.mainCanvas.transform.TransformPoint(mapToPositionInScreen);
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		Bounds myBounds = RectTransformUtility.CalculateRelativeRectTransformBounds(this.mainCanvas.GetComponent<RectTransform>(), this.GetComponent<RectTransform>());

		foreach(RectTransform rectTransform in BookshelfSpotBehavior.allInstances)
		{
			Bounds spotBounds = RectTransformUtility.CalculateRelativeRectTransformBounds(this.mainCanvas.GetComponent<RectTransform>(), rectTransform);

			if(spotBounds.Intersects(myBounds))
			{
				var bookshelfSpotBehavior = rectTransform.GetComponent<BookshelfSpotBehavior>();
				var alreadyInsertedBook = bookshelfSpotBehavior.insertedBook;
				var previousBookSpot = this.bookSpot;

				// Swap: the displaced book takes this book's former spot and moves to where this
				// book's drag began; if this book had no spot, the displaced book ends up with no
				// spot.
				if (alreadyInsertedBook != null)
				{
					alreadyInsertedBook.bookSpot = previousBookSpot;
					alreadyInsertedBook.transform.position = this.dropPosition;
					if (previousBookSpot != null) previousBookSpot.insertedBook = alreadyInsertedBook;
				}
				else if (previousBookSpot != null)
				{
					// A drop on an empty spot leaves the old spot empty.
					previousBookSpot.insertedBook = null;
				}

				bookshelfSpotBehavior.insertedBook = this; //so we can acces that book
				this.bookSpot = bookshelfSpotBehavior; //so we can access that spot
				this.dropPosition = this.bookSpot.transform.position; //so we can animate us to that spot in the future and move the book if needed

				break;
			}
		}

		// If no spot overlapped, this snaps the book back to where the drag began.
		this.transform.position = this.dropPosition;

		var allBooksAreInRightPlace = true;

		// An empty spot set leaves the flag true; the win needs every live spot to hold exactly
		// its expected book.
		foreach(RectTransform rectTransform in BookshelfSpotBehavior.allInstances)
		{
			BookshelfSpotBehavior bookshelfSpotBehavior = rectTransform.GetComponent<BookshelfSpotBehavior>();

			if(bookshelfSpotBehavior.expectedBook != bookshelfSpotBehavior.insertedBook)
			{
				allBooksAreInRightPlace = false;
				break;
			}
		}

		if (allBooksAreInRightPlace)
		{
			this.nothingSomethingHappened.text = "A door has been unlocked!";
			try {
				this.gameData.data.BookshelfPuzzleUnlocked = true;
			} catch {
				
			}
		}
		else
		{
			// Alternates two messages on consecutive failed drops, so each failure visibly changes
			// the text.
			this.nothingSomethingHappened.text = this.nothingSomethingHappened.text == "Nothing happened!" ? "Still seems to be out of order!" : "Nothing happened!";
			try {
				this.gameData.data.BookshelfPuzzleUnlocked = false;
			} catch {
				
			}
		}
	}
}
