/*
 * Starts a payment through the Android activity. When the result comes back, it builds the result
 * string from the order and goods ids saved at payment time.
 */
using UnityEngine;
using System;

public class UnicomSDK : MonoBehaviour
{
   #region Fields
    private static string OrderId = null;
    private static string GoodsId;

    public static event Action<ActionResult> paySuccessed;
    public static event Action<ActionResult> payFailed;
  
    private static UnicomSDK _instance;

    // 单例
    public static UnicomSDK Instance
    {
        get {
            if (ReferenceEquals(_instance, null))
            {
                _instance = new UnicomSDK();
            }
            return _instance;
        }
    }

    #endregion

    // 提交支付接口
	public void pay(string code,string orderId,string goodsId){
		// Kept in statics because the result handlers ignore the SDK message and need these ids.
		OrderId=orderId;
		GoodsId=goodsId;
        Debug.Log(code+"  "+orderId+"  "+goodsId);
    using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
    {
        using (AndroidJavaObject CurrentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
        {
            CurrentActivity.Call("pay", new object[] { code, orderId, goodsId});
        }
    }
    }

    #region Unicom Callback Methods
    void onUnicomPaySuccess(string msg)
    {
		// Success gives "0|goodsId|orderId", for example "0|101|A7". Failure below puts the order
		// id first and 1 last, as in "A7|101|1".
		msg="0|"+GoodsId+"|"+OrderId;
        JMFUtils.payBackResult(0, msg);
    }

    void onUnicomPayFailed(string msg)
    {
		msg=OrderId+"|"+GoodsId+"|1";
        JMFUtils.payBackResult(1, msg);
    }

	
	
    #endregion
}
