/*
 * Forwards a payment request to the Android activity's "callRequest" method. Its callbacks pass
 * the native message unchanged to JMFUtils.payBackResult, with 0 for success and 1 for failure.
 */
using System;
using UnityEngine;

public class ZCSDK : MonoBehaviour
{
	
	public static event Action<ActionResult> paySuccessed;
	
	public static event Action<ActionResult> payFailed;
	
	private static ZCSDK _instance = null;
	
    public static ZCSDK Instance
    {
        get
        {
            if (ReferenceEquals(_instance, null)) 
			{
				_instance = new ZCSDK();
            }
            return _instance;
        }
    }

    public void pay(string gmccId, string orderId, string goodsId)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                // Note the argument order on the Java side: gmccId, goodsId, then orderId.
                jo.Call("callRequest", gmccId, goodsId, orderId);
            }
        }
    }
    //支付成功后的回调
    private void ZCpayonSuccess(string msg)
    {
        JMFUtils.payBackResult( 0, msg);
    }

    //支付失败后的回调
    private void ZCpayonFailed(string msg)
    {
       
        JMFUtils.payBackResult( 1, msg);
    }
  
}
