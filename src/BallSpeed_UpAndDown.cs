/*
 * Scales a colliding body's velocity by SpeedNum; below 1 slows it, above 1 speeds it.
 */
using UnityEngine;

public class BallSpeed_UpAndDown : MonoBehaviour
{
	public float SpeedNum;

	void OnCollisionEnter2D(Collision2D collision)
	{
		Rigidbody2D rb = collision.gameObject.GetComponent<Rigidbody2D>();
		rb.velocity *= SpeedNum;
		Debug.Log(rb.velocity);
	}
}
