/*
 * Sends payment and exit requests to the Android activity and turns the activity's payment results
 * into status codes for JMFUtils.payBackResult.
 */
using UnityEngine;
using System;

public class MiSDK : MonoBehaviour
{
    #region Fields

 
	private static MiSDK _instance = null;
	public static event Action<ActionResult> paySuccessed;
	public static event Action<ActionResult> payFailed;


    #endregion
	void Start(){
		// Keeps the screen awake while this component is running.
		Screen.sleepTimeout = UnityEngine.SleepTimeout.NeverSleep;
	}

    // 单例
    public static MiSDK Instance
    {
        get {
            if (ReferenceEquals(_instance, null))
            {
                _instance = new MiSDK();
            }
            return _instance;
        }
    }



  // 提交支付接口
	public void pay(string Billing,string orderId,string goodsId)
    {
        Debug.Log("  2monwy:" + Billing + "  3goodsId:" + goodsId + "   4orderId:" + orderId);
        // The value gets a fixed "kx" prefix before crossing to Java, so "600" arrives as "kx600".
        // The log line above shows the unprefixed value.
        Billing = "kx" + Billing;
    using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
    {
        using (AndroidJavaObject CurrentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
        {
            // Java receives goodsId before orderId, the reverse of this method's parameter order.
            CurrentActivity.Call("pay", new object[] { Billing, goodsId, orderId });
        }
    }
             
	}
 
	void MipayonSuccess(string msg){
		UnityEngine.Debug.Log("payback1"+msg);
        // Success reports 0 and failure reports 1, each with the raw message.
        JMFUtils.payBackResult(0, msg);
	}
	
	void MipayonFailed(string msg){
		UnityEngine.Debug.Log("payback2"+msg);
		JMFUtils.payBackResult(1,msg);
	}
	

    /**直接需要显示官方界面对话框，这个接口由cp底层开发。	安卓下退出游戏需要后台进程
     */
	public void exit(){ using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
    {
        using (AndroidJavaObject CurrentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
        {
            CurrentActivity.Call("Exit", new object[] { });
        }
    }
    }
}
