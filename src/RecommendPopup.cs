/*
 * Shows the recommendation count for the current custom map and offers three buttons: recommend,
 * replay, and back to the lobby. A recommend click disables the button through a two-second
 * coroutine and posts to the web API. The success callback stops that coroutine, raises both the
 * local count and the map's stored count, and keeps the button disabled by clearing
 * GlobalManager.IsRecommendPossible.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Xml.Serialization;

public class RecommendPopup : MonoBehaviour
{
    public UIButton btnNice;
    public UIButton btnReplay;
    public UIButton btnLobby;

    public UILabel lbrecommendcount;

    private int recommendCount = 0;

    private Coroutine coroutine;

    /// <summary>
    /// Init must run before any click because it attaches the handlers. When isrecommendpossible is
    /// false, the recommend button starts grey and disabled.
    /// </summary>
    public void Init(int recommendcount, bool isrecommendpossible)
    {        
        EventDelegate.Add(btnNice.onClick, new EventDelegate.Callback(Click_Nice));
        EventDelegate.Add(btnReplay.onClick, new EventDelegate.Callback(Click_Replay));
        EventDelegate.Add(btnLobby.onClick, new EventDelegate.Callback(Click_Lobby));
        recommendCount = recommendcount;
        lbrecommendcount.text = recommendCount.ToString();

        if(isrecommendpossible == false)
        {
            UISprite sp = btnNice.GetComponent<UISprite>();
            sp.color = Color.gray;
            btnNice.enabled = false;
        }
    }

    private void Click_Nice()
    {        
        if(coroutine == null)
        {
            // The guard stops repeated clicks from starting a second cooldown while one is
            // running.
            coroutine = StartCoroutine( CoBtnColl() );
        }

        MonoSingleton<WebApi>.Instance.Web_Post_StageRecommend( () =>
        {
            if (coroutine != null)
            {
                // Stopping the cooldown here keeps it from re-enabling and whitening the button
                // after two seconds, which would undo the disable below.
                StopCoroutine(coroutine);
            }
            recommendCount++;
            GlobalManager.CurrentCustomMapInfo.RecoCnt++;
            lbrecommendcount.text = recommendCount.ToString();

            // 버튼 비활성화
            UISprite sp = btnNice.GetComponent<UISprite>();
            sp.color = Color.gray;
            btnNice.enabled = false;
            GlobalManager.IsRecommendPossible = false;
        });        
    }

    private System.Collections.IEnumerator CoBtnColl()
    {
        UISprite sp = btnNice.GetComponent<UISprite>();

        while (true)
        {
            if (sp != null)
            {                                            
                sp.color = Color.gray;
            }

            btnNice.enabled = false;            
            // For these two seconds the button stays grey and unclickable. If no success arrives
            // by then, it becomes clickable again.
            yield return new WaitForSeconds(2.0f);
            if (sp != null)
            {                
                sp.color = Color.white;
            }
            btnNice.enabled = true;

            break;
        }                

        coroutine = null;

        yield return null;
    }

    private void Click_Replay()
    {
        // Replay resets the pool, score and player ball within the current scene instead of
        // reloading it, then closes the popup.
        MonoSingleton<ObjectPoolManager>.Instance.AllOff();

        GlobalManager.Score = 0;
        UIManager.Instance.SLabel.ExecutionTW();

        if (MonoSingleton<GameManager>.Instance.PlayerBall != null)
        {
            Destroy(MonoSingleton<GameManager>.Instance.PlayerBall);
        }
        
        MonoSingleton<GameManager>.Instance.PlayerBall = MonoSingleton<PlayManager>.Instance.InitBall();
        MonoSingleton<GameManager>.Instance.isGameEnd = false;
        Destroy(gameObject);
    }

    private void Click_Lobby()
    {
        SceneManager.LoadScene("Lobby");
        Destroy(gameObject);
    }
}
