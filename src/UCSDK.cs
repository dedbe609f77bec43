/*
 * Bridges payment to an Android activity, sending GameSetting's session value along with the order
 * data. It maps the returned result strings to status codes or a fresh login.
 */
using UnityEngine;
using System;

public class UCSDK : MonoBehaviour
{
    #region Fields
    private string SessionId;

    public static event Action<ActionResult> paySuccessed;
    public static event Action<ActionResult> payFailed;
 
    private static UCSDK _instance;

    // 单例
    public static UCSDK Instance
    {
        get { if (ReferenceEquals(_instance, null))
        {
            _instance = new UCSDK();
        }
        return _instance;
        }
    }

    #endregion

    // 提交支付接口
	public void pay(string unitName, string total, string goodsId) {
        // Pid must be set by a server login before paying, because it is sent as the first Java
        // argument.
        SessionId = GameSetting.Instance.Pid;
        Debug.Log("1:" + unitName + "  2:" + total + "  3:" + goodsId +"   4:<"+SessionId+">");
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
            using (AndroidJavaObject CurrentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity")) {
                CurrentActivity.Call("pay", new object[] { SessionId, unitName, total ,goodsId });
            }
        }
    }

    void UCpayonSuccess(string msg)
    {
        UnityEngine.Debug.Log("payonSuccess=" + msg);
        // Code 0 means success and 1 means failure; the message is unchanged.
        JMFUtils.payBackResult(0, msg);
    }
    
    void UCpayonFailed(string msg)
    {
        UnityEngine.Debug.Log("payonFail=" + msg);
        JMFUtils.payBackResult(1, msg);
    }

    // UC退出账户回调
	void UCReLogin(string yy) {
		// Ignores its argument and restarts the login.
		JMFUtils.loginMgr.reLogin();
     }    
    	
}
