/*
 * Tracks which grid cell (tagged cc) a dragged object overlaps and remembers its coordinates and
 * position so MoveTargetPos can snap the object there. The child at index 0 marks an unplaced
 * object in custom mode.
 */
using UnityEngine;

public class ObjectCustom2dCrash : MonoBehaviour
{
	public Transform ObjectTr;
	bool iscrash;
	Vector3 targetpos;

	[HideInInspector]
	public bool is_putline;
	[HideInInspector]
	public int xpoint;
	[HideInInspector]
	public int ypoint;

	Transform notPlacedMark;
	

	void Start()
	{
		notPlacedMark = transform.GetChild(0);

		if (GlobalManager.CustomRoomGameMod == eMod.Custom)
		{
			notPlacedMark.gameObject.SetActive(true);
		}

	}

	public void Init()
	{
		notPlacedMark = transform.GetChild(0);

		if (GlobalManager.CustomRoomGameMod == eMod.Custom)
		{
			notPlacedMark.gameObject.SetActive(true);
		}
	}


	void OnTriggerEnter2D(Collider2D collision)
	{
		if (collision.CompareTag("cc"))
		{
			CCpoint ccpoint = collision.gameObject.GetComponent<CCpoint>();
			xpoint = ccpoint.Xpoint;
			ypoint = ccpoint.Ypoint;
			iscrash = true;
			notPlacedMark.gameObject.SetActive(false);
			// The latest cell entered wins, so while dragging across cells the target follows the
			// newest one.
			targetpos = collision.gameObject.transform.position;
		}

	}
	void OnTriggerExit2D(Collider2D collision)
	{
		// In play mode, leaving a cell keeps the last snap target; so does leaving a cell other
		// than the target one.
		if (GlobalManager.CustomRoomGameMod == eMod.Play) return;
		if (collision.CompareTag("cc") && collision.transform.position == targetpos)
		{
			notPlacedMark.gameObject.SetActive(true);
			iscrash = false;
			targetpos = Vector3.zero;
		}
	}


	/// <summary>
	/// Does nothing when no cell is held, so an object released off the grid stays where it was
	/// dropped.
	/// </summary>
	public void MoveTargetPos()
	{

		if (iscrash)
		{
			ObjectTr.transform.position = targetpos;
			is_putline = true;
			notPlacedMark.gameObject.SetActive(false);
		}
	}

	public bool GetFixObject()
	{
		return iscrash;
	}
}
