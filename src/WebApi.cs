/*
 * Sends every call from the game to its REST server and copies each reply into GlobalManager's
 * static state. Each public Web_ method builds a URL under address, serializes an anonymous object
 * to JSON for POSTs, and passes a VoidDelegate to WebGet or WebPost. Those run a UnityWebRequest
 * in a coroutine and hand the response text back. Each callback deserializes the text into an
 * anonymous type shaped like the expected reply, updates GlobalManager, and often starts further
 * calls. At login the chain runs login, user info, user field, store info and stage scores, then
 * loads the Lobby scene.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

using Newtonsoft.Json;
using DG.Tweening;
using UnityEngine.SceneManagement;
using Pinball.Network;

/// <summary>
/// Requests run as coroutines started on this component, so it has to stay active in the scene
/// while any request is pending or its callback will never run.
/// </summary>
public class WebApi : MonoSingleton<WebApi>
{
    /// <summary>
    /// Base URL that every endpoint below is appended to, as address + "/path" segments.
    /// </summary>
    public string address = "http://203.0.113.10:5005/api"; //배포서버

    #region Web API
    /// <summary>
    /// Callback that receives the raw response body; the Web_ methods each build one that parses
    /// that body and updates state.
    /// </summary>
    public delegate void VoidDelegate(string json = null);

    /// <summary>
    /// Holds the web socket connect coroutine so Web_Get_UserInfo starts it only while this is
    /// null; nothing here clears it, so the connection coroutine is started at most once, even
    /// after it finishes.
    /// </summary>
    Coroutine coWebSocketclient;

    #region Comon API

    //Generic function for GET requests
    //delegate: 반환할 함수
    void WebGet(string url, VoidDelegate del = null)
    {
        // Returns at once; the callback runs in a later frame, on the main thread, after the
        // request completes.
        StartCoroutine(Co_WebGet(url, del));
    }

    IEnumerator Co_WebGet(string url, VoidDelegate del = null)
    {
        Debug.Log(url);
        // UnityWebRequest.Get attaches a download buffer, so downloadHandler.text is readable
        // after completion.
        UnityWebRequest request = UnityWebRequest.Get(url); //UnityWebRequest 셋팅

        // Suspends the coroutine until the server answers or the request fails.
        yield return request.SendWebRequest(); //결과 대기


        // isNetworkError covers connection and DNS failures, isHttpError covers HTTP status codes
        // of 400 and above; either way the reply body is not handed to the callback.
        if (request.isNetworkError || request.isHttpError) //에러 표시
        {
            Debug.Log(request.error);
            // No answer to read: the callback is not run and the loading overlay is taken down.
            request.Dispose();
            SSLoading.Off();
            yield break;
        }
        else
        {
            Debug.Log("Response: " + request.downloadHandler.text); //결과 데이터 표시 
        }

        // The text is read before Dispose, because disposing releases the handler that holds it.
        string json = request.downloadHandler.text; //결과 데이터 
        // Disposed before the callback runs, so callbacks only ever see the string, never the
        // request.
        request.Dispose();

        //결과 데이터 해석          
        if (del != null)
            del(json);
    }

    void WebPost(string url, string bodyJsonString, VoidDelegate del = null)
    {
        // Same fire-and-return pattern as WebGet; the body must already be serialized JSON.
        StartCoroutine(Co_WebPost(url, bodyJsonString, del));
    }

    IEnumerator Co_WebPost(string url, string bodyJsonString, VoidDelegate del = null)
    {
        Debug.Log(url);
        //식정된 Url과 메소드의 새로운 UnityWebRequest 개체를 만듭니다. utf-8으로 json 파일을 읽어 byte[]에= 저장하고 UploadHandler를 읽어온다음 붙여서 웹 서버 에 전송합니다 .
        UnityWebRequest request = new UnityWebRequest(url, "POST");
        // UTF-8 encoding keeps non-ASCII text, such as nicknames, intact in the body.
        byte[] bodyRaw = Encoding.UTF8.GetBytes(bodyJsonString);
        // UploadHandlerRaw sends the bytes unchanged; the Content-Type header set below tells the
        // server they are JSON.
        request.uploadHandler = new UploadHandlerRaw(bodyRaw);

        // A UnityWebRequest built with a URL and method has no download handler, so without this
        // buffer there would be no response text to read.
        request.downloadHandler = new DownloadHandlerBuffer();

        //요청 헤더 설정 
        request.SetRequestHeader("Content-Type", "application/json");

        //웹 서버 요청
        yield return request.SendWebRequest();

        // Same error handling as the GET path: the request is disposed, the loading overlay is
        // turned off and the callback is skipped.
        if (request.isNetworkError || request.isHttpError) //에러 표시
        {
            Debug.Log(request.error);
            // No answer to read: the callback is not run and the loading overlay is taken down.
            request.Dispose();
            SSLoading.Off();
            yield break;
        }
        else
        {
            Debug.Log("Response: " + request.downloadHandler.text); //결과 데이터 표시
        }

        // Read before Dispose for the same reason as in Co_WebGet.
        string json = request.downloadHandler.text; //결과 데이터 
        request.Dispose();

        //결과 데이터 해석          
        if (del != null)
            del(json);
    }
    #endregion

    # region 계정

    /// <summary>
    /// Logs in with the given id as a token and routes on Result: 2 asks for a nickname, 1 loads
    /// user info and continues the login chain, and 0 shows an error. Any other value only stores
    /// UserId. Unlike the other login method, it sends no client version.
    /// </summary>
    public void Web_Post_Login_ID(string id)
    {
        string url = $"{address}/login/Test";

        // Serialized as {"Token": id}.
        var param = new { Token = id};

        var bodyJsonString = JsonConvert.SerializeObject(param);

        VoidDelegate del = (receiveJson) =>
        {
            // Only the shape of this template matters to DeserializeAnonymousType; the parsed
            // values come from the JSON.
            var typeObj = new { Result = 0, Message = string.Empty, UserId = 0 };

            var ret = JsonConvert.DeserializeAnonymousType(receiveJson, typeObj);

            // Stored before Result is checked, so the nickname branch already has the id that
            // Web_Post_NickName will send.
            GlobalManager.UserId = ret.UserId;

            if (ret.Result == 2) //CreateNickname
            {
                SSLoading.Off();

                // GameObject.Find returns only active objects, and each block toggles the first
                // child, so the named parents stay active while their contents are hidden or
                // shown; a parent that is missing or inactive is skipped.
                GameObject go = GameObject.Find("TempInputLogin"); //임시 계정 
                if (go != null)
                {
                    go = go.transform.GetChild(0).gameObject;
                    go.SetActive(false);
                }

                go = GameObject.Find("Glogin"); //구글 로그인 
                if (go != null)
                {
                    go = go.transform.GetChild(0).gameObject;
                    go.SetActive(false);
                }

                go = GameObject.Find("nickname_input"); //닉네임 인풋 
                if (go != null)
                {
                    go = go.transform.GetChild(0).gameObject;
                    go.SetActive(true);
                }
            }
            else if (ret.Result == 1) //CreateSuccess
            {
                GlobalManager.UserId = ret.UserId;
                // Continues the login chain; the active scene is still Login, so Web_Get_UserInfo
                // fans out to the field and goal requests.
                Web_Get_UserInfo();
            }
            else if (ret.Result == 0) //Error, 앱 종료 
            {
                SSLoading.Off();

                //버전이 낮고, 계정 생성해주지 않는다.
                if (ret.Message == "ClientVersion")
                {
                    // The server Message acts as a code here: "ClientVersion" gets a fixed update
                    // notice whose button opens the store page, and any other message is shown
                    // as-is with a button that quits the app.
                    PopupCreate.Common(Popup.BtnType.One, "Notice", "버전이 낮습니다.\n업데이트를 받아주세요.", () =>
                    {
                        Application.OpenURL("https://play.google.com/store/apps/details?id=com.Selvevan.Pinball");
                    });
                }
                else
                {
                    PopupCreate.Common(Popup.BtnType.One, "Notice", ret.Message, () =>
                    {
                        Application.Quit();
                    });
                }
            }
        };

        WebPost(url, bodyJsonString, del);
    }

    public void Web_Post_NickName(string nickname)
    {
        // Carriage returns and line feeds are removed, so input such as "abc\r\n" is sent as
        // "abc".
        nickname = nickname.Replace("\r", string.Empty);
        nickname = nickname.Replace("\n", string.Empty);

        string url = $"{address}/login/CreateNickname";

        // Relies on GlobalManager.UserId having been set by a login reply that returned Result 2.
        var param = new { UserId = GlobalManager.UserId, Nickname = nickname };

        var bodyJsonString = JsonConvert.SerializeObject(param);

        VoidDelegate del = (receiveJson) =>
        {
            var typeObj = new { Result = 0, Message = string.Empty };

            var ret = JsonConvert.DeserializeAnonymousType(receiveJson, typeObj);

            // Only Result 1 does anything; it turns the loading overlay back on and resumes the
            // login chain through user info. Any other Result leaves the screen as it is.
            if(ret.Result == 1) //Create Success - 계정 생성 완료 / Load Scene
            {
                SSLoading.On();
                Web_Get_UserInfo();
            }            
        };

        WebPost(url, bodyJsonString, del);
    }

    public void Web_Post_Login_Google(string authcode)
    {
        string url = $"{address}/login/Google";

        // CV is Application.version parsed with the invariant culture, so "1.5" becomes 1.5
        // whatever the device locale. A version string with two dots, such as "1.5.2", is not a
        // valid double, so double.Parse throws a FormatException before any request is sent.
        var param = new
        {
            Token = authcode,
            CV = double.Parse(Application.version, System.Globalization.CultureInfo.InvariantCulture)
        };

        var bodyJsonString = JsonConvert.SerializeObject(param);

        VoidDelegate del = (receiveJson) =>
        {
            var typeObj = new { Result = 0, Message = string.Empty, UserId = 0 };

            var ret = JsonConvert.DeserializeAnonymousType(receiveJson, typeObj);

            GlobalManager.UserId = ret.UserId;

            // Same three-way handling of Result as in Web_Post_Login_ID.
            if (ret.Result == 2) //CreateNickname
            {
                SSLoading.Off();

                GameObject go = GameObject.Find("TempInputLogin"); //임시 계정 
                if (go != null)
                {
                    go = go.transform.GetChild(0).gameObject;
                    go.SetActive(false);
                }

                go = GameObject.Find("Glogin"); //구글 로그인 
                if (go != null)
                {
                    go = go.transform.GetChild(0).gameObject;
                    go.SetActive(false);
                }

                go = GameObject.Find("nickname_input"); //닉네임 인풋 
                if (go != null)
                {
                    go = go.transform.GetChild(0).gameObject;
                    go.SetActive(true);
                }
            }
            else if (ret.Result == 1) //CreateSuccess
            {
                GlobalManager.UserId = ret.UserId;
                Web_Get_UserInfo();
            }
            else if (ret.Result == 0) //Error, 앱 종료 
            {
                SSLoading.Off();

                //버전이 낮고, 계정 생성해주지 않는다.
                if (ret.Message == "ClientVersion")
                {
                    PopupCreate.Common(Popup.BtnType.One, "Notice", "버전이 낮습니다.\n업데이트를 받아주세요.", () =>
                    {
                        Application.OpenURL("https://play.google.com/store/apps/details?id=com.Selvevan.Pinball");
                    });
                }
                else
                {
                    PopupCreate.Common(Popup.BtnType.One, "Notice", ret.Message, () =>
                    {
                        Application.Quit();
                    });
                }
            }

            // Logged after whichever branch ran, including unhandled Result values.
            Debug.Log($"Result: {ret.Result}, Message: {ret.Message}");
        };

        WebPost(url, bodyJsonString, del);
    }

    #endregion

    #region 유저 정보

    /// <summary>
    /// Fetches the player profile, copies it into GlobalManager and starts the bead timer. In the
    /// Login scene it then fans out to the field and goal-score requests. It also starts the socket
    /// connection the first time it succeeds.
    /// </summary>
    public void Web_Get_UserInfo() //return userinfo
    {
        string url = $"{address}/user/Info/{GlobalManager.UserId}";

        VoidDelegate del = (receiveJson) =>
        {
            var typeObj = new { Result = 0, UserId = 0, Nickname = string.Empty, Dia = 0, Bead = 0, BeadUpdateTime = DateTime.Now , BeadTypeList = new List<int>(), SelBeadType = 11};

            var ret = JsonConvert.DeserializeAnonymousType(receiveJson, typeObj);

            GlobalManager.UserId = ret.UserId;
            GlobalManager.Nickname = ret.Nickname;
            GlobalManager.DiaCount = ret.Dia;
            GlobalManager.BeadCount = ret.Bead;
            GlobalManager.BeadUpdateTime = ret.BeadUpdateTime;
            GlobalManager.BeadTypeList = ret.BeadTypeList;
            // The int is cast straight to eItemType; C# allows values that match no named member.
            GlobalManager.BeadType = (eItemType)ret.SelBeadType;

            // Called only after all the bead fields above have been stored from the reply.
            MonoSingleton<GameTimeData>.Instance.BeadTimerStart(true);


            // Web_Get_UserField and Web_Get_StageGoalScore run in parallel. The Lobby load comes
            // from the UserField chain, so the goal list can arrive after the scene has changed.
            // In other scenes this call only refreshes GlobalManager.
            if (SceneManager.GetActiveScene().name == "Login")
            {
                Web_Get_UserField();
                Web_Get_StageGoalScore();
            }

            if (coWebSocketclient == null)
            {
                // The coroutine runs on this component, so it lives as long as WebApi stays
                // active.
                coWebSocketclient = StartCoroutine(WebSocketClient.Instance.ConnectCor());
            }
        };

        WebGet(url, del);
    }

    /// <summary>
    /// Loads the player's own stage layout into GlobalManager.UserFieldMap. On Result 1 the Login
    /// scene continues to the store request and the Lobby scene runs action; other scenes ignore
    /// action. Any other Result runs failaction.
    /// </summary>
    public void Web_Get_UserField(Action action = null, Action failaction = null)
    {
        string url = $"{address}/stage/Get/{GlobalManager.UserId}";

        VoidDelegate del = (receiveJson) =>
        {
            var typeObj = new { Result = 0, Message = String.Empty, StageObjList = new List<StageObj>() };

            var ret = JsonConvert.DeserializeAnonymousType(receiveJson, typeObj);

            if (ret.Result == 1)
            {
                var stageObjs = new List<StageObj>(ret.StageObjList);

                var fieldObjs = new List<FieldObject>();

                if (stageObjs != null)
                {                    
                    for (int i = 0; i < stageObjs.Count; i++)
                    {
                        // Copies Num, X and Y field by field, turning each server StageObj into
                        // the FieldObject form the game uses; Web_Post_Userfield does the reverse.
                        var fieldobj = new FieldObject();

                        fieldobj.Num = stageObjs[i].Num;
                        fieldobj.X = stageObjs[i].X;
                        fieldobj.Y = stageObjs[i].Y;

                        fieldObjs.Add(fieldobj);
                    }

                    // Replaces the whole map, so an empty server list leaves an empty map.
                    GlobalManager.UserFieldMap = new List<FieldObject>(fieldObjs);
                }

                if (SceneManager.GetActiveScene().name == "Login")
                {
                    Web_Get_StoreInfo();                    
                }
                else if(SceneManager.GetActiveScene().name == "Lobby")
                {
                    if (action != null)
                        action();
                }
            }
            else
            {
                if (failaction != null)
                    failaction();
            }            
        };

        WebGet(url, del);
    }

    /// <summary>
    /// Replaces the shop list with the server's items, then fills in description and icon names
    /// from the local ShopItemInfoAdditoryList. Items are matched by ItemNo.
    /// </summary>
    public void Web_Get_StoreInfo()
    {
        string url = $"{address}/store/info/{GlobalManager.UserId}";

        VoidDelegate del = (receiveJson) =>
        {
            var typeObj = new { Result = 0, Message = String.Empty, ItemList = new List<ShopItemInfo>() };

            var ret = JsonConvert.DeserializeAnonymousType(receiveJson, typeObj);

            GlobalManager.ShopItemInfoList = new List<ShopItemInfo>(ret.ItemList);

            // 추가 정보 입력 
            for (int i = 0; i < GlobalManager.ShopItemInfoList.Count; i++)
            {
                var itemInfo = GlobalManager.ShopItemInfoList[i];
                // Find returns the first entry with that ItemNo; items with no local entry keep
                // only the server fields.
                var item = GlobalManager.ShopItemInfoAdditoryList.Find(x => x.ItemNo == itemInfo.ItemNo);

                if (item != null)
                {
                    itemInfo.Info = item.Info;
                    itemInfo.IconSpriteName = item.IconSpriteName;
                    itemInfo.PopupIconSpriteName = item.PopupIconSpriteName;
                }
            }

            // Clearing makes the merge happen once. A later call finds the list empty, and its
            // fresh items come without Info or icon names.
            GlobalManager.ShopItemInfoAdditoryList.Clear();

            if (SceneManager.GetActiveScene().name == "Login")
            {
                // Next step of the login chain; from other scenes the chain stops here.
                Web_Get_StageScore();
            }
        };

        WebGet(url, del);
    }

    /// <summary>
    /// Replaces the player's stage scores. In the Login scene this ends the chain by loading Lobby;
    /// in the Lobby scene it redraws the ranking view.
    /// </summary>
    public void Web_Get_StageScore()
    {
        string url = $"{address}/score/{GlobalManager.UserId}";

        VoidDelegate del = (receiveJson) =>
        {
            var typeObj = new { Result = 0, Message = String.Empty, ScoreList = new List<StageScore>() };

            var ret = JsonConvert.DeserializeAnonymousType(receiveJson, typeObj);

            GlobalManager.UserStageScore = new List<StageScore>(ret.ScoreList);

            if (SceneManager.GetActiveScene().name == "Login")
            {
                SceneManager.LoadScene("Lobby");
            }
            else if(SceneManager.GetActiveScene().name == "Lobby")
            {
                // The lobby's LobbyManager is found on the object named "Manager"; if either is
                // absent, the refresh is skipped.
                GameObject manager = GameObject.Find("Manager");
                if(manager != null)
                {
                    var lobby = manager.GetComponent<LobbyManager>();
                    if(lobby != null)
                    {
                        lobby.SetStageRankingView();
                    }
                }
            }
        };

        WebGet(url, del);
    }

    public void Web_Get_StageGoalScore()
    {
        // Goal scores are shared by all players, so this URL carries no UserId.
        string url = $"{address}/score";

        VoidDelegate del = (receiveJson) =>
        {
            var typeObj = new { Result = 0, Message = String.Empty, GoalList = new List<Goal>() };

            var ret = JsonConvert.DeserializeAnonymousType(receiveJson, typeObj);

            if (ret.Result == 1)
            {
                // Assigns the deserialized list itself; GlobalManager is left unchanged unless
                // Result is 1.
                GlobalManager.StageGoalList = ret.GoalList;
            }
        };

        WebGet(url, del);
    }

    /// <summary>
    /// Converts the edited FieldObject list back to StageObj and saves it. A null list is sent as
    /// an empty StageObjList.
    /// </summary>
    public void Web_Post_Userfield(List<FieldObject> fieldobject, Action action = null)
    {
        string url = $"{address}/stage/Update";

        var stageobjs = new List<StageObj>();

        if (fieldobject != null)
        {
            for (int i = 0; i < fieldobject.Count; i++)
            {
                StageObj obj = new StageObj();

                obj.Num = fieldobject[i].Num;
                obj.X = fieldobject[i].X;
                obj.Y = fieldobject[i].Y;

                stageobjs.Add(obj);
            }
        }
        
        var param = new {UserId = GlobalManager.UserId, StageObjList = new List<StageObj>(stageobjs)};

        var bodyJsonString = JsonConvert.SerializeObject(param);

        VoidDelegate del = (receiveJson) =>
        {
            var typeObj = new { Result = 0, Message = String.Empty};

            var ret = JsonConvert.DeserializeAnonymousType(receiveJson, typeObj);

            if(ret.Result == 1)
            {
                if (action != null)
                    action();                
            }

            // Runs whatever Result came back, so the local map is reloaded from the server after
            // both a save and a failed save. No action is passed, so only the map is refreshed.
            Web_Get_UserField();
        };

        WebPost(url, bodyJsonString, del);
    }

    /// <summary>
    /// Sends the GameNo issued by Web_Get_Game, so that call must have succeeded for this play
    /// before the score is posted.
    /// </summary>
    public void Web_Post_StageScore(Action action = null)
    {
        string url = $"{address}/score";

        var param = new { UserId = GlobalManager.UserId, StageNo = GlobalManager.GameNo, Score = GlobalManager.Score };

        var bodyJsonString = JsonConvert.SerializeObject(param);

        VoidDelegate del = (receiveJson) =>
        {
            var typeObj = new { Result = 0, Message = String.Empty};

            var ret = JsonConvert.DeserializeAnonymousType(receiveJson, typeObj);

            if (ret.Result == 1)
            {
                if (action != null)
                    action();                
            }            
        };

        WebPost(url, bodyJsonString, del);
    }

    /// <summary>
    /// Asks the server to start a game on a stage. On success it stores the issued GameNo, which
    /// the score and gifticon posts send back, and the gifticon type for this game.
    /// </summary>
    public void Web_Get_Game(int stage, Action action = null, Action failaction = null)
    {
        string url = $"{address}/game/{GlobalManager.UserId}/{stage}";

        VoidDelegate del = (receiveJson) =>
        {
            var typeObj = new { Result = 0, Message = String.Empty, GameNo = 0 , Hint = false, GifticonType = 0 };

            var ret = JsonConvert.DeserializeAnonymousType(receiveJson, typeObj);

            if(ret.Result == 1)
            {
                GlobalManager.currentGameGifticonType = ret.GifticonType;
                GlobalManager.GameNo = ret.GameNo;
                if (action != null)
                    action();               
            }
            else
            {
                if (failaction != null)
                    failaction();
            }
        };

        WebGet(url, del);
    }

    /// <summary>
    /// Tied to the current game through GlobalManager.GameNo, like Web_Post_StageScore.
    /// </summary>
    public void Web_Post_Gifticon(int type, Action action)
    {
        string url = $"{address}/gifticon";

        var param = new { UserId = GlobalManager.UserId, GameNo = GlobalManager.GameNo, Type = type };

        var bodyJsonString = JsonConvert.SerializeObject(param);

        VoidDelegate del = (receiveJson) =>
        {
            var typeObj = new { Result = 0, Message = String.Empty };

            var ret = JsonConvert.DeserializeAnonymousType(receiveJson, typeObj);

            if(ret.Result == 1)
            {
                if (action != null)
                    action();
            }
        };

        WebPost(url, bodyJsonString, del);
    }

    public void Web_Get_MailList(Action action = null)
    {
        string url = $"{address}/mail/GetList/{GlobalManager.UserId}";

        VoidDelegate del = (receiveJson) =>
        {
            var typeObj = new { Result = 0, Message = String.Empty, MailList = new List<MailData>() };

            var ret = JsonConvert.DeserializeAnonymousType(receiveJson, typeObj);

            // Replaces the cached mail list and runs action whatever Result says.
            GlobalManager.UserMailDataList = new List<MailData>(ret.MailList);

            if (action != null)
                action();
        };

        WebGet(url, del);
    }

    /// <summary>
    /// The local mail state changes only after the server accepts the read; mailno is captured for
    /// that call.
    /// </summary>
    public void Web_Post_MailRead(int mailno, MailManager mailM)
    {
        string url = $"{address}/mail/Read";

        var param = new { UserMailNo = mailno };

        var bodyJsonString = JsonConvert.SerializeObject(param);

        VoidDelegate del = (receiveJson) =>
        {
            var typeObj = new { Result = 0, Message = String.Empty };

            var ret = JsonConvert.DeserializeAnonymousType(receiveJson, typeObj);

            if (ret.Result == 1)
            {
                mailM.MailRead(mailno);
            }
        };

        WebPost(url, bodyJsonString, del);
    }

    /// <summary>
    /// Claims the items attached to the listed mails. On success the rewards are credited locally
    /// from the cached mail list: Bead items add to BeadCount, Dia and Dia_Pree add to DiaCount,
    /// and other types add nothing locally. MailManager is then told which mails were claimed.
    /// </summary>
    public void Web_Post_MailGetItem(List<int> mailnolist, MailManager mailM)
    {
        string url = $"{address}/mail/GetItem";

        var param = new { UserMailNoList = mailnolist };

        var bodyJsonString = JsonConvert.SerializeObject(param);

        VoidDelegate del = (receiveJson) =>
        {
            var typeObj = new { Result = 0, Message = String.Empty };

            var ret = JsonConvert.DeserializeAnonymousType(receiveJson, typeObj);

            if (ret.Result == 1)
            {
                var mailDataList = GlobalManager.UserMailDataList;

                // Mail numbers not found in the cache credit nothing locally, but they are still
                // passed to MailGetItem. For example, one mail with Bead 5 and Dia 10 and another
                // with Bead 3 add 8 beads and 10 dia.
                if (mailDataList != null && mailnolist.Count > 0 && mailDataList.Count > 0)
                {
                    for (int i = 0; i < mailnolist.Count; i++)
                    {
                        var item = mailDataList.Find(x => x.MailNo == mailnolist[i]);
                        if (item != null)
                        {
                            var itemList = item.ItemList;

                            if (itemList != null && itemList.Count > 0)
                            {
                                for (int item_i = 0; item_i < itemList.Count; item_i++)
                                {
                                    switch (itemList[item_i].Type)
                                    {
                                        case eItemType.Bead:
                                            GlobalManager.BeadCount += itemList[item_i].Cnt;
                                            break;
                                        case eItemType.Dia:
                                        case eItemType.Dia_Pree:
                                            GlobalManager.DiaCount += itemList[item_i].Cnt;
                                            break;
                                    }
                                }

                                // Runs once for each claimed mail that has items, so the widgets
                                // refresh several times in one claim.
                                GameObject manager = GameObject.Find("Manager");
                                if (manager != null)
                                {
                                    var lobby = manager.GetComponent<LobbyManager>();
                                    if (lobby != null)
                                    {
                                        lobby.WidgetUpdate();
                                    }
                                }
                            }
                        }
                    }
                }

                mailM.MailGetItem(mailnolist);
            }
        };

        WebPost(url, bodyJsonString, del);
    }

    public void Web_Post_MailDelete(List<int> mailnolist, MailManager mailM)
    {
        string url = $"{address}/mail/Delete";

        var param = new { UserMailNoList = mailnolist };

        var bodyJsonString = JsonConvert.SerializeObject(param);

        VoidDelegate del = (receiveJson) =>
        {
            var typeObj = new { Result = 0, Message = String.Empty };

            var ret = JsonConvert.DeserializeAnonymousType(receiveJson, typeObj);

            if (ret.Result == 1)
            {
                // Local removal happens only after the server confirms the delete.
                mailM.MailDelete(mailnolist);
            }
        };

        WebPost(url, bodyJsonString, del);
    }

    /// <summary>
    /// Buys a shop item with dia. On success the Price is deducted first and the item is then
    /// granted. For example, with 500 dia, Price 100 and a Dia item with ItemCnt 50 and BonusCnt
    /// 10, the result is 500 - 100 + 60 = 460.
    /// </summary>
    public void Web_Post_StoreBuy(int itemno)
    {
        string url = $"{address}/store/Buy";

        var param = new { UserId = GlobalManager.UserId, ItemNo = itemno };

        var bodyJsonString = JsonConvert.SerializeObject(param);

        VoidDelegate del = (receiveJson) =>
        {
            var typeObj = new { Result = 0, Message = String.Empty };

            var ret = JsonConvert.DeserializeAnonymousType(receiveJson, typeObj);

            if (ret.Result == 1)
            {                                
                var iteminfo = GlobalManager.ShopItemInfoList.Find(x => x.ItemNo == itemno);
                // If itemno is missing from ShopItemInfoList, a successful purchase changes
                // nothing locally and shows no popup.
                if (iteminfo != null)
                {
                    GlobalManager.DiaCount -= iteminfo.Price;

                    switch (iteminfo.ItemType)
                    {
                        case eItemType.Bead:
                            GlobalManager.BeadCount += iteminfo.ItemCnt + iteminfo.BonusCnt;
                            break;
                        case eItemType.Dia:
                        case eItemType.Dia_Pree:
                            GlobalManager.DiaCount += iteminfo.ItemCnt + iteminfo.BonusCnt;
                            break;

                        case eItemType.BeadType_2:
                        case eItemType.BeadType_3:
                            // Find on a List<int> returns 0 when no element matches, so item == 0
                            // means the type is not owned yet. Adding only in that case keeps
                            // duplicates out.
                            var item = GlobalManager.BeadTypeList.Find(x => x == (int)iteminfo.ItemType);
                            if(item == 0)
                            {
                                GlobalManager.BeadTypeList.Add((int)iteminfo.ItemType);
                            }
                            break;
                    }

                    GameObject manager = GameObject.Find("Manager");
                    if (manager != null)
                    {
                        var lobby = manager.GetComponent<LobbyManager>();
                        if (lobby != null)
                        {
                            lobby.WidgetUpdate();
                        }
                    }

                    string popupText = "Your purchase is complete.";
                    PopupCreate.ConfirmPopup(Popup.BtnType.One, popupText);
                }
            }
            else
            {
                // The server Message is not shown; every failure gets this same text.
                string popupText = "Purchase failed.";
                PopupCreate.ConfirmPopup(Popup.BtnType.One, popupText);
            }
        };

        WebPost(url, bodyJsonString, del);
    }

    public void Web_Post_StoreIAP(string productid, string purchasetoken)
    {
        // Stays 0 when the shop list is empty or no item has this product id, and the request is
        // still sent with ItemNo 0.
        int itemno = 0;

        ShopItemInfo iteminfo = null;

        if (GlobalManager.ShopItemInfoList.Count > 0)
        {
            iteminfo = GlobalManager.ShopItemInfoList.Find(x => x.Productid == productid);
            if (iteminfo != null)
            {
                itemno = iteminfo.ItemNo;
            }
        }

        string url = $"{address}/store/IAP";

        var param = new { UserId = GlobalManager.UserId, ItemNo = itemno, PurchaseToken = purchasetoken};

        var bodyJsonString = JsonConvert.SerializeObject(param);

        // No Price is deducted here. An unknown product still shows the success popup on Result 1,
        // but nothing is credited locally. Bead-type items are not handled by this switch.
        VoidDelegate del = (receiveJson) =>
        {
            var typeObj = new { Result = 0, Message = String.Empty };

            var ret = JsonConvert.DeserializeAnonymousType(receiveJson, typeObj);

            if (ret.Result == 1)
            {
                if(iteminfo != null)
                {
                    switch (iteminfo.ItemType)
                    {
                        case eItemType.Bead:
                            GlobalManager.BeadCount += iteminfo.ItemCnt + iteminfo.BonusCnt;
                            break;
                        case eItemType.Dia:
                        case eItemType.Dia_Pree:
                            GlobalManager.DiaCount += iteminfo.ItemCnt + iteminfo.BonusCnt;
                            break;
                    }

                    GameObject manager = GameObject.Find("Manager");
                    if (manager != null)
                    {
                        var lobby = manager.GetComponent<LobbyManager>();
                        if (lobby != null)
                        {
                            lobby.WidgetUpdate();
                        }
                    }
                }

                string popupText = "Your purchase is complete.";
                PopupCreate.ConfirmPopup(Popup.BtnType.One, popupText);
            }
            else
            {
                string popupText = "Purchase failed.";
                PopupCreate.ConfirmPopup(Popup.BtnType.One, popupText);
            }            
        };

        WebPost(url, bodyJsonString, del);
    }

    /// <summary>
    /// Stores the player's gifticons together with the event window times, then runs action, but
    /// only when Result is 1.
    /// </summary>
    public void Web_Get_Gifticon(Action action)
    {
        string url = $"{address}/gifticon/{GlobalManager.UserId}";

        VoidDelegate del = (receiveJson) =>
        {
            var typeObj = new { Result = 0, Message = String.Empty, GifticonList = new List<Gifticon>(), StartTime = DateTime.MinValue, EndTime = DateTime.MinValue};

            var ret = JsonConvert.DeserializeAnonymousType(receiveJson, typeObj);

            if(ret.Result == 1)
            {
                GlobalManager.UserGifticonList = new List<Gifticon>(ret.GifticonList);
                GlobalManager.GifticonStartTime = ret.StartTime;
                GlobalManager.GifticonEndTime = ret.EndTime;

                if (action != null)
                    action();
            }
        };

        WebGet(url, del);
    }

    /// <summary>
    /// Stores the attendance reward list, the current day and the time from the server, then runs
    /// action.
    /// </summary>
    public void Web_Get_Attend(Action action)
    {
        string url = $"{address}/attend/{GlobalManager.UserId}";

        VoidDelegate del = (receiveJson) =>
        {
            var typeObj = new { Result = 0, Message = String.Empty, AtdList = new List<AttendData>(), Day = 0, Time = DateTime.MinValue };

            var ret = JsonConvert.DeserializeAnonymousType(receiveJson, typeObj);

            if (ret.Result == 1)
            {
                GlobalManager.atdList = new List<AttendData>(ret.AtdList);
                GlobalManager.atdDay = ret.Day;
                GlobalManager.atdTime = ret.Time;

                if (action != null)
                    action();
            }
        };

        WebGet(url, del);
    }

    public void Web_Post_Attend(Action action)
    {
        string url = $"{address}/attend";

        var param = new { UserId = GlobalManager.UserId };

        var bodyJsonString = JsonConvert.SerializeObject(param);

        VoidDelegate del = (receiveJson) =>
        {
            var typeObj = new { Result = 0, Message = String.Empty };
            var ret = JsonConvert.DeserializeAnonymousType(receiveJson, typeObj);
         
            if (ret.Result == 1)
            {                
                string popupText = "Please check your mail.";
                // action runs when the popup is confirmed, not when the reply arrives.
                PopupCreate.ConfirmPopup(Popup.BtnType.One, popupText, () => { action(); });
            }            
        };

        WebPost(url, bodyJsonString, del);
    }

    /// <summary>
    /// Fetches one page of other players' stages. Type 1 pages are cached in the recommend
    /// dictionary and type 2 pages in the update-date dictionary. action runs for any type once
    /// Result is 1.
    /// </summary>
    public void Web_Get_Stage_GetList(int type, int page, Action action = null)
    {
        string url = $"{address}/stage/GetList/{type}/{page}";

        VoidDelegate del = (receiveJson) =>
        {
            var typeObj = new { Result = 0, Message = String.Empty, StageList = new List<OtherUserStage>() };

            var ret = JsonConvert.DeserializeAnonymousType(receiveJson, typeObj);

            if (ret.Result == 1 && ret.StageList != null)
            {
                // 인기맵
                if (type == 1)
                {
                    // A page already cached is not overwritten, so fetching the same page again
                    // keeps the first result.
                    if (!GlobalManager.UserCustomMapRecommendDict.ContainsKey(page))
                    {
                        GlobalManager.UserCustomMapRecommendDict.Add(page, ret.StageList);
                    }                    
                }
                // 최신맵
                else if (type == 2)
                {
                    if (!GlobalManager.UserCustomMapUpdateDateDict.ContainsKey(page))
                    {
                        GlobalManager.UserCustomMapUpdateDateDict.Add(page, ret.StageList);
                    }                    
                }

                if (action != null)
                    action();
            }            
        };

        WebGet(url, del);
    }

    /// <summary>
    /// Loads another player's stage. IsFirst is stored as IsRecommendPossible, and the stage
    /// objects are written into UserFieldMap, replacing the player's own layout held there.
    /// </summary>
    public void Web_Get_Stage_GetOther(string stageid, Action action)
    {
        string url = $"{address}/stage/GetOther/{stageid}/{GlobalManager.UserId}";

        VoidDelegate del = (receiveJson) =>
        {
            var typeObj = new { Result = 0, Message = String.Empty, StageObjList = new List<StageObj>(), IsFirst = false };

            var ret = JsonConvert.DeserializeAnonymousType(receiveJson, typeObj);

            if (ret.Result == 1)
            {
                GlobalManager.IsRecommendPossible = ret.IsFirst;

                GlobalManager.UserCustomStageObjList = new List<StageObj>(ret.StageObjList);

                if (GlobalManager.UserCustomStageObjList != null)
                {
                    var fieldObjs = new List<FieldObject>();

                    var stageObjs = GlobalManager.UserCustomStageObjList;
                    if (stageObjs != null)
                    {
                        for (int i = 0; i < stageObjs.Count; i++)
                        {
                            var fieldobj = new FieldObject();

                            fieldobj.Num = stageObjs[i].Num;
                            fieldobj.X = stageObjs[i].X;
                            fieldobj.Y = stageObjs[i].Y;

                            fieldObjs.Add(fieldobj);
                        }

                        GlobalManager.UserFieldMap = new List<FieldObject>(fieldObjs);
                    }

                    if (action != null)
                        action();
                }
            }
        };

        WebGet(url, del);
    }

    public void Web_Get_Rank(int stageid)
    {
        string url = $"{address}/rank/{GlobalManager.UserId}/{stageid}";

        VoidDelegate del = (receiveJson) =>
        {
            var typeObj = new { Result = 0, Message = String.Empty, RankList = new List<RankList>() };

            var ret = JsonConvert.DeserializeAnonymousType(receiveJson, typeObj);

            if(ret.Result == 1)
            {
                // Remove followed by Add replaces the cached ranking for this stage with the
                // newest reply.
                if(GlobalManager.RankListByStage.ContainsKey(stageid))
                {
                    GlobalManager.RankListByStage.Remove(stageid);
                    GlobalManager.RankListByStage.Add(stageid, ret.RankList);
                }
                else
                {
                    GlobalManager.RankListByStage.Add(stageid, ret.RankList);
                }
            }
        };

        WebGet(url, del);
    }

    public void Web_Post_StageRecommend(Action action = null)
    {
        string url = $"{address}/stage/Recommend";

        // Reads CurrentCustomMapInfo.StageId, so a custom map must be selected before this is
        // called.
        var param = new { UserId = GlobalManager.UserId,  StageId = GlobalManager.CurrentCustomMapInfo.StageId};

        var bodyJsonString = JsonConvert.SerializeObject(param);

        VoidDelegate del = (receiveJson) =>
        {
            var typeObj = new { Result = 0, Message = String.Empty };
            var ret = JsonConvert.DeserializeAnonymousType(receiveJson, typeObj);

            if (ret.Result == 1)
            {
                if(action != null)
                    action();
            }
        };

        WebPost(url, bodyJsonString, del);
    }

    public void Web_Get_Ads(Action action = null)
    {
        string url = $"{address}/ads/{GlobalManager.UserId}";

        VoidDelegate del = (receiveJson) =>
        {
            var typeObj = new { Result = 0, Message = String.Empty, RewardCnt = 0, Time = DateTime.MinValue };

            var ret = JsonConvert.DeserializeAnonymousType(receiveJson, typeObj);

            if (ret.Result == 1)
            {
                Debug.Log("Web_Get_Ads : " + DateTime.Now);
                Debug.Log("response.Time : " + ret.Time);

                GlobalManager.AdsCount = ret.RewardCnt;
                // The next ad becomes available three minutes after the server time; a Time of
                // 12:00:00 gives 12:03:00. The cooldown is started only after both values are
                // stored.
                GlobalManager.adsTimer = ret.Time + TimeSpan.FromMinutes(3);
                MonoSingleton<GameTimeData>.Instance.StartAdsCoolTime();

                if (action != null)
                    action();
            }
        };

        WebGet(url, del);
    }

    public void Web_Post_Ads(Action action = null)
    {
        Debug.Log("Web_Post_Ads" + DateTime.Now);
        string url = $"{address}/ads";

        var param = new { UserId = GlobalManager.UserId };

        var bodyJsonString = JsonConvert.SerializeObject(param);

        VoidDelegate del = (receiveJson) =>
        {
            var typeObj = new { Result = 0, Message = String.Empty};

            var ret = JsonConvert.DeserializeAnonymousType(receiveJson, typeObj);

            if (ret.Result == 1)
            {
                // The refresh is itself asynchronous, so action runs before its reply arrives and
                // may still see the old AdsCount and adsTimer.
                Web_Get_Ads();

                if (action != null)
                    action();
            }          
        };

        WebPost(url, bodyJsonString, del);
    }

    public void Web_Post_Coupon(string code, Action action = null)
    {
        string url = $"{address}/coupon";

        var param = new { UserId = GlobalManager.UserId, Coupon = code };

        var bodyJsonString = JsonConvert.SerializeObject(param);

        VoidDelegate del = (receiveJson) =>
        {
            var typeObj = new { Result = 0, Message = String.Empty };

            var ret = JsonConvert.DeserializeAnonymousType(receiveJson, typeObj);

            if (ret.Result == 1)
            {
                string popupText = "Please check your mailbox!";
                // Checking for new mail waits until the popup is confirmed, but action below runs
                // straight away.
                PopupCreate.Common(Popup.BtnType.One, "Notice", popupText, () =>
                {
                    // 쿠폰 지급 우편 체크
                    GameObject manager = GameObject.Find("Manager");
                    if (manager != null)
                    {
                        var lobby = manager.GetComponent<LobbyManager>();
                        if (lobby != null)
                        {
                            lobby.mailManager.NewMailCheck();
                        }
                    }                   
                });

                if (action != null)
                    action();
            }
            else
            {
                // On failure the server's Message is shown as-is, and its button does nothing.
                string popupText = ret.Message;
                PopupCreate.Common(Popup.BtnType.One, "Notice", popupText, () =>
                {
                });
            }
        };

        WebPost(url, bodyJsonString, del);
    }

    public void Web_Post_SetBeadType(eItemType itemtype, Action action = null)
    {
        string url = $"{address}/user/SetBeadType";

        var param = new { UserId = GlobalManager.UserId, BeadType = (int)itemtype };

        var bodyJsonString = JsonConvert.SerializeObject(param);

        VoidDelegate del = (receiveJson) =>
        {
            var typeObj = new { Result = 0, Message = String.Empty };

            var ret = JsonConvert.DeserializeAnonymousType(receiveJson, typeObj);

            if (ret.Result == 1)
            {
                // The local bead type changes only after the server accepts the choice.
                GlobalManager.BeadType = itemtype;

                if (action != null)
                    action();
            }
        };

        WebPost(url, bodyJsonString, del);
    }
    #endregion

    #endregion

    #region WebSocket
    #endregion
}
