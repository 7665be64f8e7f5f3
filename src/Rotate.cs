using UnityEngine;

public class Rotate : MonoBehaviour
{
	/// <summary>
	/// The angle is kept in this field rather than read back from eulerAngles each frame, so y
	/// grows steadily.
	/// </summary>
	Vector3 angle;

	void Start()
	{
		this.angle = this.transform.eulerAngles;
	}

	// Update is called once per frame
	void Update()
	{
		// Spins 100 degrees per second around y, independent of frame rate.
		this.angle.y += Time.deltaTime * 100;
		this.transform.eulerAngles = this.angle;
	}
}
