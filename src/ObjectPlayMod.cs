/*
 * Handles an object's play-mode hits: each collision runs the registered action, plays effect,
 * shake and sound, and adds the object's score times a combo multiplier. The multiplier rises by
 * one per hit up to 50 and falls back to 1 when no hit comes within 0.5 seconds. LabelObjectCtrl
 * stacks score labels vertically by the multiplier.
 */
using System;
using System.Collections;
using UnityEngine;

public class ObjectPlayMod : MonoBehaviour
{
	public SpriteRenderer spriterender;
	public Transform parentTr;

	public GameObject[] LabelObj = new GameObject[6];
	eOBJ ObjectNum;

	EffectCtrl effectctrl;

	Action objectAction;
	bool combo;
	int multiplynum = 1;
	int index = 0;
	void Start()
	{
		effectctrl = GetComponent<EffectCtrl>();
		ObjectCtrl objCtrl = transform.parent.GetComponent<ObjectCtrl>();
		ObjectNum = objCtrl.ObjectNum;

	}


	void OnCollisionEnter2D(Collision2D collision)
	{
		if (objectAction != null) objectAction();


		if (effectctrl != null)
			effectctrl.CreateEffect();

		CameraEffect.Instance.StartShake();
		// Label and score use the multiplier before the increment, so a first hit scores ×1 and a
		// hit 0.3 s later ×2.
		UIManager.Instance.ObjectScoreLable(parentTr, (GlobalManager.ObjectScore(ObjectNum) * multiplynum).ToString(), multiplynum, this.gameObject);
		GlobalManager.Score += (GlobalManager.ObjectScore(ObjectNum) * multiplynum);
		combo = true;
		StopCoroutine("ComboCounter");
		StartCoroutine("ComboCounter");
		multiplynum++;
		if (multiplynum > 50) multiplynum = 50;
		UIManager.Instance.SLabel.ExecutionTW();
		if (SoundManager.Instance) SoundManager.Instance.PlayEffectSound(ObjectNum);
	}

	void OnTriggerEnter2D(Collider2D collision)
	{
		// Trigger contacts run the action but score nothing.
		if (objectAction != null)
			objectAction();
	}




	public void SetObjectAction(Action oa)
	{
		objectAction = oa;
	}

	IEnumerator ComboCounter()
	{
		yield return new WaitForSeconds(0.5f);
		combo = false;
		multiplynum = 1;
	}


	public void LabelObjectCtrl(GameObject label)
	{

		int hiddenCount = 0;
		for (int i = 0; i < LabelObj.Length; i++)
		{
			if (LabelObj[i] != null && !LabelObj[i].transform.parent.gameObject.activeInHierarchy)
			{
				hiddenCount++;
				Debug.Log(hiddenCount + "!!@!#$@#$@#$@#$");
			}
		}
		if (hiddenCount == LabelObj.Length)
		{
			index = 0;
		}
		if (index >= LabelObj.Length)
		{
			index = 0;
			LabelObj[index] = label;
			LabelObj[index].transform.localPosition = new Vector2(0, 50 * index);
		}
		if (LabelObj[index] == null)
		{
			LabelObj[index] = label;
			LabelObj[index].transform.localPosition = new Vector2(0, 50 * index);
			index++;
		}

		// Height cycles through six slots: multiplier 7 gives slot 1 (50 units), 12 gives slot 6
		// (300).
		int slot = multiplynum % 6;
		if (slot == 0) slot = 6;
		label.transform.localPosition = new Vector2(0, 50 * slot);

	}


}
