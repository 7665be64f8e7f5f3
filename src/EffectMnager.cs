/*
 * Spawns the effect prefab at index num as a child of parent, centred on it, and destroys it three
 * seconds later; negative, out-of-range or empty indices are ignored.
 */
using UnityEngine;

public class EffectMnager : MonoSingleton<EffectMnager>
{
    public GameObject[] Effect;

    public void CreateEffect(GameObject parent, int num)
    {
        if (num < 0)
        {
            return;
        }
        if (Effect.Length - 1 < num)
        {
            return;
        }
        if (Effect[num] == null)
        {
            return;
        }

        GameObject obj = Instantiate(Effect[num], parent.transform);
        obj.transform.localPosition = Vector3.zero;
        Destroy(obj, 3f);
    }
}
