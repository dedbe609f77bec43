/*
 * Sends payment and exit requests to the Android activity and rebuilds the payment result string
 * on the C# side from the values given to pay.
 */
using UnityEngine;
using System;

public class QQSDK : MonoBehaviour
{
    #region Fields
    private static string retMsg;
	private static QQSDK _instance = null;
	public static event Action<ActionResult> paySuccessed;
	public static event Action<ActionResult> payFailed;
	#endregion
	void Start(){
		Screen.sleepTimeout =UnityEngine.SleepTimeout.NeverSleep;
	}
  
    // 单例方法
    public static QQSDK Instance
    {
        get {
            if (ReferenceEquals(_instance, null))
            {
                _instance = new QQSDK();
            }
            return _instance;
        }
    }

    // 提交支付接口
	public void pay(string name,int price,int goodsId, string remark) {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject CurrentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                // retMsg is set before the Java call so the result handlers can report it; goodsId
                // 12 with remark "r" gives "12|r".
                retMsg = goodsId.ToString() + "|" + remark;
                CurrentActivity.Call("pay", new object[] { name, price, goodsId, remark });
            }
        }
    }

    void QQpayonSuccess(string msg)
    {
        // The SDK message is ignored. Success prefixes 0, giving "0|12|r", and failure below
        // prefixes 1, giving "1|12|r".
        retMsg = "0|" + retMsg;
        UnityEngine.Debug.Log("payback1" + retMsg);
        JMFUtils.payBackResult(0, retMsg);
    }

    void QQpayonFailed(string msg)
    {
        retMsg = "1|" + retMsg;
        UnityEngine.Debug.Log("payback2" + retMsg);
        JMFUtils.payBackResult(1, retMsg);
    }
    // 退出方法
	public void exit(){ using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
    {
        using (AndroidJavaObject CurrentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
        {
            CurrentActivity.Call("Exit", new object[] { });
        }
    }
    }
}
