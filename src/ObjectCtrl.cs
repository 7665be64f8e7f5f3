/*
 * Switches one placeable map object between custom and play mode by toggling its ObjectCustomMod
 * and ObjectPlayMod parts. In play mode, Object5, Object8, Object9 and Object16 spin slowly until
 * switched back. An exit object asks the scene's GameManager to show a gifticon reward when one is
 * set. It also copies grid coordinates into objectInfo, hands registered actions to the play part,
 * and runs timed sprite flashes and spins.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ObjectCtrl : MonoBehaviour
{
	public ObjectCustomMod customMod;
	public ObjectPlayMod playMod;

	public eMod ObjectMod;
	public eOBJ ObjectNum;
	[HideInInspector]
	public ObjectInfo objectInfo;
	public List<Sprite> ObjectSprite;
	public GameObject TestObj;

	SpriteRenderer spriteRender;

	Action PlayMode_ObjectAction;
	Action<GameObject, int> PlayMode_ObjectAction2;

	int Orbit_Num = 0;

	void Start()
	{
		objectInfo = new ObjectInfo();
		spriteRender = GetComponent<SpriteRenderer>();
		if (TestObj) TestObj.SetActive(false);

		if (GlobalManager.CustomRoomGameMod == eMod.Play)
		{
			if (ObjectNum == eOBJ.Object5 || ObjectNum == eOBJ.Object8 || ObjectNum == eOBJ.Object9||ObjectNum == eOBJ.Object16)
			{
				StartCoroutine("Stay_Orbit_Object");
			}

			if(GlobalManager.currentGameGifticonType != 0 && ObjectNum == eOBJ.ExitObject)
            {
				GameObject goManager = GameObject.Find(@"BaseGameObject/Manager");
				if(goManager != null)
                {
					GameManager gm = goManager.GetComponent<GameManager>();
					if(gm != null)
                    {
						gm.ShowGifticonReward(transform);
                    }
                }
            }
		}
	}

	public void Init()
	{
		SetMod(ObjectMod);
	}


	public void SetMod(eMod mod)
	{
		// Both parts are turned off first, so any mode other than Play or Custom leaves the object
		// with neither active.
		customMod.Active_CustomMod(false);
		playMod.gameObject.SetActive(false);
		switch (mod)
		{
			case eMod.Play:
				playMod.gameObject.SetActive(true);

				break;
			case eMod.Custom:
				customMod.Active_CustomMod(true);
				break;
		}
	}

	public void Active_TrowMod(bool active)
	{
		customMod.ThrowMod = active;
	}

	public void SetObjectInfo()
	{
		objectInfo.objectnum = ObjectNum;
		objectInfo.xpoint = customMod.xpoint;
		objectInfo.ypoint = customMod.ypoint;

	}


	public void FixCustomPosition()
	{
		customMod.OnMouseUp();

	}
	/// <summary>
	/// Unlike SetMod, this toggles the custom part's whole GameObject, and it also starts or stops
	/// the idle spin and resets the rotation.
	/// </summary>
	public void ChangeMod(eMod mod)
	{
		if (mod == eMod.Custom)
		{
			customMod.gameObject.SetActive(true);
			playMod.gameObject.SetActive(false);
			if (ObjectNum == eOBJ.Object5 || ObjectNum == eOBJ.Object8 || ObjectNum == eOBJ.Object9 || ObjectNum == eOBJ.Object16)
			{
				this.transform.rotation = Quaternion.identity;
				this.StopCoroutine("Stay_Orbit_Object");
			}
		}
		else if (mod == eMod.Play)
		{
			customMod.gameObject.SetActive(false);
			playMod.gameObject.SetActive(true);
			if (ObjectNum == eOBJ.Object5 || ObjectNum == eOBJ.Object8 || ObjectNum == eOBJ.Object9 || ObjectNum == eOBJ.Object16)
			{
				StartCoroutine("Stay_Orbit_Object");
			}
		}
	}

	public void SetPlayMod_ObjectAction(Action action)
	{
		// Actions are added with +=, so each call stacks another handler instead of replacing the
		// previous one.
		PlayMode_ObjectAction += action;
	}

	public void SetPlayMod_ObjectAction(Action<GameObject, int> action)
	{
		PlayMode_ObjectAction2 += action;
	}

	/// <summary>
	/// 버튼에 넣을 용도입니다. 없으면 사용하지마세영
	/// </summary>
	public void SetPlayMod_ObjectAction()
	{
		// Hands the combined no-argument actions to the play part, replacing whatever it held.
		playMod.SetObjectAction(PlayMode_ObjectAction);
	}


	public void SpriteLEDon()
	{
		// Restarting the timer keeps the lit sprite until two seconds after the last call;
		// ObjectSprite needs at least two entries.
		this.StopCoroutine("SpriteLedOff");
		this.StartCoroutine("SpriteLedOff");
		spriteRender.sprite = ObjectSprite[0];
		if (TestObj) TestObj.SetActive(true);
	}

	IEnumerator SpriteLedOff()
	{
		yield return new WaitForSeconds(2f);
		spriteRender.sprite = ObjectSprite[1];
		if (TestObj) TestObj.SetActive(false);
	}

	public void Orbit_Rotation()
	{
		// By name, so the run started by the previous call is the one stopped.
		StopCoroutine("Orbit_Object");
		StartCoroutine("Orbit_Object");
	}

	IEnumerator Orbit_Object()
	{
		float dealtime = 0;
		// Each call adds 3 degrees per second, so two calls within five seconds spin at 6°/s;
		// after 5 seconds the speed resets to 0.
		Orbit_Num += 3;
		while (true)
		{
			dealtime += Time.deltaTime;
			this.transform.Rotate(new Vector3(0, 0, Orbit_Num) * Time.deltaTime);
			if (dealtime > 5)
			{
				Orbit_Num = 0;
				break;
			}
			yield return null;
		}
	}


	public void RandomColor()
	{
		int index = UnityEngine.Random.Range(0, ObjectSprite.Count);
		Debug.Log("@@" + index);
		spriteRender.sprite = ObjectSprite[index];
	}

	IEnumerator Stay_Orbit_Object()
	{
		// The integer range excludes the upper bound, so the spin is 5 to 11 degrees per second.
		int speed = UnityEngine.Random.Range(5, 12);
		while (true)
		{
			this.transform.Rotate(new Vector3(0, 0, speed) * Time.deltaTime);
			yield return null;
		}
	}

}
