/*
 * Passes mouse press and release on this 3D collider to BallCtrl.Selectball; release also disables
 * the collider, ending further grabs.
 */
using UnityEngine;

public class BallCtrl3D : MonoBehaviour {

    public BallCtrl ballctrl;
    public SphereCollider scollider;

    void Awake()
    {
        scollider.enabled = true;
    }

    void OnMouseDown()
    {
        ballctrl.Selectball = true;
    }

    void OnMouseUp()
    {
        ballctrl.Selectball = false;
        scollider.enabled = false;
    }
}
