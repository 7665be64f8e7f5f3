/*
 * Popup that shows the user name with Play and Lobby buttons, and Init must run first to wire the
 * buttons and fill the label. Play invokes the optional callback if one was given and then
 * destroys the popup, while Lobby only destroys it.
 */
using UnityEngine;

public class CustomPlayPopup : MonoBehaviour
{
    public UIButton btnPlay;
    public UIButton btnLobby;

    public UILabel lbUsername;

    CommonPanel.VoidDelegate del;

    public void Init(string username, CommonPanel.VoidDelegate _del = null)
    {
        EventDelegate.Add(btnPlay.onClick, Click_Play);
        EventDelegate.Add(btnLobby.onClick, Click_Lobby);

        string msg = string.Format("User name : {0}", username);
        lbUsername.text = msg;

        del = _del;
    }

    void Click_Play()
    {
        if (del != null)
        {
            del();
        }

        Destroy(gameObject);
    }

    void Click_Lobby()
    {
        Destroy(gameObject);
    }
}
