/*
 * Stores a map-editor cell's column and row, which CreateTile assigns to each cell collider.
 */
using UnityEngine;

public class CCpoint : MonoBehaviour
{
    [HideInInspector]
    public int Xpoint;
    [HideInInspector]
    public int Ypoint;
}
