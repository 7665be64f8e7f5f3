/*
 * Holds three Inspector sprite references, and Start and Update do nothing.
 */
using UnityEngine;

public class StageCtrl : MonoBehaviour
{
    public UISprite BallSprite;
    public UISprite ClearSprite;
    public UISprite TopSprite;

    void Start()
    {

    }

    void Update()
    {

    }
}
