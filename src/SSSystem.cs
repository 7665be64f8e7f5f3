/*
 * Startup bootstrap that runs on Awake. It loads sound preferences and starts background music,
 * then copies the mode from the linked SSGameMode into GlobalManager. For each mode it shows or
 * hides the login, editor-login and reporter objects and picks a server host:port. That value goes
 * straight to the WebSocketClient singleton and, wrapped as an http URL, to the WebApi singleton.
 * Live mode uses address, while editor and test modes use address1.
 */
using System.Text;
using UnityEngine;

public class SSSystem : MonoBehaviour
{
    // PINBALL_SERVER (host:port), when set, points both servers at another machine's server.
    static readonly string address = System.Environment.GetEnvironmentVariable("PINBALL_SERVER") ?? "203.0.113.10:5005";
    static readonly string address1 = System.Environment.GetEnvironmentVariable("PINBALL_SERVER") ?? "203.0.113.20:5005";

    public SSGameMode objTestMode;
    public GameObject objTempLogin;
    public GameObject objMapEditerLogin;
    public GameObject objReporter;

    void Awake()
    {
        //sound처리
        SoundInit();

        GlobalManager.globalGameMode = objTestMode.gameMode;

        //웹소켓 처리
        StringBuilder address_hphp = new StringBuilder("http://");

        // Each branch appends a host:port to the builder and initializes the socket client with
        // that same value.
        switch (GlobalManager.globalGameMode)
        {
            case SSGameMode.GameMode.LIVEMODE:
                objTempLogin.SetActive(false);
                objMapEditerLogin.SetActive(false);
                objReporter.SetActive(false);

                address_hphp.Append(address);
                MonoSingleton<WebSocketClient>.Instance.Init(address);
                break;
            case SSGameMode.GameMode.MAPEDITERMODE:
                // Only this branch sets ISEDITOR; the other branches leave its current value.
                GlobalManager.ISEDITOR = true;
                objTempLogin.SetActive(false);
                objMapEditerLogin.SetActive(true);
                objReporter.SetActive(true);

                address_hphp.Append(address1);
                MonoSingleton<WebSocketClient>.Instance.Init(address1);
                break;
            case SSGameMode.GameMode.TESTMODE:
                objTempLogin.SetActive(true);
                objMapEditerLogin.SetActive(false);
                objReporter.SetActive(true);

                address_hphp.Append(address1);
                MonoSingleton<WebSocketClient>.Instance.Init(address1);
                break;
        }

        address_hphp.Append("/api");
        MonoSingleton<WebApi>.Instance.address = address_hphp.ToString();
    }

    void SoundInit()
    {
        // GetInt returns 0 for a missing key, so a fresh install starts with music and effects on,
        // and any nonzero stored value turns that sound off.
        int isBgmToInt = PlayerPrefs.GetInt("Background");
        int isEffectSoundToInt = PlayerPrefs.GetInt("Effect");

        if (isBgmToInt == 0) { GlobalManager.isBgm = true; }
        else { GlobalManager.isBgm = false; }

        if (isEffectSoundToInt == 0) { GlobalManager.isEffectSound = true; }
        else { GlobalManager.isEffectSound = false; }

        MonoSingleton<SoundManager>.Instance.PlayBGM(GlobalManager.isBgm);

        // UnityAds 초기화
        UnityAdsManager unityAdsManager = MonoSingleton<UnityAdsManager>.Instance;
    }
}
