/*
 * Configures and activates Google Play Games on Awake, requesting an ID token, a server auth code
 * and the email and profile scopes. GLogin authenticates the local user and passes a server auth
 * code to the caller, or reports failure.
 */
using GooglePlayGames.BasicApi;
using GooglePlayGames;
using UnityEngine;

public class GPGSManager : MonoSingleton<GPGSManager>
{
    private void Awake()
    {
        InitGPGS();
    }


    //구글 로그인 설정.
    private void InitGPGS()
    {
       

        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
        .RequestIdToken()
        .RequestServerAuthCode(false)
        .AddOauthScope("email")
        .AddOauthScope("profile")
        .Build();

        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.DebugLogEnabled = true;
        PlayGamesPlatform.Activate();

        Debug.Log("GPGSManager Init");
    }
    //실제 로그인 하는부분 로그인 성공/실패시 신호제공
    public void GLogin(System.Action<string> _action, System.Action failaction = null)
    {
        // On success a second server auth code is fetched, and the player's image URL is stored in
        // GlobalManager before _action receives that code; on failure any existing session is
        // signed out and failaction runs if one was given.
        Social.localUser.Authenticate((bool success) =>
        {
            if (success)
            {
                PlayGamesPlatform.Instance.GetAnotherServerAuthCode(true, (auth) =>
                {
                    GlobalManager.UserUrl = PlayGamesPlatform.Instance.GetUserImageUrl();

                    Debug.Log("로그인성공");
                    _action(auth);
                });
            }
            else
            {
                Debug.Log("구글 로그인 실패");
                GSignOut();
                if(failaction != null)
                {
                    failaction();
                }
                
            }
        });

    }
    //로그아웃
    void GSignOut()
    {
        if (PlayGamesPlatform.Instance.IsAuthenticated())
        {
            PlayGamesPlatform.Instance.SignOut();
            Debug.Log("Logout");
        }
    }
}
