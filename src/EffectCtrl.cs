/*
 * Asks the EffectMnager singleton for an effect at this object, passing EffectNum minus one.
 */
using UnityEngine;

public class EffectCtrl : MonoBehaviour
{
    public int EffectNum;
    
    public void CreateEffect()
    {
        MonoSingleton<EffectMnager>.Instance.CreateEffect(gameObject, EffectNum - 1);
    }
}
