/*
 * Start builds the grid once, and pressing Q during play destroys every tracked object and builds
 * the grid again. Line and cell positions are multiples of GlobalManager.Xinterval and Yinterval.
 * Each cell collider's CCpoint receives its column index i and row index j.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the map-editor grid: YLineCount horizontal lines, XLineCount vertical lines and one
/// collider per cell. With 12 by 16 that makes 16 + 12 + 192 = 220 objects, all tracked in tileObjects
/// so they can be destroyed together.
/// </summary>
public class CreateTile : MonoBehaviour
{
    public GameObject XLine;
    public GameObject YLine;
    public GameObject CCollision;

    public int XLineCount = 12;
    public int YLineCount = 16;

    private List<GameObject> tileObjects = new List<GameObject>();

    void Start()
    {
        CreateLine();


    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Q))
        {
            Debug.Log("@");
            DeleteLine();
            CreateLine();
        }
    }

    private void CreateLine()
    {
        for (int i = 0; i < YLineCount; i++)
        {
            GameObject obj = Instantiate(YLine, transform);
            obj.transform.position = new Vector2(5.31f, GlobalManager.Yinterval * i);
            tileObjects.Add(obj);
        }

        for (int i = 0; i < XLineCount; i++)
        {
            GameObject obj = Instantiate(XLine, transform);
            obj.transform.position = new Vector2(GlobalManager.Xinterval * i, 8.59f);
            tileObjects.Add(obj);
        }

        for (int i = 0; i < XLineCount; i++)
        {
            for (int j = 0; j < YLineCount; j++)
            {
                GameObject obj = Instantiate(CCollision, transform);
                tileObjects.Add(obj);
                // The CCollision prefab must carry a CCpoint, or GetComponent returns null and the
                // next assignment throws.
                CCpoint ccpoint = obj.GetComponent<CCpoint>();
                ccpoint.Xpoint = i;
                ccpoint.Ypoint = j;
                // With the default intervals, cell (2, 3) lands at (1.79, 3.18), which is where
                // XLine 2 and YLine 3 cross.
                obj.transform.position = new Vector2(GlobalManager.Xinterval * i, GlobalManager.Yinterval * j);
            }
        }
    }

    private void DeleteLine()
    {
        for (int i = 0; i < tileObjects.Count; i++)
        {
            Destroy(tileObjects[i]);
        }
        // Clearing after Destroy keeps the list from holding destroyed objects, so the next
        // CreateLine fills a fresh list.
        tileObjects.Clear();
    }
}
