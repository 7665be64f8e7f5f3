/*
 * Lets the player drag an object in custom mode. On release it either snaps the object to the
 * overlapped grid cell and copies that cell's coordinates, or, when ThrowMod is set, removes it
 * from CustomManager's list and destroys it. Dragging and release both do nothing unless
 * GlobalManager.ObjectMove is set.
 */
using UnityEngine;

public class ObjectCustomMod : MonoBehaviour
{
	public ObjectCustom2dCrash object_2dCrash;
	public BoxCollider boxCol;

	[HideInInspector]
	public bool ThrowMod;

	[HideInInspector]
	public int xpoint;
	[HideInInspector]
	public int ypoint;

	public void Active_CustomMod(bool active)
	{
		if (active)
		{
			boxCol.enabled = true;
			object_2dCrash.gameObject.SetActive(true);
		}
		else if (!active)
		{
			boxCol.enabled = false;
			object_2dCrash.gameObject.SetActive(false);
		}
	}


	void OnMouseDrag()
	{

		if (!GlobalManager.ObjectMove) return;
		Vector3 mouse = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0);
		// The world point is stored as a Vector2, so the object's z becomes 0.
		Vector2 pos = Camera.main.ScreenToWorldPoint(mouse);
		object_2dCrash.ObjectTr.position = pos;
		object_2dCrash.is_putline = false;

	}
	public void OnMouseUp()
	{

		if (!GlobalManager.ObjectMove) return;
		if (!ThrowMod)
		{
			object_2dCrash.MoveTargetPos();
			xpoint = object_2dCrash.xpoint;
			ypoint = object_2dCrash.ypoint;
		}
		else if (ThrowMod == true)
		{
			CustomManager.Instance.CustomObject.Remove(transform.parent.GetComponent<ObjectCtrl>());
			Destroy(transform.parent.gameObject);
		}
	}

	public bool GetFixObject()
	{
		return object_2dCrash.GetFixObject();
	}
}
