/*
 * Coupon entry popup. On OK it strips line breaks from the typed code, upper-cases it, posts it
 * through WebApi with no callback, and then destroys itself.
 */
using UnityEngine;

public class CouponPopup : MonoBehaviour {

    public UIInput input;
    public UIButton btnOk;
	public void Init(System.Action del = null)
    {
        EventDelegate.Add(btnOk.onClick, Click_Ok);
    }

    void Click_Ok()
    {
        string value = input.value;
        //remove enter string
        value = value.Replace("\r", string.Empty);
        value = value.Replace("\n", string.Empty);
        value = value.ToUpper();
        MonoSingleton<WebApi>.Instance.Web_Post_Coupon(value, null);

        Destroy(gameObject);
    }
}
