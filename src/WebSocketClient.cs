using Newtonsoft.Json;
using System.Collections;
using System.Text;
using UnityEngine;

public class WebSocketClient : MonoSingleton<WebSocketClient>
{
    private WebSocket socket = null;

    private bool canReconnect = true;
    public void Init(string url)
    {
        StringBuilder sb = new StringBuilder("ws://");
        sb.Append(url);
        sb.Append("/ws");

        // A second Init keeps the first socket, so a new url is ignored once a socket exists.
        if (null == socket)
        {
            socket = new WebSocket(new System.Uri(sb.ToString()));
        }

    }

    private void OnApplicationQuit()
    {
        socket.Close();
    }


    /// <summary>
    /// Checks every 2 seconds and connects while the socket is down, waiting for each connection to
    /// end before the next, until a ServerCheck or OtherDeviceConnected message clears canReconnect.
    /// </summary>
    public IEnumerator ConnectCor()
    {

        while (canReconnect)
        {
            if (!socket.IsConnected)
            {
                yield return StartCoroutine(Connect());
            }

            yield return new WaitForSeconds(2f);
        }
    }

    IEnumerator Connect()
    {

        Debug.Log("[WebSocket] Start Connect");

        yield return StartCoroutine(socket.Connect());

        // The user id is the first message sent on every new connection.
        SendUserId();
        while (true)
        {
            // A null reply is skipped and the loop keeps polling.
            string reply = socket.RecvString();
            if (reply != null)
            {

                //{"Type" : 1, "Message" : "test"}
                JsonMessage resultMsg = JsonConvert.DeserializeObject<JsonMessage>(reply);
                bool isQuit = false;
                switch (resultMsg.Type)
                {

                    case EMessageType.Notice:
                        PopupCreate.Common(Popup.BtnType.One, "Notice", resultMsg.Message);
                        break;
                    case EMessageType.ServerCheck:
                        // Clearing canReconnect makes ConnectCor exit after this connection
                        // closes, so no reconnect happens while the quit popup waits.
                        canReconnect = false;
                        isQuit = true;
                        PopupCreate.Common(Popup.BtnType.One, "Notice", resultMsg.Message,
                            new Popup.VoidDelegate(() =>
                            {
                                Application.Quit();
                            }));
                        break;
                    case EMessageType.OtherDeviceConnected:

                        canReconnect = false;
                        isQuit = true;
                        PopupCreate.Common(Popup.BtnType.One, "Notice", resultMsg.Message,
                            new Popup.VoidDelegate(() =>
                            {
                                Application.Quit();
                            }));
                        break;
                    default:
                        break;
                }

                if (isQuit)
                {
                    break;
                }
            }
            // An error or a dropped connection also ends the loop; the socket is then closed, and
            // ConnectCor tries again after two seconds while canReconnect holds.
            if (socket.error != null)
            {
                break;
            }
            if (!socket.IsConnected)
            {
                Debug.Log("[WebSocket] Disconnected");
                break;
            }
            // yield return 0 waits one frame, like yield return null.
            yield return 0;
        }


        socket.Close();
    }

    private void SendUserId()
    {
        JsonMessage msg = new JsonMessage
        {
            Type = EMessageType.UserId,
            Message = GlobalManager.UserId.ToString()
        };
        string jsonData = JsonConvert.SerializeObject(msg);

        socket.SendString(jsonData);
    }

    /// <summary>
    /// Serialised by default as numbers, so reordering members changes what goes over the wire.
    /// </summary>
    private enum EMessageType
    {
        None,
        Notice,
        ServerCheck,
        OtherDeviceConnected,
        UserId
    }

    private class JsonMessage
    {
        public EMessageType Type
        {
            get;
            set;
        }

        public string Message
        {
            get;
            set;
        }
    }
}
