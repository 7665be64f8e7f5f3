/*
 * 3D trigger zone that turns throw mode on for an object while it overlaps and off when it leaves.
 * The entering collider must be a child of an object carrying ObjectCtrl, because the lookup goes
 * through the collider's parent.
 */
using UnityEngine;

public class ThrowPoint : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        ObjectCtrl objCtrl = other.transform.parent.GetComponent<ObjectCtrl>();
        objCtrl.Active_TrowMod(true);
    }

    void OnTriggerExit(Collider other)
    {
        ObjectCtrl objCtrl = other.transform.parent.GetComponent<ObjectCtrl>();
        objCtrl.Active_TrowMod(false);
    }
}
