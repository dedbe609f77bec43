/*
 * Bridges login, payment and exit to an Android activity through Unity's Java interop and routes
 * the string results back into the game. Login and MMYexit call the activity directly, and pay
 * adds the session value from GameSetting. The private handlers report payment status to
 * JMFUtils.payBackResult or trigger a fresh login.
 */
using UnityEngine;
using System;

public class MMYSDK : MonoBehaviour
{
    #region Fields

    private string SessionId;
    public static event Action<ActionResult> paySuccessed;
    public static event Action<ActionResult> payFailed;

 

    private static MMYSDK _instance;

    // 单例
    public static MMYSDK Instance
    {
        get {
            if (ReferenceEquals(_instance, null))
            {
                _instance = new MMYSDK();
            }
            return _instance;
        }
    }

    #endregion

    // 登录
    public void Login(string customparams)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject CurrentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                // The custom parameter string goes through unchanged, and nothing is returned to
                // C#.
                CurrentActivity.Call("Login", new object[] { customparams });
            }
        }
    }

    //退出
    public void MMYexit()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject CurrentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                // Calls the activity's finish, which closes the Android activity. Nothing on the
                // C# side is released here.
                CurrentActivity.Call("finish",new object[] { });
            }
        }
    }

    // CP自己的支付界面
	public void pay(string unitName,string total,string goodsId) {
        // Pid must already be set by a server login. total is passed as the string it was given,
        // so "6" arrives as "6".
        SessionId = GameSetting.Instance.Pid;
        Debug.Log("1:" + unitName + "  2:" + total + "  3:" + goodsId );
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject CurrentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                CurrentActivity.Call("pay", new object[] { SessionId, unitName, total ,goodsId });
            }
        }
    }

    void MMYpayonSuccess(string msg)
    {
        UnityEngine.Debug.Log("payonSuccess=" + msg);
        // Code 0 means success and 1 means failure; the message is forwarded untouched in both
        // handlers.
        JMFUtils.payBackResult(0, msg);
    }
    
    void MMYpayonFailed(string msg)
    {
        UnityEngine.Debug.Log("payonFail=" + msg);
        JMFUtils.payBackResult(1, msg);
    }

	// 重新登录回调
	void MMYReLogin(string yy) {
		// Ignores its argument and restarts the login through loginMgr.
		JMFUtils.loginMgr.reLogin();
     }    
    	
}
