/*
 * Runs the login screen: a typed-ID login, a direct jump to the Lobby scene, a nickname check and
 * Google sign-in, all sent through WebApi. Google sign-in hides the touch screen and shows the
 * loading overlay. On failure it removes the overlay and shows a notice whose button brings the
 * touch screen back. Escape asks before quitting.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoginUI : MonoBehaviour
{
	public UIButton btnTempLogin;
    public UIInput inputTempLogin;
    public UIButton btnMapEditerLogin;
    public UIButton btnGoogleLogin;
    public UIButton btnNicknameCheck;
    public UIInput inputNickname;
    public GameObject objTouchScreen;
    public TermsView termsView;

    public UILabel gameVersion;

    private GameObject objApplicationClosed;

    void Start ()
    {
        EventDelegate.Add(btnTempLogin.onClick, Click_TempLogin);
        EventDelegate.Add(btnMapEditerLogin.onClick, Click_MapEditerLogin);
        EventDelegate.Add(btnNicknameCheck.onClick, Click_NicknameCheck);
        EventDelegate.Add(btnGoogleLogin.onClick, Click_GoogleLogin);
        termsView.Init();
        gameVersion.text = "Version : " + Application.version;
    }

    private void Click_TempLogin()
    {
        SSLoading.On();
        GlobalManager.tempid = inputTempLogin.value;
        MonoSingleton<WebApi>.Instance.Web_Post_Login_ID(inputTempLogin.value);
    }

    private void Click_MapEditerLogin()
    {
        SceneManager.LoadScene("Lobby");
    }

    private void Click_NicknameCheck()
    {
        MonoSingleton<WebApi>.Instance.Web_Post_NickName(inputNickname.value);
    }

    private void Click_GoogleLogin()
    {
        if(objTouchScreen != null)
        {
            objTouchScreen.SetActive(false);
        }
        SSLoading.On();
        // On success the auth code is posted and IAPManager is initialized. The loading overlay is
        // not turned off in this callback.
        MonoSingleton<GPGSManager>.Instance.GLogin(
            (authcode) => {
                MonoSingleton<WebApi>.Instance.Web_Post_Login_Google(authcode);
                MonoSingleton<IAPManager>.Instance.Init();
            },
            () =>
            {
                SSLoading.Off();
                string contents = "Google login Failed.";
                PopupCreate.Common(Popup.BtnType.One, "Notice", contents, ()=> {
                    if (objTouchScreen != null)
                    {
                        objTouchScreen.SetActive(true);
                    }
                });
            }
            );
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // The stored popup blocks a second quit popup while the first still exists. Once it is
            // destroyed, Unity's null check lets Escape open a new one.
            if(objApplicationClosed == null)
            {
                string contents = "Are you sure you want to quit the game?";
                objApplicationClosed = PopupCreate.Common(Popup.BtnType.Two, "Exit", contents, () => {
                    Application.Quit();
                });
            }
        }
    }
}
