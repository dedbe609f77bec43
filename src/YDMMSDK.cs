/*
 * Bridges payment to the Android activity. pay stores the goods and order ids in static fields so
 * the result callbacks can build their own message for JMFUtils.payBackResult, with code 0 for
 * success and 1 for failure. The callbacks can also trigger a re-login and forward a pause flag.
 */
using System;
using UnityEngine;

public class YDMMSDK : MonoBehaviour
{

    private string SessionId;
    private static string oId= null;
    public static event Action<ActionResult> paySuccessed;
    public static event Action<ActionResult> payFailed;
    private static string propId;
    private static YDMMSDK _instance;
    public static YDMMSDK Instance
    {
        get
        {
            // ReferenceEquals bypasses UnityEngine.Object's == override, so only a true null
            // reference creates the instance.
            if (ReferenceEquals(_instance, null))
            {
                _instance = new YDMMSDK();
            }
            return _instance;
        }
    }
    public void pay(string total, string orderId, string goodsId)
    {

        // These statics outlive the call and are read by the callbacks; a newer pay call
        // overwrites them.
        propId = goodsId;
        oId = orderId;
        SessionId = GameSetting.Instance.Pid;
        Debug.Log("1:" + oId + "  2:" + total + "  3:" + goodsId);
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                // The Java "pay" method receives the session id from GameSetting.Instance.Pid, the
                // total and the goods id. The order id is kept only on this side.
                jo.Call("pay", SessionId, total, goodsId);
            }
        }
    }
    //支付成功后的回调
    private void MMpayonSuccess(string msg)
    {
        // The incoming msg is discarded and rebuilt as a fixed first field, then propId and oId
        // separated by '|'.
        msg = "233333"+ "|"+propId+"|"+oId;
        Debug.Log(msg);
        JMFUtils.payBackResult(0, msg);
    }

    //支付失败后的回调
    private void MMpayonFailed(string msg)
    {
        // The failure message is built as oId|propId|1, in a different field order from the
        // success message.
        msg = oId + "|" + propId + "|1";
        Debug.Log("payonFail=" + msg);
        JMFUtils.payBackResult( 1, msg);
    }
    
    private void MMReLogin(string yy)
    {
        JMFUtils.loginMgr.reLogin();
     }
    public void ispause(bool flag)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                // Forwards the flag unchanged to the Java "ispause" method on the current
                // activity.
                jo.Call("ispause", flag);
            }
        }
    }


}
