/*
 * Shows an in-app web view for the player's Q&A page. Initalized must run first: it creates a
 * child GameObject holding a WebViewObject and registers callbacks for page-script messages, load
 * errors and finished loads. LoadWebView restarts the LoadWebview coroutine, which builds a URL
 * from the user id and escaped nickname and loads it, and shows the view. Escape, a load error or
 * any message from the page hides the view again. isEnable tracks whether the view is meant to be
 * visible and is exposed read-only through WebviewEnable.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

public class QnAWebView : MonoBehaviour
{
    WebViewObject webViewObject;
    string Url = "{0}?id={1}&name={2}";
    string productID;
    public bool isEnable = false;

    public void Initalized()
    {
        webViewObject = (new GameObject("WebViewObject")).AddComponent<WebViewObject>();
        webViewObject.transform.parent = this.transform;
        
        webViewObject.Init(
            CallBackMessage,
            false,
            "Mozilla/5.0 (iPhone; CPU iPhone OS 7_1_2 like Mac OS X) AppleWebKit/537.51.2 (KHTML, like Gecko) Version/7.0 Mobile/11D257 Safari/9537.53",
            (msg) =>
            {
                Debug.Log(string.Format("CallOnError[{0}]", msg));

                // A failed load hides the view.
                webViewObject.SetVisibility(false);
                isEnable = false;
            },
            (msg) =>
            {
                Debug.Log(string.Format("CallOnLoaded[{0}]", msg));
            },
            true
            );

        // Zero margins on every side.
        webViewObject.SetMargins(0, 0, 0, 0);

    }

    public void LoadWebView()
    {
        // The string overloads are used as a pair because StopCoroutine(string) only stops
        // coroutines started by name. Stopping first keeps a repeated call from running two loads
        // at once.
        StopCoroutine("LoadWebview");
        StartCoroutine("LoadWebview");
        webViewObject.SetVisibility(true);
        isEnable = true;
    }

    IEnumerator LoadWebview()
    {
        // Uri.EscapeDataString percent-encodes the nickname so spaces, ampersands or non-ASCII
        // characters cannot break the query string; for example, "a b&c" becomes "a%20b%26c".
        var realUrl = string.Format("http://www.gamesite.example/qna/qna.php?id={0}&name={1}", GlobalManager.UserId, Uri.EscapeDataString(GlobalManager.Nickname));

       
        if (realUrl.StartsWith("http"))
        {            
            // The nickname is already escaped, spaces included, so this replace finds none.
            webViewObject.LoadURL(realUrl.Replace(" ", "%20"));
        }
        else
        {
            var exts = new string[] { ".jpg", ".html" };
            foreach (var ext in exts)
            {
                var url = realUrl.Replace(".html", ext);
                var src = Path.Combine(Application.streamingAssetsPath, url);
                var dst = Path.Combine(Application.persistentDataPath, url);
                byte[] result = null;
                if (src.Contains("://"))
                {  // for Android
                    var www = new WWW(src);
                    yield return www;
                    result = www.bytes;
                }
                else
                {
                    result = File.ReadAllBytes(src);
                }
                File.WriteAllBytes(dst, result);
                if (ext == ".html")
                {
                    webViewObject.LoadURL("file://" + dst.Replace(" ", "%20"));
                    break;
                }
            }
        }

    }

    // Update is called once per frame
    void Update()
    {

        // Escape closes the page only while isEnable is set, and it also stops a load that is
        // still in progress.
        if (Input.GetKeyDown(KeyCode.Escape) && isEnable == true)
        {
            StopCoroutine("LoadWebview");
            webViewObject.SetVisibility(false);
            isEnable = false;
        }

    }

    private void CallBackMessage(string msg)
    {
        Debug.Log(string.Format("CallFromJS[{0}]", msg));

        // The page's message must be an integer string; anything else makes Convert.ToInt32 throw
        // before isEnable is cleared. A value of 0 counts as success and is logged a second time
        // with the result. With any integer, the view is hidden and isEnable is cleared.
        bool result = Convert.ToInt32(msg) == 0 ? true : false;

        isEnable = false;
        if (result == false)
        {
            webViewObject.SetVisibility(false);
        }
        else
        {
            Debug.Log(string.Format("CallFromJS[{0}, {1}]", msg, result.ToString()));

            webViewObject.SetVisibility(false);
        }
    }


    public bool WebviewEnable
    {
        get { return isEnable; }
        
    }


}
