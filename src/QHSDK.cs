/*
 * Runs login and payment for one Android SDK bridge and ties both to the game server. QHLogin asks
 * the activity to log in, and the string that QHLoginSuccess receives is sent to the server as a
 * token. The server either only fetches the SDK user id (getQH_UserID) or performs a full game
 * login (QHLoginCallback), which picks the sync direction from an id list kept by
 * LoginFlagWriteRead. The static QHUserId, oId and propId carry values from those steps into later
 * payment calls and result handlers, so pay must run before its result arrives.
 */
using UnityEngine;
using System;

public class QHSDK : MonoBehaviour
{
    #region Fields
    /// <summary>
    /// These statics are shared across instances. QHUserId is set by either server reply and read
    /// by setUserId and pay. oId and propId hold the latest order and goods ids for the result
    /// handlers.
    /// </summary>
    private static string QHUserId,oId,propId;

    public static event Action<ActionResult> paySuccessed;
    public static event Action<ActionResult> payFailed;

    /// <summary>
    /// Never assigned in this class, so login and quit always pass false.
    /// </summary>
    private bool isLandScape;
	/// <summary>
	/// Passed as the last argument of doSdkPay.
	/// </summary>
	private static string URL="http ://203.0.113.10/url/pmtcallbackLT360.php";  
   
    private static QHSDK _instance;

    // 单例方法
    public static QHSDK Instance
    {
        get {
            if (ReferenceEquals(_instance, null))
            {
                _instance = new QHSDK();
            }
            return _instance;
        }
    }
    #endregion

    // 360登录方法
    public void QHLogin()

    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject CurrentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                CurrentActivity.Call("doSdkLogin", new object[] { isLandScape });
            }
        }
    }

    void QHLoginSuccess(string msg)
    {
        ActionParam param = new ActionParam();
        // The raw login string becomes the Token. Qhlogin decides the request: 9004 only fetches
        // the user id, while 9003 performs the full login.
        param["Token"] = msg;
        param["UserOrigin"] = GameSetting.Instance.vendorVer;
        if (!JMFUtils.loginMgr.Qhlogin)
        {
            Net.Instance.Send(9004, getQH_UserID, param, true);
        }
        else
        { 
            Net.Instance.Send(9003, QHLoginCallback, param, true);
        }

        }

    void QHLoginFailed(string msg)
    {
        JMFUtils.AllGameTipUI.PopGameTip("您的360账户登录失败！", TipType.onlyString);
    }

    public void getQH_UserID(ActionResult Result) {
        if (Result != null)
        {
            // Only stores the id and shows a tip; login state is not touched. A null result leaves
            // QHUserId as it was.
            QHUserId = Result.Get<string>("QihooId");//获取360的UserID
            JMFUtils.AllGameTipUI.PopGameTip("您已成功登陆360账户，可放心购买道具！", TipType.onlyString);
        }
        else
        {
            JMFUtils.AllGameTipUI.PopGameTip("无法获取360用户信息！", TipType.onlyString);
            return;
        }
    }

    public void QHLoginCallback(ActionResult actionResult)
    {
        if (actionResult != null)
        {
            QHUserId = actionResult.Get<string>("QihooId");//获取360的UserID
            //本机登录过该360账号则上传，否则下载；新建角色的本机也记为登录过
            LoginFlagWriteRead flags = new LoginFlagWriteRead();
            // The id is wrapped in semicolons, so 42 is checked as ";42;". loginFlag keeps the
            // result from before the write below, so the login that records the id still takes the
            // Load branch.
            JMFUtils.loginFlag = flags.loginOrNot(flags.Read(), ";" + QHUserId + ";");
            if (!JMFUtils.loginFlag)
            {
                flags.Write(";" + QHUserId + ";");
            }
            int guideId = actionResult.Get<int>("GuideId");
            // GuideId 1005 creates the role from the nickname, sex and avatar fields in the reply
            // and passes the answer to request 1005 to loginMgr.RoteCallback.
            if (guideId == 1005)
            {
                print("step2");
                //新号登陆
                ActionParam param = new ActionParam();

                param["roleName"] = actionResult.Get<string>("QihooName");//角色名称为360的昵称
                param["Sex"] = actionResult.Get<string>("QihooSex");
                param["HeadID"] = actionResult.Get<string>("QihooAvatar");
                GameSetting.Instance.Pid = actionResult.Get<string>("PassportID");
                JMFUtils.loginMgr.curLoginType = LoginType.QQLogin;
                GameSetting.Instance.RetailID = actionResult.Get<string>("RetailID");
                JMFUtils.loginMgr.curUserID = actionResult.Get<string>("UserID");
                JMFUtils.loginMgr.SessionId = actionResult.Get<string>("SessionID");
                Net.Instance.Send(1005, JMFUtils.loginMgr.RoteCallback, param, true);
            }
            else
            {
                print("step3");
                JMFUtils.loginMgr.curLoginType = LoginType.QQLogin;
                GameSetting.Instance.Pid = actionResult.Get<string>("PassportID");
                GameSetting.Instance.RetailID = actionResult.Get<string>("RetailID");
                JMFUtils.loginMgr.curUserID = actionResult.Get<string>("UserID");
                JMFUtils.loginMgr.SessionId = actionResult.Get<string>("SessionID");
                // A flagged id selects Send, and an unflagged one selects Load.
                if (JMFUtils.loginFlag)
                {
                    print("step4");
                    JMFUtils.loginMgr.InitClient(LoginStateManager.ServerSyc.Send);
                }
                else
                {
                    print("step5");
                    JMFUtils.loginMgr.InitClient(LoginStateManager.ServerSyc.Load);
                }
            }
            
        }
        else
        {
            // On a null reply, only the previous user's save data is selected; login state and
            // scene stay as they were.
            JMFUtils.ahiveMgr.SetCurSaveData(JMFUtils.loginMgr.preUserId);
        } 
    }
   
    public void setUserId()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject CurrentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                // QHUserId is null until one of the server replies has set it.
                CurrentActivity.Call("getUserId", new object[] { QHUserId });
            }
        }
    }
    // 提交支付接口
	public void pay(string total ,string orderId,string goodsId,string proName,string Billing,string curBuyNum){
		// curUserID is passed to the SDK as the account. oId and propId are kept for the result
		// handlers.
		string account=JMFUtils.loginMgr.curUserID;//获取当前UserID
		oId = orderId;
		propId = goodsId;
		// Clearing payBackResult drops every handler attached earlier. The result handlers then
		// add GmccBillBack, so this payment's outcome reaches that method.
		JMFUtils.payBackResult=null;
		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
			using (AndroidJavaObject CurrentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
				// Goods id "109" goes to payBySMS with Billing, goods id and order id. Every other
				// id goes to doSdkPay with the full nine-value list ending in URL.
				if(goodsId.Equals("109")){
					CurrentActivity.Call("payBySMS",new object[] { Billing, goodsId, orderId});
				}else{
               CurrentActivity.Call("doSdkPay",new object[] { QHUserId,total, goodsId, proName,account,Billing,orderId,curBuyNum,URL});
				}
            }
        }
		
	}
	
	void QHpayonSuccess(string msg){
        // The SDK message is replaced by "233333|propId|oId"; for example, propId "101" and oId
        // "A7" give "233333|101|A7".
        msg = "233333|"+propId+"|"+oId;
        JMFUtils.payBackResult += new JMFUtils.payResult(JMFUtils.shopDataMgr.GmccBillBack);
        JMFUtils.payBackResult(0, msg);
    }

	void QHpayonFailed(string msg){
		// Failure uses a different layout, with the order id first and 1 last: "A7|101|1" for the
		// same ids.
		msg=oId+"|"+propId+"|1";
        JMFUtils.payBackResult += new JMFUtils.payResult(JMFUtils.shopDataMgr.GmccBillBack);
        JMFUtils.payBackResult(1, msg);
    }
	
	void onQHpayCancel(string msg){
        // Cancellation reports code 2 and keeps the SDK message as it came.
        JMFUtils.payBackResult += new JMFUtils.payResult(JMFUtils.shopDataMgr.GmccBillBack);
        JMFUtils.payBackResult(2, msg);
    }
    // 退出方法
	public void exit(){ 
		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
			using (AndroidJavaObject CurrentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
				CurrentActivity.Call("doSdkQuit",new object[]{isLandScape});  
            }
        }
    }

    public void payNewbie(string Billing, string goodsId, string orderId)
    {
        oId = orderId;
        propId = goodsId;
    using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
    {
        using (AndroidJavaObject CurrentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
        {
        }
    }
    }
}
