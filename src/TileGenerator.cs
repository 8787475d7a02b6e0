/*
 * Builds a grid of sprite tiles centred on the generator and scrolls it with the player. Each tile
 * is picked at random from the candidates whose allowed neighbours match the tiles already placed.
 * Update snaps the generator to the tile spacing under the player's x. When that snapped x
 * changes, it shifts every column's sprites and rotations by one place and regenerates the column
 * that entered view.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TileGenerator : MonoBehaviour
{
	[SerializeField] public Transform gulgorTransform;
	[SerializeField] public float zLayer;
	[SerializeField] public ConditionalTile[] conditionalTiles;
	[SerializeField] public ConditionalTile emptyConditionalTile;
	public int lengthByTileCount = 10;
	public int heightByTileCount = 10;
	public float posIntervals = 0.635f;
	[Range(0, 1)]
	public float chanceToStartRuleBasedTiles = 0.1f;
	[Range(0, 1)]
	public float chanceToUseAlternateSprite = 0.5f;
	
	/// <summary>
	/// The outer index is x (column) and the inner index is y, counted downward from the top; the
	/// sprites and rotations here are the state FindTileChoices reads.
	/// </summary>
	List<List<SpriteRenderer>> conditionalTileMatrix;

	/// <summary>
	/// A value of 0 is treated as not yet set, so Update skips the shift whenever the previous x
	/// was exactly 0.
	/// </summary>
	float previousX; //used for scrolling
	

	/// <summary>
	/// Keeps each candidate in conditionalTiles that lists at least one allowed neighbour matching
	/// the actual tile above, left and right, by sprite or alternate sprite and by rotation within
	/// 1 degree. A side is ignored when it lies off the grid or its skip flag is set. Callers index
	/// the result at random, so it must not be empty.
	/// </summary>
	ConditionalTile[] FindTileChoices(int xIndex, int yIndex, bool skipLeftCheck, bool skipRightCheck)
	{
		// Check top...
		var aboveIndex = yIndex - 1;
		GameObject aboveGameObject = null;
		Sprite tileAboveSprite = null;
		float tileAboveRotation = 0f;
		if (aboveIndex > -1)
		{
			aboveGameObject = this.conditionalTileMatrix[xIndex][aboveIndex].gameObject;

			tileAboveSprite = aboveGameObject.GetComponent<SpriteRenderer>().sprite;
			tileAboveRotation = aboveGameObject.GetComponent<Transform>().rotation.eulerAngles.z; 
		}

		// Check left...
		var leftIndex = xIndex - 1;
		GameObject leftGameObject = null;
		Sprite tileLeftSprite = null;
		float tileLeftRotation = 0f;
		if (leftIndex > -1 && !skipLeftCheck)
		{
			leftGameObject = this.conditionalTileMatrix[leftIndex][yIndex].gameObject;

			var spriteRendererLeft = leftGameObject.GetComponent<SpriteRenderer>();
			tileLeftSprite = spriteRendererLeft.sprite;
			tileLeftRotation = leftGameObject.GetComponent<Transform>().rotation.eulerAngles.z;
		}

		// Check right...
		var rightIndex = xIndex + 1;
		GameObject rightGameObject = null;
		Sprite tileRightSprite = null;
		float tileRightRotation = 0f;
		if (rightIndex > -1 && !skipRightCheck)
		{
			rightGameObject = this.conditionalTileMatrix[rightIndex][yIndex].gameObject;

			var spriteRendererRight = rightGameObject.GetComponent<SpriteRenderer>();
			tileRightSprite = spriteRendererRight.sprite;
			tileRightRotation = rightGameObject.GetComponent<Transform>().rotation.eulerAngles.z;
		}

		var tileChoices = this.conditionalTiles.Where(tile =>
		 {
			 // Compare with top...
			 var topList = tile.requiredTop.Where(
				 rt => 
					(
						rt.Sprite == tileAboveSprite

						||

						rt.alternateSprites.Contains(tileAboveSprite)
					) &&

					Mathf.Abs(Mathf.DeltaAngle(rt.Rotation, tileAboveRotation)) < 1).ToArray();


			 // Compare with left...
			 var leftList = tile.requiredLeft.Where(
				rl => 
					(
						rl.Sprite == tileLeftSprite

						||

						rl.alternateSprites.Contains(tileLeftSprite)
					) &&

					Mathf.Abs(Mathf.DeltaAngle(rl.Rotation, tileLeftRotation)) < 1).ToArray();


			 // Compare with right...
			 var rightList = tile.requiredRight.Where(
				 rt => 
					(
						rt.Sprite == tileRightSprite

						||

						rt.alternateSprites.Contains(tileRightSprite)
					) &&

					Mathf.Abs(Mathf.DeltaAngle(rt.Rotation, tileRightRotation)) < 1).ToArray();


			 // A side passes when it has no neighbour to match: row 0 has nothing above, column 0
			 // nothing to its left, and the last column nothing to its right.
			 var topOK = aboveIndex < 0 || (topList.Length > 0);
			 var leftOK = skipLeftCheck || leftIndex < 0 || (leftList.Length > 0);
			 var rightOK = skipRightCheck || rightIndex >= this.lengthByTileCount || (rightList.Length > 0);

			 return topOK && leftOK && rightOK;
		 }).ToArray();

		return tileChoices;
	}

    void Start()
    {
		// Half the grid size in world units: 10 tiles at 0.635 give 3.175, so column 0 starts
		// 3.175 left of the generator.
		var lengthByUnit = this.lengthByTileCount * this.posIntervals / 2;
		var heightByUnit = this.heightByTileCount * this.posIntervals / 2;

		this.conditionalTileMatrix = new List<List<SpriteRenderer>>();

		for (var i = 0; i < this.lengthByTileCount; i++) //rows
		{
			var newX = new List<SpriteRenderer>();
			this.conditionalTileMatrix.Add(newX);

			for (var j = 0; j < this.heightByTileCount; j++) //columns
			{
				var name = "conditional[" + i + "," + j + "]";
				var spriteContainer = new GameObject(name);

				var transform = spriteContainer.GetComponent<Transform>();
				

				transform.position = new Vector3(this.transform.position.x - lengthByUnit + this.posIntervals * i, this.transform.position.y + heightByUnit - this.posIntervals * j, this.zLayer);
				transform.parent = this.transform; //move the tiles relative to generator position


				var spriteRenderer = spriteContainer.AddComponent<SpriteRenderer>();
				newX.Add(spriteRenderer);


				// The right side is skipped because column i + 1 is not created yet; the tiles
				// above and to the left already exist.
				var tileChoices = FindTileChoices(i, j, false, true);
				var tileChosen = tileChoices[Random.Range(0, tileChoices.Length)];

				// When the empty tile is allowed, it replaces the pick unless a roll is at or
				// below the start chance; with 0.1, a rule-based pick survives about one time in
				// ten.
				if (tileChoices.Contains(this.emptyConditionalTile) && Random.Range(0f, 1f) > this.chanceToStartRuleBasedTiles) tileChosen = this.emptyConditionalTile;

				spriteRenderer.sprite = tileChosen.Sprite;

				if(tileChosen.alternateSprites.Length > 0 && Random.Range(0f, 1f) < this.chanceToUseAlternateSprite)
				{
					spriteRenderer.sprite = tileChosen.alternateSprites[Random.Range(0, tileChosen.alternateSprites.Length)];
				}

				transform.rotation = Quaternion.Euler(0, 0, tileChosen.Rotation);
			}
		}
    }

    /// <summary>
    /// Snapping example at spacing 0.635: x = 2.0 gives 2.0 % 0.635 = 0.095, so the generator sits
    /// at 1.905. A negative x has a negative remainder, so it snaps toward zero.
    /// </summary>
    void Update()
    {
		//Make sure x always shows a half tile...
		this.transform.position = new Vector3(this.gulgorTransform.position.x - (this.gulgorTransform.position.x % this.posIntervals), this.transform.position.y, this.transform.position.z);


		//Scroll shit...
		if (this.previousX != this.transform.position.x) // if the matrix has moved on the x axis
		{
			if (this.previousX != 0) //on the first iteration we don't want to do shit
			{
				var goingRight = this.previousX < this.transform.position.x;

				// Moving left, each column copies from its left neighbour, last to first, and
				// column 0 is refilled; moving right, copies run first to last and the last column
				// is refilled. This order reads every column before it is overwritten.
				if (!goingRight)
				{
					for (var i = this.conditionalTileMatrix.Count() - 1; i > 0; i--) //ok so rows has to start from the end...
					{
						var row = this.conditionalTileMatrix[i];

						for(var j = 0; j < row.Count; j++) //just go as usual for the columns
						{
							var leftSpriteRenderer = this.conditionalTileMatrix[i - 1][j];
							var spriteRenderer = this.conditionalTileMatrix[i][j];

							spriteRenderer.sprite = leftSpriteRenderer.sprite;
							spriteRenderer.transform.rotation = Quaternion.Euler(0, 0, leftSpriteRenderer.transform.rotation.eulerAngles.z);
						}
					}
				}
				else
				{
					for (var i = 0; i < this.conditionalTileMatrix.Count() - 1; i++) //now rows start from zero...
					{
						var row = this.conditionalTileMatrix[i];

						for(var j = 0; j < row.Count; j++) //just go as usual for the columns
						{
							var rightSpriteRenderer = this.conditionalTileMatrix[i + 1][j];
							var spriteRenderer = this.conditionalTileMatrix[i][j];

							spriteRenderer.sprite = rightSpriteRenderer.sprite;
							spriteRenderer.transform.rotation = Quaternion.Euler(0, 0, rightSpriteRenderer.transform.rotation.eulerAngles.z);
						}
					}
				}


				//and now the tricky bit, update new sprites... 
				var newRowIndex = goingRight ? this.conditionalTileMatrix.Count() - 1 : 0; //whichever direction we're going we have to update the last row...
				var newRow = this.conditionalTileMatrix[newRowIndex];
				for (var j = 0; j < this.heightByTileCount; j++)
				{
					// Only the inner side of the new column has a neighbour, so the outer side is
					// skipped: right when going right, left when going left.
					var tileChoices = FindTileChoices(newRowIndex, j, !goingRight, goingRight);
					var tileChosen = tileChoices[Random.Range(0, tileChoices.Length)];

					if (tileChoices.Contains(this.emptyConditionalTile) && Random.Range(0f, 1f) > this.chanceToStartRuleBasedTiles) tileChosen = this.emptyConditionalTile;

					newRow[j].sprite = tileChosen.Sprite;

					if(tileChosen.alternateSprites.Length > 0 && Random.Range(0f, 1f) < this.chanceToUseAlternateSprite)
					{
						newRow[j].sprite = tileChosen.alternateSprites[Random.Range(0, tileChosen.alternateSprites.Length)];
					}
					
					newRow[j].transform.rotation = Quaternion.Euler(0, 0, tileChosen.Rotation);
				}
			}
		}
		// Recorded every frame, so each change of snapped x causes exactly one column shift,
		// however far it moved.
		this.previousX = this.transform.position.x;
    }
}
