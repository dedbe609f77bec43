/*
 * Sends a payment request with a long amount to the Android activity and forwards the payment
 * result strings to JMFUtils.payBackResult.
 */
using UnityEngine;
using System;

public class WDJSDK : MonoBehaviour
{
    #region Fields

	public static event Action<ActionResult> paySuccessed;
	public static event Action<ActionResult> payFailed;

    private static WDJSDK _instance;

    // 单例WDJSDK
    public static WDJSDK Instance
    {
        get { if (ReferenceEquals(_instance, null))
        {
            _instance = new WDJSDK();
        }
        return _instance; }
    }

    #endregion

    // 提交支付接口
	public void pay(string unitName,long total,string goodsId) {
        // total stays a long, so Java receives a long value.
        Debug.Log("1:"+unitName+"  2:"+total+"  3:"+goodsId );
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject CurrentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                //title为物品名称单位为人名币元不能用中文括号价格为0（非支付模式免费）
                CurrentActivity.Call("pay",new object[]{unitName,total,goodsId});  
            }
        }
    }

    // 方法名按照已和wdj对接的方法名进行命名
    void WdjpayonSuccess(string msg)
    {
        UnityEngine.Debug.Log("payonSuccess=" + msg);
        // The message is logged twice, through Debug.Log and through print, before being forwarded
        // with code 0.
        UnityEngine.MonoBehaviour.print("payonSuccess=   " + msg);
        JMFUtils.payBackResult(0, msg);
    }

    void WdjpayonFailed(string msg)
    {
        UnityEngine.Debug.Log("payonFail=" + msg);
        // Failure uses code 1 with the message unchanged.
        JMFUtils.payBackResult(1, msg);
    }
}
