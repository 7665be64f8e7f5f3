using UnityEngine;
using UnityEngine.Advertisements;


public class UnityAdsManager : MonoSingleton<UnityAdsManager>
{
    private const string ios_game_id = "YOUR_IOS_GAME_ID";
    private const string android_game_id = "YOUR_ANDROID_GAME_ID";
    private const string rewarded_video_id = "rewardedVideo";

    private System.Action unityAdsFinishAction;

    private static System.Action no;

    void Start()
    {
        Initialize();
    }

    void Initialize()
    {
#if UNITY_IOS
        Advertisement.Initialize(ios_game_id);
#elif UNITY_ANDROID
        Advertisement.Initialize(android_game_id);
#endif
    }

    public void ShowUnityAds(System.Action action = null)
    {
        unityAdsFinishAction = action;
        ShowRewardedAd();
    }

    public void ShowRewardedAd()
    {
        if (Advertisement.IsReady(rewarded_video_id))
        {
            ShowOptions options = new ShowOptions { resultCallback = HandleShowresult };
            Advertisement.Show(rewarded_video_id, options);
        }
        else
        {
            HandleShowresult(ShowResult.Failed);
        }
    }

    void HandleShowresult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");

                if( unityAdsFinishAction != null)
                {
                    unityAdsFinishAction();
                }

                MonoSingleton<WebApi>.Instance.Web_Post_Ads(() =>
                {
                    /*
                     * 광고를 다 보고 웹에서 리퀘스트 완료 후 콜백으로 들어오는 부분
                     */

                    System.String msg = "The reward has been paid.";
                    PopupCreate.Common(Popup.BtnType.One, "Notice", msg);

                    GameObject manager_ob = GameObject.Find("Manager");
                    if( manager_ob != null)
                    {
                        LobbyManager lobby_manager = manager_ob.GetComponent<LobbyManager>();
                        if( lobby_manager != null)
                        {
                            lobby_manager.ImageLoading(false);
                            lobby_manager.mailManager.NewMailCheck();
                        }
                    }
                });
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");

                GameObject manager_ob_skipped = GameObject.Find("Manager");
                if (manager_ob_skipped != null)
                {
                    LobbyManager lobby_manager = manager_ob_skipped.GetComponent<LobbyManager>();
                    if (lobby_manager != null)
                    {
                        lobby_manager.ImageLoading(false);
                    }
                }
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");

                GameObject manager_ob_failed = GameObject.Find("Manager");
                if (manager_ob_failed != null)
                {
                    LobbyManager lobby_manager = manager_ob_failed.GetComponent<LobbyManager>();
                    if (lobby_manager != null)
                    {
                        lobby_manager.ImageLoading(false);
                    }
                }
                break;
        }
    }
}
