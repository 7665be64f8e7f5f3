/*
 * Sets up a play round. It takes a copy of the placed field objects and registers each one's
 * play-mode actions by object kind. It also spawns the ball from the current bead prefab at the
 * start point and switches every object into play mode. CopyCustomObject must run before
 * ChangeBallPlayMode, because the latter reaches only the objects held in PlayObject.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayManager : MonoSingleton<PlayManager>
{
    public Transform BallStartTr;
    public GameObject BallObj;

    [HideInInspector] public List<ObjectCtrl> PlayObject = new List<ObjectCtrl>();

    public void CopyCustomObject(List<ObjectCtrl> customobject)
    {
        // A new list is made so later changes to the caller's list do not add or remove play
        // objects; the ObjectCtrl items themselves are shared.
        PlayObject = new List<ObjectCtrl>(customobject);
        for (int i = 0; i < PlayObject.Count; i++)
        {
            SetObjectAction(PlayObject[i]);
        }
    }

    public GameObject InitBall()
    {
        // The group is used without a null check, so the current bead type must have a group in
        // beadData.
        var group = MonoSingleton<ObjectPoolManager>.Instance.beadData.GetBeadObjectGroup(GlobalManager.BeadType);

        BallObj = group.prefabBeadObject;
        // The ball is parented to BallStartTr and its local position is zeroed so it sits exactly
        // at the start point.
        GameObject ball = Instantiate(BallObj, BallStartTr);
        ball.transform.localPosition = Vector3.zero;

        return ball;
    }
    public void ChangeBallPlayMode()
    {
        for (int i = 0; i < PlayObject.Count; i++)
        {
            PlayObject[i].ChangeMod(eMod.Play);
        }
    }

    void SetObjectAction(ObjectCtrl objC)
    {
        // Kinds 1–4, 8 and 12–16 get the LED sprite action. Kind 8 also gets orbit rotation, and
        // kind 9 gets a random colour plus orbit rotation. Kinds 5–7, 10 and 111 add nothing here.
        switch (objC.ObjectNum)
        {
            case eOBJ.Object1:
                objC.SetPlayMod_ObjectAction(objC.SpriteLEDon);
                break;
            case eOBJ.Object2:
                objC.SetPlayMod_ObjectAction(objC.SpriteLEDon);
                break;
            case eOBJ.Object3:
                objC.SetPlayMod_ObjectAction(objC.SpriteLEDon);
                break;
            case eOBJ.Object4:
                objC.SetPlayMod_ObjectAction(objC.SpriteLEDon);
                break;
            case eOBJ.Object5:
                break;
            case eOBJ.Object6:
                break;
            case eOBJ.Object7:
                break;
            case eOBJ.Object8:
                objC.SetPlayMod_ObjectAction(objC.SpriteLEDon);
                objC.SetPlayMod_ObjectAction(objC.Orbit_Rotation);
                break;
            case eOBJ.Object9:
                objC.SetPlayMod_ObjectAction(objC.RandomColor); 
                objC.SetPlayMod_ObjectAction(objC.Orbit_Rotation);
                break;
            case eOBJ.Object10:
                break;

            case eOBJ.Object12:
                objC.SetPlayMod_ObjectAction(objC.SpriteLEDon);
                break;
            case eOBJ.Object13:
                objC.SetPlayMod_ObjectAction(objC.SpriteLEDon);
                break;
            case eOBJ.Object14:
                objC.SetPlayMod_ObjectAction(objC.SpriteLEDon);
                break;
            case eOBJ.Object15:
                objC.SetPlayMod_ObjectAction(objC.SpriteLEDon);
                break;
            case eOBJ.Object16:
                objC.SetPlayMod_ObjectAction(objC.SpriteLEDon);
                break;
            case eOBJ.Object111:
                break;
        }
        // The parameterless call runs for every kind, after any kind-specific actions have been
        // registered.
        objC.SetPlayMod_ObjectAction();
    }
}
