/*
 * Palette button for one object type. If it has child transforms, a click reveals them as a
 * submenu. Otherwise the click asks CustomManager to create objenum directly.
 */
using UnityEngine;

public class ScrollObject : MonoBehaviour
{
    public eOBJ objenum;
    private UIButton pinballButton;
    private Transform[] SelectObjTr;
    int arraynum;

    void Start()
    {
        pinballButton = this.GetComponent<UIButton>();
        EventDelegate.Add(pinballButton.onClick, Click_PinballButton);
        SelectObjTr = new Transform[this.transform.childCount];
        for (int i = 0; i < this.transform.childCount; i++)
        {
            SelectObjTr[i] = this.transform.GetChild(i);
        }
    }

    private void Click_PinballButton()
    {

        // Children are captured once in Start, so ones added later are not shown.
        if (SelectObjTr.Length > 0)
        {
            for (int i = 0; i < SelectObjTr.Length; i++)
            {
                SelectObjTr[i].gameObject.SetActive(true);
            }
            return;
        }
        CustomManager.Instance.CreateObject(objenum);
    }
}
