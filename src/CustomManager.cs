using System.Collections;
using System.Collections.Generic;
using Pinball.Network;
using UnityEngine;

/// <summary>
/// Lays out a field's pieces on the grid cells CreateTile uses and edits them: map 0 is
/// GlobalManager.UserFieldMap (my field in Custom mode, another player's map in Play), any other
/// number is that stage from ObjectLoadManager. Pieces are made under the scene's GameManager, so
/// they go with their scene.
/// </summary>
public class CustomManager : MonoSingleton<CustomManager>
{
    public List<ObjectCtrl> CustomObject = new List<ObjectCtrl>();

    // 새로 만든 오브젝트가 놓이는 곳 (격자 밖이라 아직 고정되지 않은 상태)
    public Vector2 createPosition = new Vector2(-1.5f, 8f);

    public int GetMapInfoCount()
    {
        return ObjectLoadManager.Instance.GetMapInfoCount();
    }

    /// <summary>
    /// True when the stage already has a map.
    /// </summary>
    public bool InspectOverLap(int stagenum)
    {
        return ObjectLoadManager.Instance.GetMapInfo(stagenum) != null;
    }

    public void LoadMap(int stagenum)
    {
        ResetObject();

        List<ObjectInfo> infoList = new List<ObjectInfo>();
        if (stagenum == 0)
        {
            for (int i = 0; i < GlobalManager.UserFieldMap.Count; i++)
            {
                FieldObject field = GlobalManager.UserFieldMap[i];
                infoList.Add(new ObjectInfo { objectnum = (eOBJ)field.Num, xpoint = (int)field.X, ypoint = (int)field.Y });
            }
        }
        else
        {
            List<ObjectInfo> stageInfo = ObjectLoadManager.Instance.GetMapInfo(stagenum);
            if (stageInfo != null)
            {
                infoList.AddRange(stageInfo);
            }
        }

        for (int i = 0; i < infoList.Count; i++)
        {
            ObjectCtrl objCtrl = MakeObject(infoList[i].objectnum, new Vector2(GlobalManager.Xinterval * infoList[i].xpoint, GlobalManager.Yinterval * infoList[i].ypoint));
            if (objCtrl == null)
                continue;

            OrbitExit orbitExit = objCtrl.GetComponentInChildren<OrbitExit>(true);
            if (orbitExit != null && GlobalManager.CustomRoomGameMod == eMod.Play)
            {
                orbitExit.Init();
            }
        }

        // The pieces meet their cells at the next physics step; they are snapped after it.
        StartCoroutine(CoFixCustomPosition());
    }

    IEnumerator CoFixCustomPosition()
    {
        yield return null;
        for (int i = 0; i < CustomObject.Count; i++)
        {
            if (CustomObject[i] != null)
            {
                CustomObject[i].FixCustomPosition();
            }
        }
    }

    public void CreateObject(eOBJ objnum)
    {
        MakeObject(objnum, createPosition);
    }

    ObjectCtrl MakeObject(eOBJ objnum, Vector2 pos)
    {
        GameObject prefab = Resources.Load("CustomObject/" + objnum.ToString()) as GameObject;
        if (prefab == null)
            return null;

        GameObject obj = Instantiate(prefab, MonoSingleton<GameManager>.Instance.transform);
        obj.transform.position = pos;

        ObjectCtrl objCtrl = obj.GetComponent<ObjectCtrl>();
        objCtrl.ObjectNum = objnum;
        objCtrl.ObjectMod = GlobalManager.CustomRoomGameMod;
        objCtrl.Init();
        objCtrl.customMod.object_2dCrash.Init();
        CustomObject.Add(objCtrl);

        return objCtrl;
    }

    public void ResetObject()
    {
        for (int i = 0; i < CustomObject.Count; i++)
        {
            if (CustomObject[i] != null)
            {
                DestroyImmediate(CustomObject[i].gameObject);
            }
        }
        CustomObject.Clear();
    }

    /// <summary>
    /// Removes the pieces that are not on a cell, before a preview.
    /// </summary>
    public void NonFixedObjectCleanup()
    {
        for (int i = CustomObject.Count - 1; i >= 0; i--)
        {
            if (!CustomObject[i].customMod.GetFixObject())
            {
                DestroyImmediate(CustomObject[i].gameObject);
                CustomObject.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// True when every piece sits on a cell; then each piece's objectInfo is filled for the save.
    /// </summary>
    public bool InspectNoneFixObject()
    {
        for (int i = 0; i < CustomObject.Count; i++)
        {
            if (!CustomObject[i].customMod.GetFixObject())
            {
                return false;
            }
        }

        for (int i = 0; i < CustomObject.Count; i++)
        {
            CustomObject[i].SetObjectInfo();
        }
        return true;
    }

    public void SaveMap(int stagenum)
    {
        List<ObjectInfo> infoList = new List<ObjectInfo>();
        for (int i = 0; i < CustomObject.Count; i++)
        {
            infoList.Add(CustomObject[i].objectInfo);
        }
        ObjectLoadManager.Instance.SaveMapInfo(stagenum, infoList);
    }

    public void ChangeObjectMode()
    {
        for (int i = 0; i < CustomObject.Count; i++)
        {
            CustomObject[i].ChangeMod(eMod.Custom);
        }
    }
}
