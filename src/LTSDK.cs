/*
 * Wraps an Android payment and exit bridge: pay and exit call methods on Unity's current activity.
 * The string handlers forward payment results to JMFUtils.payBackResult (0 for success, 1 for
 * failure) or ask loginMgr to log in again.
 */
using UnityEngine;
using System;

public class LTSDK : MonoBehaviour
{
    private string SessionId;
    #region Fields

	private static LTSDK _instance = null;
	public static event Action<ActionResult> paySuccessed;
	public static event Action<ActionResult> payFailed;

	#endregion

	void Start(){
		// Keeps the screen from dimming. Unity calls Start only for a component that is attached
		// and active in a scene.
		Screen.sleepTimeout =UnityEngine.SleepTimeout.NeverSleep;
	}
  
    // 单例
    public static LTSDK Instance
    {
        get
        {
            if (ReferenceEquals(_instance, null))
            {
                _instance = new LTSDK();
            }
            return _instance;
        }
    }

 // 提交支付接口
	public void pay(string Billing,string orderId,string goodsId){
        // GameSetting's Pid is sent as the session value, so a server login must have set it
        // first. Java receives goodsId before orderId, the reverse of this method's parameter
        // order.
        SessionId = GameSetting.Instance.Pid;
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject CurrentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                CurrentActivity.Call("pay", new object[] { SessionId, Billing, goodsId, orderId});
            }
        }
	}

	void LTpayonSuccess(string msg){
		UnityEngine.Debug.Log ("pay1:" + msg);
		JMFUtils.payBackResult (0, msg);
    }

	void LTpayonFailed(string msg){
		UnityEngine.Debug.Log ("pay2:" + msg);
		JMFUtils.payBackResult (1,  msg);

    }

    // 乐玩登录回掉
	void LTReLogin(string yy) {
		// The string argument is ignored; any call restarts the login through loginMgr.
		JMFUtils.loginMgr.reLogin();
     }
    
	// 退出接口
	public void exit(){
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject CurrentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                CurrentActivity.Call("exitGame", new object[] { });
            }
        }
    }
}
