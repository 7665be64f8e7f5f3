using UnityEngine;

/// <summary>
/// The lobby's first-visit tutorial; closing it stores PlayerPrefs "Tutorial " (with its trailing
/// space, the key LobbyManager reads) as 1, so it shows only until seen.
/// </summary>
public class TutorialPanel : MonoBehaviour
{
    public UIButton btnClose;

    public void Init()
    {
        EventDelegate.Add(btnClose.onClick, Click_Close);
    }

    void Click_Close()
    {
        PlayerPrefs.SetInt("Tutorial ", 1);
        gameObject.SetActive(false);
    }
}
