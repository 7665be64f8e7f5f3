using System.IO;
using UnityEngine;

public class testtext : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        string path = Application.persistentDataPath + "/mapinfo.txt";
        // ReadAllText throws if the file is missing, so this runs only where the map info file
        // already exists.
        string mapInfo = File.ReadAllText(path);
        Debug.Log(path);
        Debug.Log("검사끝");
    }

    public string pathForDocumentsFile(string filename)
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // On iOS the trailing "/Data" is cut off, then one more folder, to get the app folder
            // that holds Documents.
            string path = Application.dataPath.Substring(0, Application.dataPath.Length - 5);
            path = path.Substring(0, path.LastIndexOf('/'));
            return Path.Combine(Path.Combine(path, "Documents"), filename);
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            string path = Application.persistentDataPath;
            // On Android the file sits in the persistent folder.
            return Path.Combine(path, filename);
        }
        else
        {
            string path = Application.dataPath;
            // Elsewhere (the editor) the file sits in the project's Resources folder.
            path = Path.Combine(path, "Resources", filename);
            Debug.Log("안드 아이도아님");
            return path;
        }
    }
}
