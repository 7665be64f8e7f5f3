// Stand-ins for the plugins the game calls: Google Play Games sign-in, Unity IAP (a billing
// stand-in that answers unpaid), Unity Ads, the WebSocket client, the web view and the log viewer
// (Reporter), plus the namespaces the game only imports.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        public static ISocialPlatform Active;
        /// <summary>
        /// Active stays null until PlayGamesPlatform.Activate sets it, so localUser throws a
        /// NullReferenceException before then; Unity's Social.Active has a default platform.
        /// </summary>
        public static ILocalUser localUser => Active.localUser;
    }
}

namespace GooglePlayGames.BasicApi
{
    public enum ResponseStatus { Success = 1, SuccessWithStale = 2, LicenseCheckFailed = -1, InternalError = -2, NotAuthorized = -3, VersionUpdateRequired = -4, Timeout = -5 }
}

namespace GooglePlayGames
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            /// <summary>
            /// Each builder method ignores its arguments and records nothing, and Build gives an
            /// empty configuration; the plugin's builder keeps these settings.
            /// </summary>
            public Builder RequestIdToken() => this;
            public Builder RequestServerAuthCode(bool forceRefresh) => this;
            public Builder AddOauthScope(string scope) => this;
            public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration();
        }
    }

    public class PlayGamesUserProfile
    {
        protected PlayGamesUserProfile(string displayName, string playerId, string avatarUrl) { }
    }

    /// <summary>
    /// Sign-in stand-in: signing in as PlayerId succeeds and hands a fresh one-time server auth code
    /// that carries the player ("PlayerId:random"), unless SignInFails is set (the failure path).
    /// The player's picture is served by the server on this machine (PINBALL_SERVER).
    /// </summary>
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        public static bool DebugLogEnabled;
        public static bool SignInFails;
        public static string PlayerId = "player1";
        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();
        bool authenticated;

        public ILocalUser localUser => this;

        /// <summary>
        /// The configuration is ignored in this stub.
        /// </summary>
        public static void InitializeInstance(PlayGamesClientConfiguration config) { }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public void Authenticate(Action<bool> callback)
        {
            authenticated = !SignInFails;
            // The callback runs at once, inside Authenticate, whereas the plugin answers only
            // after the sign-in has finished.
            callback(authenticated);
        }

        public void GetAnotherServerAuthCode(bool reAuthenticateIfNeeded, Action<string> callback)
            => callback(authenticated ? PlayerId + ":" + Guid.NewGuid().ToString("N") : null);

        public string GetUserImageUrl()
            => authenticated ? "http://" + (Environment.GetEnvironmentVariable("PINBALL_SERVER") ?? "127.0.0.1:5005") + "/avatar/" + PlayerId + ".png" : null;

        public bool IsAuthenticated() => authenticated;
        public void SignOut() => authenticated = false;
    }
}

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

    public static class GooglePlay { public const string Name = "GooglePlay"; }

    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        readonly Dictionary<string, string> ids = new Dictionary<string, string>();
        public void Add(string id, string store) => ids[store] = id;
        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() => ids.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => ids.GetEnumerator();
    }

    public interface IPurchasingModule { }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal readonly List<Product> products = new List<Product>();
        public static ConfigurationBuilder Instance(IPurchasingModule module) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            // Only the id is kept: the product type and the store IDs are ignored, unlike Unity
            // IAP, which uses them.
            products.Add(new Product(id));
            return this;
        }
    }

    public class Product
    {
        internal Product(string id) => this.id = id;
        internal readonly string id;
        /// <summary>
        /// Always true in this stub, whatever the store says.
        /// </summary>
        public bool availableToPurchase => true;
        public string receipt { get; internal set; }
    }

    public class ProductCollection
    {
        internal readonly List<Product> all;
        internal ProductCollection(List<Product> all) => this.all = all;
        public Product WithID(string id) => all.FirstOrDefault(p => p.id == id);
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product p) => purchasedProduct = p;
        public Product purchasedProduct { get; }
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IExtensionProvider { }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    /// <summary>
    /// The billing stand-in. It answers every purchase unpaid (PaymentDeclined); only Pay, called
    /// by a test itself, completes one: it issues a receipt with the test's purchase token and hands
    /// it to the game (the server pays only for a token that the test has marked paid there).
    /// </summary>
    public static class UnityPurchasing
    {
        static IStoreListener listener;
        static Store store;
        internal static readonly HashSet<string> issuedTokens = new HashSet<string>();

        public static void Initialize(IStoreListener storeListener, ConfigurationBuilder builder)
        {
            listener = storeListener;
            store = new Store(new ProductCollection(builder.products));
            // OnInitialized is called at once, inside Initialize, and OnInitializeFailed is never
            // called; Unity IAP reports the outcome later, asynchronously.
            listener.OnInitialized(store, store);
        }

        /// <summary>Completes a payment for the product: only a test calls this.</summary>
        public static PurchaseProcessingResult Pay(string productId, string token)
        {
            Product p = store.products.WithID(productId);
            issuedTokens.Add(token);
            p.receipt = Newtonsoft.Json.JsonConvert.SerializeObject(new { Store = GooglePlay.Name, TransactionID = token, Payload = new { productId, purchaseToken = token } });
            return listener.ProcessPurchase(new PurchaseEventArgs(p));
        }

        class Store : IStoreController, IExtensionProvider
        {
            public Store(ProductCollection products) => this.products = products;
            public ProductCollection products { get; }
            public void InitiatePurchase(Product product) => listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
        }
    }
}

namespace UnityEngine.Purchasing.Security
{
    public interface IPurchaseReceipt { }

    public class GooglePlayReceipt : IPurchaseReceipt
    {
        public string productID { get; internal set; }
        public string purchaseToken { get; internal set; }
    }

    public class IAPSecurityException : Exception
    {
        public IAPSecurityException(string message) : base(message) { }
    }

    /// <summary>Generated key holder; the stand-in carries no key.</summary>
    public static class GooglePlayTangle { public static byte[] Data() => new byte[0]; }
    public static class AppleTangle { public static byte[] Data() => new byte[0]; }

    /// <summary>Accepts only receipts the billing stand-in issued; anything else is refused.</summary>
    public class CrossPlatformValidator
    {
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId) { }

        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            try
            {
                var r = Newtonsoft.Json.Linq.JObject.Parse(unityIAPReceipt ?? "");
                string token = (string)r["Payload"]["purchaseToken"];
                if (token != null && UnityPurchasing.issuedTokens.Contains(token))
                    return new IPurchaseReceipt[] { new GooglePlayReceipt { productID = (string)r["Payload"]["productId"], purchaseToken = token } };
            }
            catch (Newtonsoft.Json.JsonException) { }
            throw new IAPSecurityException("Invalid receipt");
        }
    }
}

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    /// <summary>Ads stand-in: ready once initialised (a test may take that back); Show reports nextResult (Finished unless set) once the ad has played, a frame later.</summary>
    public static class Advertisement
    {
        public static bool initialized;
        public static ShowResult nextResult = ShowResult.Finished;

        /// <summary>
        /// The game id is ignored, and a single call is enough to be ready for every placement.
        /// </summary>
        public static void Initialize(string gameId) => initialized = true;
        public static bool IsReady(string placementId) => initialized;

        public static void Show(string placementId, ShowOptions options)
        {
            ShowResult result = nextResult;
            // The placement id is ignored, and the initialized flag is not checked here:
            // nextResult is reported even before Initialize has been called.
            PlayerLoop.NextFrame(() => options?.resultCallback?.Invoke(result));
        }
    }
}

namespace UnityEngine.UI
{
    /// <summary>Only imported by the game.</summary>
    public static class Imported { }
}
namespace DG.Tweening
{
    /// <summary>Only imported by the game.</summary>
    public static class Imported { }
}
namespace Animancer
{
    /// <summary>Only imported by the game.</summary>
    public static class Imported { }
}
namespace DanielLochner.Assets.SimpleScrollSnap
{
    /// <summary>Only imported by the game.</summary>
    public static class Imported { }
}

/// <summary>WebSocket client over System.Net.WebSockets: connect in a coroutine, text in and out.</summary>
public class WebSocket
{
    readonly Uri uri;
    ClientWebSocket socket;
    readonly ConcurrentQueue<string> received = new ConcurrentQueue<string>();
    public string error;

    public WebSocket(Uri url) => uri = url;

    public bool IsConnected => socket != null && socket.State == WebSocketState.Open;

    public IEnumerator Connect()
    {
        socket?.Dispose();
        socket = new ClientWebSocket();
        error = null;
        Task connect = socket.ConnectAsync(uri, CancellationToken.None);
        while (!connect.IsCompleted) yield return null;
        if (connect.IsFaulted) { error = connect.Exception.InnerException.Message; yield break; }
        _ = Receive(socket);
    }

    async Task Receive(ClientWebSocket s)
    {
        var buffer = new byte[8192];
        try
        {
            while (s.State == WebSocketState.Open)
            {
                var text = new StringBuilder();
                WebSocketReceiveResult r;
                do
                {
                    r = await s.ReceiveAsync(buffer, CancellationToken.None);
                    text.Append(Encoding.UTF8.GetString(buffer, 0, r.Count));
                } while (!r.EndOfMessage);
                if (r.MessageType == WebSocketMessageType.Close) break;
                received.Enqueue(text.ToString());
            }
        }
        catch (Exception ex) { error = ex.Message; }
    }

    public void SendString(string str)
    {
        if (IsConnected) socket.SendAsync(Encoding.UTF8.GetBytes(str), WebSocketMessageType.Text, true, CancellationToken.None).Wait();
    }

    public string RecvString() => received.TryDequeue(out var s) ? s : null;

    public void Close()
    {
        if (IsConnected) socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None).Wait(1000);
    }
}

/// <summary>Web view stand-in: records what it is told and loads nothing.</summary>
public class WebViewObject : MonoBehaviour
{
    Action<string> onMessage, onError, onLoaded;
    public bool visible;
    public string url;

    public void Init(Action<string> cb, bool transparent, string ua, Action<string> err, Action<string> ld, bool enableWKWebView)
    {
        onMessage = cb;
        onError = err;
        onLoaded = ld;
    }

    /// <summary>
    /// Margins are ignored and not recorded.
    /// </summary>
    public void SetMargins(int left, int top, int right, int bottom) { }
    public void SetVisibility(bool v) => visible = v;
    public void LoadURL(string u) => url = u;

    /// <summary>A message from the page's script.</summary>
    public void CallFromJS(string message) => onMessage?.Invoke(message);
}

/// <summary>Log viewer stand-in: OnGUIDraw shows the latest Debug.Log lines; it keeps itself for the whole session.</summary>
public class Reporter : MonoBehaviour
{
    public string shownText = "";

    void Awake() => DontDestroyOnLoad(gameObject);

    public void OnGUIDraw()
    {
        lock (UnityEngine.Debug.lines) shownText = string.Join("\n", UnityEngine.Debug.lines.Skip(Math.Max(0, UnityEngine.Debug.lines.Count - 20)));
    }
}
