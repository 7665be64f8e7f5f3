/*
 * Offers three choices after building a custom map: save it, go back to editing, or return to the
 * lobby. Save and revise reach the custom editor's input and button controllers by fixed hierarchy
 * paths. Lobby runs the delegate given to Init. Revise and lobby close the popup.
 */
using UnityEngine;

public class CustomMapSavePopup : MonoBehaviour
{
    public UIButton btnSave;
    public UIButton btnRevise;
    public UIButton btnLobby;

    /// <summary>
    /// Optional; Click_Lobby skips it when it is null.
    /// </summary>
    Popup.VoidDelegate del;

    public void Init(Popup.VoidDelegate _del = null)
    {
        EventDelegate.Add(btnSave.onClick, Click_Save);
        EventDelegate.Add(btnRevise.onClick, Click_Revise);
        EventDelegate.Add(btnLobby.onClick, Click_Lobby);

        del = _del;
    }

    void Click_Save()
    {
        GameObject ui = GameObject.Find("UI Root/Camera/UIManager/Custom/Input");

        if (ui != null)
        {
            StageInputCtrl stageinput = ui.GetComponent<StageInputCtrl>();

            if (stageinput != null)
            {
                stageinput.SetSaveInputValueEmpty();

                // Stops map objects from moving while the save panel is open.
                GlobalManager.ObjectMove = false;
                stageinput.SaveInputPanle.SetActive(true);

                // After a save, the callback grays out and disables the save button so it cannot
                // be pressed again.
                stageinput.Click_SaveOkButton(() =>
                {
                    UISprite spr = btnSave.GetComponent<UISprite>();

                    if (spr != null)
                    {
                        spr.color = Color.gray;
                    }
                                        
                    btnSave.enabled = false;
                });
            }
        }
    }

    void Click_Revise()
    {
        GameObject gcButton = GameObject.Find("UI Root/Camera/UIManager/Custom/Buttons");

        if (gcButton != null)
        {
            ButtonCtrl btnCtrl = gcButton.GetComponent<ButtonCtrl>();

            if (btnCtrl != null)
            {
                btnCtrl.Click_ModeButton();
            }
        }

        Destroy(this.gameObject);
    }

    void Click_Lobby()
    {
        if (this.del != null)
        {
            this.del();
        }

        Destroy(this.gameObject);
    }
}
