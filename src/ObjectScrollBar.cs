/*
 * Collects the UIButton of each direct child of ScrollObject at start. Children without one add a
 * null entry.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectScrollBar : MonoBehaviour
{
    List<UIButton> Scroll_Button = new List<UIButton>();
    public Transform ScrollObject;

    void Start()
    {

        for (int i = 0; i < ScrollObject.childCount; i++)
        {
            Scroll_Button.Add(ScrollObject.GetChild(i).GetComponent<UIButton>());

        }
    }
}
