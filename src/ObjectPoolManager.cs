/*
 * Keeps two fixed pools of particle objects, normal and fever, cloned from the current bead type's
 * prefabs. A caller gets an object by asking for the first inactive member. Awake fills the pools,
 * then BallChange swaps in prefabs from beadData when the bead type differs, destroying and
 * refilling both pools. Callers activate a returned object themselves, and it counts as taken only
 * while it is active. AllOff hands every member back by deactivating it.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectPoolManager : MonoSingleton<ObjectPoolManager>
{
    public GameObject NormalParticle;
    public GameObject FeverParticle;

    /// <summary>
    /// Each pool holds 70 objects. The getters and AllOff index up to this count rather than the
    /// list length, so it must match what PoolParticel added.
    /// </summary>
    private int particleNum = 70;
    private List<GameObject> NParticle = new List<GameObject>();
    private List<GameObject> FParticle = new List<GameObject>();

    public eItemType ballType = eItemType.BeadType_1;

    public BeadData beadData;

    private void Awake()
    {
        // Pools are first filled with the prefabs assigned in the Inspector; BallChange rebuilds
        // them only if the global bead type differs from the default ballType.
        PoolParticel(GlobalManager.BeadType);
        BallChange(GlobalManager.BeadType);
    }

    private void PoolParticel(eItemType balltype = eItemType.BeadType_1)
    {

        if (NormalParticle == null)
            return;

        for (int i = 0; i < particleNum; i++)
        {
            GameObject NormalSpawn = Instantiate(NormalParticle, transform);
            NormalSpawn.SetActive(false);
            NParticle.Add(NormalSpawn);

            GameObject FeverSpawn = Instantiate(FeverParticle, transform);
            FeverSpawn.SetActive(false);
            FParticle.Add(FeverSpawn);
        }
    }

    public GameObject GetNormalParticle()
    {
        if (NormalParticle == null)
            return null;

        // Returns the first inactive member. When all 70 are active it logs and returns null, so
        // callers must check for null.
        for (int i = 0; i < particleNum; i++)
        {
            if (!NParticle[i].activeInHierarchy)
            {
                return NParticle[i];
            }
        }

        Debug.Log("노멀파티클로드실패");

        return null;
    }

    public GameObject GetFeverParticle()
    {
        if (NormalParticle == null)
            return null;

        for (int i = 0; i < particleNum; i++)
        {
            if (!FParticle[i].activeInHierarchy)
            {
                return FParticle[i];
            }
        }

        Debug.Log("노멀파티클로드실패");

        return null;
    }

    public void AllOff()
    {
        if (NormalParticle == null)
        {
            // With no normal prefab there are no pools to clear, so only the stage goal is reset.
            GlobalManager.SetStageGoal();
            return;
        }
        for (int i = 0; i < particleNum; i++)
        {
            NParticle[i].gameObject.SetActive(false);
            FParticle[i].gameObject.SetActive(false);
        }
    }

    public void BallChange(eItemType balltype)
    {
        eItemType previousType = ballType;

            // Types from BeadType_1 up to, but not including, BeadType_4 are accepted; anything
            // else falls back to BeadType_1.
            if (eItemType.BeadType_1 <= balltype && balltype < eItemType.BeadType_4)
            ballType = balltype;
        else
            ballType = eItemType.BeadType_1;

        if (previousType == ballType)
            return;

        // If beadData has no group for the type, the old prefabs stay and the pools are rebuilt
        // from them.
        var  group = beadData.GetBeadObjectGroup(ballType);
        if (group != null)
        {
            NormalParticle = group.prefabNormalParticleObject;
            FeverParticle = group.prefabFeverPrticleObject;
        }

        for (int i = 0; i < NParticle.Count; i++)
        {
            Destroy(NParticle[i]);
            Destroy(FParticle[i]);
        }
        NParticle.Clear();
        FParticle.Clear();
        PoolParticel(ballType);
    }
}
