using System.Collections;
using UnityEngine;

/// <summary>
/// Shakes the main camera briefly on a hit and puts it back where it was.
/// </summary>
public class CameraEffect : MonoSingleton<CameraEffect>
{
    public float shakeTime = 0.1f;
    public float shakeAmount = 0.05f;

    private Transform shakeTr;
    private Vector3 originPos;
    private Coroutine coShake;

    public void StartShake()
    {
        // A shake still running is ended first, so the camera always returns to its own place.
        if (coShake != null)
        {
            StopCoroutine(coShake);
            EndShake();
        }

        Camera cam = Camera.main;
        if (cam == null)
            return;

        shakeTr = cam.transform;
        originPos = shakeTr.localPosition;
        coShake = StartCoroutine(CoShake());
    }

    IEnumerator CoShake()
    {
        float time = shakeTime;
        while (time > 0)
        {
            if (shakeTr == null)
                break;
            shakeTr.localPosition = originPos + new Vector3(Random.Range(-shakeAmount, shakeAmount), Random.Range(-shakeAmount, shakeAmount), 0);
            time -= Time.deltaTime;
            yield return null;
        }
        EndShake();
    }

    void EndShake()
    {
        if (shakeTr != null)
        {
            shakeTr.localPosition = originPos;
        }
        coShake = null;
    }
}
