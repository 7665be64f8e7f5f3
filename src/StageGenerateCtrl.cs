/*
 * Lays out 50 stage buttons under this transform, numbered 1 to 50 in creation order. Start builds
 * the regular zigzag layout. During play, A destroys and rebuilds that layout and B rebuilds a
 * random one. Both layouts first call GenerateStage, then move each button relative to the one
 * before it, so list order is also path order.
 */
using System.Collections.Generic;
using UnityEngine;

public class StageGenerateCtrl : MonoBehaviour
{
    public GameObject StageObj;

    private List<GameObject> stageObjList = new List<GameObject>();

    public float tempx = 104.5f;
    public float tempy = 84.9f;

    public float xpoint = -89;
    public float ypoint = -19;

    public float xRanMin;
    public float xRanMax;

    public float yRanMin;
    public float yRanMax;

    public float num2;

    void Start ()
    {
        GenerateregularStage();
    }

    public void GenerateStage()
    {
        GameObject obj = null;
        Stage stageclass = null;

        for (int i = 0; i < 50; i++)
        {
            obj = Instantiate(StageObj, transform);
            // Every button starts at the local origin until a layout moves it.
            obj.transform.localPosition = Vector2.zero;

            stageclass = obj.GetComponent<Stage>();
            stageclass.StageNum = i + 1;

            stageObjList.Add(obj);
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.A))
        {
            DeleteStage();
            GenerateregularStage();
        }

        else if (Input.GetKeyDown(KeyCode.B))
        {
            DeleteStage();
            GenerateRandomStage();
        }

    }

    public void GenerateregularStage()        // 규칙성으로 생성
    {
        GenerateStage();

        int cnt = 1;

        // The first button sits at a fixed (-89, -19) rather than at xpoint and ypoint, so those
        // fields affect only the random layout.
        stageObjList[0].transform.localPosition = new Vector2(-89,-19);
        for (int i = 1; i < stageObjList.Count; i++)
        {
            // Steps 1 and 2 move right by tempx, steps 3 and 4 move left, and every step rises by
            // tempy. With the defaults the path runs (-89, -19), (15.5, 65.9), (120, 150.8),
            // (15.5, 235.7), (-89, 320.6), and then repeats.
            switch (cnt)
            {
                case 1:
                    stageObjList[i].transform.localPosition = new Vector2(stageObjList[i - 1].transform.localPosition.x + tempx, stageObjList[i - 1].transform.localPosition.y + tempy);
                    cnt++;
                    break;
                case 2:
                    stageObjList[i].transform.localPosition = new Vector2(stageObjList[i - 1].transform.localPosition.x + tempx, stageObjList[i - 1].transform.localPosition.y + tempy);
                    cnt++;
                    break;
                case 3:
                    stageObjList[i].transform.localPosition = new Vector2(stageObjList[i - 1].transform.localPosition.x + tempx * -1, stageObjList[i - 1].transform.localPosition.y + tempy);
                    cnt++;
                    break;
                case 4:
                    stageObjList[i].transform.localPosition = new Vector2(stageObjList[i - 1].transform.localPosition.x + tempx * -1, stageObjList[i - 1].transform.localPosition.y + tempy);
                    cnt = 1;
                    break;
            }
        }
    }

    void DeleteStage()
    {
        for (int i = 0; i < stageObjList.Count; i++)
        {
            Destroy(stageObjList[i]);
        }
        // Clearing after Destroy lets the next GenerateStage refill the list from index 0.
        stageObjList.Clear();
    }

    void GenerateRandomStage()      // 랜덤성으로 생성
    {
        GenerateStage();

        stageObjList[0].transform.localPosition = new Vector2(xpoint, ypoint);
        for (int i = 1; i < stageObjList.Count; i++)
        {
            float xRan = Random.Range(xRanMin, xRanMax);
            float yRan = Random.Range(yRanMin, yRanMax);

            // x is offset from xpoint every time, not from the previous button, so buttons scatter
            // within a fixed band. y adds to the previous y, so the path climbs when yRanMin and
            // yRanMax are positive. A draw of 30 with xpoint -89 gives x -59.
            stageObjList[i].transform.localPosition = new Vector2(xpoint + xRan, stageObjList[i - 1].transform.localPosition.y + yRan);
        }
    }
}
