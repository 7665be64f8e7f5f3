using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

/// <summary>
/// Singleton that Unity IAP calls back through IStoreListener: OnInitialized or OnInitializeFailed
/// after setup, then ProcessPurchase or OnPurchaseFailed for each purchase.
/// </summary>
public class IAPManager : MonoSingleton<IAPManager>, IStoreListener
{
    // 유니티 결제 스토어 설정 객체
    static IStoreController m_StoreController;

    // 결제 확장 같은데 정확히 잘 모름 ㅜㅜ
    static IExtensionProvider m_StoreExtensionProvider;

    // 상품 아이디 등록 ( 나중에 구글 플레이에서 설정할때 이 아이디 넣어줌 )
    private const string TestProduct = "testproduct";

    private const string productId1 = "cash1";
    private const string productId2 = "cash2";
    private const string productId3 = "cash3";
    private const string productId4 = "cash4";
    private const string productId5 = "cash5";

    public CrossPlatformValidator validator = null;

    private int iTemNo;
    private bool isInit = false;

    public void Init()
    {
        if (isInit)
        {
            return;
        }
        // Initialization is asynchronous, so until OnInitialized stores the controller, each call
        // here starts another initialization.
        if (m_StoreController == null)
            InitPurchasing();
    }
    public void InitPurchasing()
    {
        if(IsInitalized())
            return;

        // The validator checks receipt signatures against the tangle data and the app identifier.
        // Receipts that fail throw IAPSecurityException in ProcessPurchase.
        validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // Each id must match the product id set in the Google Play console. Consumable means the
        // same product can be bought again after each purchase is completed.
        builder.AddProduct(TestProduct, ProductType.Consumable, new IDs
        {
            {  TestProduct, GooglePlay.Name},
        });

        builder.AddProduct(productId1, ProductType.Consumable, new IDs
        {
            { productId1, GooglePlay.Name},
        });

        builder.AddProduct(productId2, ProductType.Consumable, new IDs
        {
            { productId2, GooglePlay.Name},
        });

        builder.AddProduct(productId3, ProductType.Consumable, new IDs
        {
            { productId3, GooglePlay.Name},
        });

        builder.AddProduct(productId4, ProductType.Consumable, new IDs
        {
            { productId4, GooglePlay.Name},
        });

        builder.AddProduct(productId5, ProductType.Consumable, new IDs
        {
            { productId5, GooglePlay.Name},
        });
        // The result does not arrive on this call. It comes later through OnInitialized or
        // OnInitializeFailed on this listener.
        UnityPurchasing.Initialize(this, builder); //IAP 서비스 초기화
        Debug.Log("iap init");
    }

    private bool IsInitalized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null; // 초기화 확인
    }

    public void BuyProductCash( string productid ) //해당 상품이름(productid)을 넣어주면 구매 가능한 기능
    {
        BuyProductID(productid);
    }

    private void BuyProductID(string productid) // 상품 구매하는 함수 상품 등록된거 구매하는거임
    {
        // A purchase requested before initialization finishes is only logged. It is not queued for
        // later.
        if (IsInitalized()) //초기화 되어 있는 상태(되어있지 않으면 할 필요가 없겠지...)
        {
            // store controller 에 상품을 집어 넣어준다.
            Product product = m_StoreController.products.WithID(productid);

            // WithID gives null for any id not registered in InitPurchasing, so such ids end up in
            // this branch.
            if(product != null && product.availableToPurchase)
            {
                // 이 구문을 통해 유니티 결제에 상품을 집어 넣는것이다.
                m_StoreController.InitiatePurchase(product);
                Debug.Log("여까지성공");
            }
            else
            {
                Debug.Log("ㄴㄴ");
            }
        }
        else
        {
            Debug.Log("ㄴㄴ2");
        }
    }

    //구글 스토어와 초기화가 끝낫을 경우
    public void OnInitialized(IStoreController controller, IExtensionProvider extension)
    {
        m_StoreController = controller;
        m_StoreExtensionProvider = extension;

    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("Call <OnInitializeFailed> : " + error);
    }

    // 내부의 코드에의해 값이 바뀌기떄문에 해당 코드가 실패하면 해당 로그를 보고 에러를 찾을 수 있다
    public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
    {
        // Logs a number for each reason, 1 to 8 in the order of the cases. Any reason not listed
        // logs nothing.
        switch (p)
        {
            case PurchaseFailureReason.PurchasingUnavailable:
                Debug.Log(1);
                break;
            case PurchaseFailureReason.ExistingPurchasePending:
                Debug.Log(2);
                break;
            case PurchaseFailureReason.ProductUnavailable:
                Debug.Log(3);
                break;
            case PurchaseFailureReason.SignatureInvalid:
                Debug.Log(4);
                break;
            case PurchaseFailureReason.UserCancelled:
                Debug.Log(5);
                break;
            case PurchaseFailureReason.PaymentDeclined:
                Debug.Log(6);
                break;
            case PurchaseFailureReason.DuplicateTransaction:
                Debug.Log(7);
                break;
            case PurchaseFailureReason.Unknown:
                Debug.Log(8);
                break;
        }
    }

    // 해당 코드가 실패하지 않으면 이 코드가 실행되며 여기가 실제로 결제 되는 코드라 생각된다.
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        Debug.Log("ProcessPurchase call!");
        try
        {
            // With no validator, nothing is sent to the server, yet the purchase is still returned
            // as Complete below.
            if (validator != null)
            {
                //컨슘 상품만 유효하다
                var result = validator.Validate(args.purchasedProduct.receipt);
                int ii = 0;
                // 영수증 파싱 (Google Play Store 의 경우 JSON 형태의 데이터가 들어옴)
                foreach (IPurchaseReceipt productReceipt in result)
                {
                    Debug.Log("foreach" + ii.ToString());
                    ii++;
                    // Only Google Play receipts reach the server. Receipts of any other type are
                    // iterated and skipped.
                    GooglePlayReceipt google = productReceipt as GooglePlayReceipt;

                    if (null != google)
                    {
                        Debug.Log("구매성공 " + google.productID);

                        // 구매 성공 확인을 서버에 전달
                        MonoSingleton<WebApi>.Instance.Web_Post_StoreIAP(google.productID, google.purchaseToken);
                    }
                }
            }
            else
            {
                Debug.Log("validator == null");
            }
        }
        catch (IAPSecurityException)
        {
            // The transaction is still returned as Complete, so the store will not deliver it to
            // ProcessPurchase again.
            Debug.Log("뭔가잘못됨");
        }

        // 결제 제품 정보 보류 중인 모든 트랜잭션을 완료하려면 성공으로 값을 출력하고
        // 현재 구입한 상품에 대해 다시 ProcessPurchase 단계를 수행한다고 알리려면 보류중으로 출력한다.
        return PurchaseProcessingResult.Complete;
    }
}
