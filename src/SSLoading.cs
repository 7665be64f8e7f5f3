using UnityEngine;

/// <summary>
/// Shows and hides one shared loading overlay. It is built on first use from Loading/LoadingPanel
/// under "UI Root/Camera", then reused.
/// </summary>
public static class SSLoading
{
    private static GameObject objLoading = null;

    public static void On()
    {
        if(objLoading != null)
        {
            objLoading.SetActive(true);
        }
        else
        {
            // With no prefab or camera, nothing is shown. If a scene change destroyed the overlay,
            // Unity's null check rebuilds it.
            var pf = Resources.Load("Loading/LoadingPanel") as GameObject;
            if(pf != null)
            {
                var uiCamera = GameObject.Find("UI Root/Camera");
                if (uiCamera != null)
                {
                    objLoading = GameObject.Instantiate(pf, uiCamera.transform);
                    if(objLoading != null)
                    {
                        objLoading.SetActive(true);
                    }
                }
            }
        }
    }

    public static void Off()
    {
        if(objLoading != null)
        {
            objLoading.SetActive(false);
        }
    }
}
