/*
 * Spins a puzzle cell at rotation degrees per second, starting from a random angle and speed
 * whenever it is enabled. SetRotation replaces the speed when the sign flips, adds to it
 * otherwise, and clamps it to ±200. AddRotation stops the spin and turns the cell directly by the
 * given angle.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class VirusPuzzleBehavior : MonoBehaviour
{
	public float rotation;

    // Start is called before the first frame update
    void Start()
    {
		this.rotation = Random.Range(-200, 200);
		this.gameObject.transform.Rotate(new Vector3(0, 0, Random.Range(0, 360)));
    }

	void OnEnable()
	{
		this.Start();
	}

    void Update()
    {
		float rotationInTheFuture = this.rotation * Time.deltaTime;
		this.gameObject.transform.Rotate(new Vector3(0, 0, rotationInTheFuture));
    }

	public void AddRotation(float addedRotation)
	{
		this.SetRotation(0);
		this.gameObject.transform.Rotate(new Vector3(0, 0, addedRotation));
	}

	public void SetRotation(float newRotation)
	{

		if (newRotation == 0) {
			this.rotation = 0;
		} else if (newRotation < 0 && this.rotation >= 0) {
			this.rotation = newRotation;
		} else if (newRotation > 0 && this.rotation <= 0) {
			this.rotation = newRotation;
		} else {
			this.rotation += newRotation;
		}

		if (this.rotation > 200) this.rotation = 200;
		else if (this.rotation < -200) this.rotation = -200;
	}
}
