using System.Collections.Generic;
using System.IO;
using LitJson;
using UnityEngine;

/// <summary>
/// One stage's map: its number and the pieces on it.
/// </summary>
public class StageMapInfo
{
    public int stage;
    public List<ObjectInfo> objects = new List<ObjectInfo>();
}

/// <summary>
/// Holds the stage maps: the ones shipped in Resources/MAPINFO, or in map-editor mode the map file
/// saved under persistentDataPath (mapinfo.txt) once there is one.
/// </summary>
public class ObjectLoadManager : MonoSingleton<ObjectLoadManager>
{
    private List<StageMapInfo> mapInfoList = new List<StageMapInfo>();

    string MapFilePath
    {
        get { return Path.Combine(Application.persistentDataPath, "mapinfo.txt"); }
    }

    public override void Init()
    {
        base.Init();

        string json = null;
        if (GlobalManager.ISEDITOR && File.Exists(MapFilePath))
        {
            json = File.ReadAllText(MapFilePath);
        }
        else
        {
            TextAsset mapinfo = Resources.Load("MAPINFO") as TextAsset;
            if (mapinfo != null)
            {
                json = mapinfo.text;
            }
        }

        if (json != null)
        {
            mapInfoList = JsonMapper.ToObject<List<StageMapInfo>>(json);
        }
    }

    public int GetMapInfoCount()
    {
        return mapInfoList.Count;
    }

    /// <summary>
    /// Returns the pieces of the stage, or null when there is no such stage.
    /// </summary>
    public List<ObjectInfo> GetMapInfo(int stage)
    {
        StageMapInfo info = mapInfoList.Find(x => x.stage == stage);
        return info != null ? info.objects : null;
    }

    public void DeleteOverLap(int stage)
    {
        mapInfoList.RemoveAll(x => x.stage == stage);
    }

    /// <summary>
    /// Adds the stage's map and writes every map to the map file.
    /// </summary>
    public void SaveMapInfo(int stage, List<ObjectInfo> objects)
    {
        mapInfoList.Add(new StageMapInfo { stage = stage, objects = objects });
        mapInfoList.Sort((a, b) => a.stage.CompareTo(b.stage));

        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(MapFilePath, JsonMapper.ToJson(mapInfoList));
    }
}
