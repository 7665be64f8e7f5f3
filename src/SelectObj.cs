/*
 * Submenu entry that creates its eobj through CustomManager when clicked, then hides itself. It
 * starts hidden. While shown, any mouse press that misses every SELECTOBJ-tagged collider within
 * 100 units of the UI camera hides it.
 */
using UnityEngine;

public class SelectObj : MonoBehaviour
{
    private UIButton SelectButton;
    public eOBJ eobj;
    
    UnityEngine.Camera UiCamera;
    Ray uiray;
    RaycastHit hit;

    void Start()
    {
        SelectButton = this.GetComponent<UIButton>();
        EventDelegate.Add(SelectButton.onClick, Click_SelectButton);
        // Start has finished by the time it hides, so the handler and camera are ready when it is
        // shown again.
        this.gameObject.SetActive(false);
        UiCamera = NGUITools.FindCameraForLayer(LayerMask.NameToLayer("UI"));
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            uiray = UiCamera.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(uiray, out hit, 100f))
            {
                var obj = hit.collider.gameObject;

                if (obj.CompareTag("SELECTOBJ"))
                {
                    return;

                }
            }
            this.gameObject.SetActive(false);

        }


    }

    private void Click_SelectButton()
    {
        CustomManager.Instance.CreateObject(eobj);
        this.gameObject.SetActive(false);
    }
}
