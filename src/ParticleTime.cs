/*
 * Hides its GameObject 1.9 seconds after Init, or at once through ImmediatelyOff.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ParticleTime : MonoBehaviour
{
    public void Init()
    {
        // Started by name so that StopCoroutine with the same name can cancel it.
        StartCoroutine("CoHide");
    }

    public void ImmediatelyOff()
    {
        StopCoroutine("CoHide");
        gameObject.SetActive(false);
    }

    IEnumerator CoHide()
    {
        yield return new WaitForSeconds(1.9f);
        gameObject.SetActive(false);
    }
}
