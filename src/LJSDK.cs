/*
 * Bridges the game to an Android-side login and payment layer through Unity's Java interop, in
 * both directions. Outgoing methods look up currentActivity on com.unity3d.player.UnityPlayer and
 * call a Java method by name, and the using blocks dispose both JNI handles afterwards. Incoming
 * handlers take one string: the login handlers parse it as JSON, keep the user and channel fields
 * in this object, and on the "2048" path send them to the game server, whose reply reaches
 * ljLoginCallback and moves JMFUtils.loginMgr on. The payment and exit handlers log, forward a
 * status code to JMFUtils.payBackResult, or release resources and kill the process.
 */
using UnityEngine;
using System;
using System.Diagnostics;

public class LJSDK : MonoBehaviour
{
    #region Fields

    //登录获取参数
    private string thirdpartyname, uid, channelid, channellabel;

    public static event Action<ActionResult> paySuccessed;
    public static event Action<ActionResult> payFailed;
    public static int temp;
    public static string message;

    private static LJSDK _instance;

    // 单例LJSDK
    public static LJSDK Instance
    {
        // ReferenceEquals checks for a real C# null and skips UnityEngine.Object's overloaded ==,
        // which reports a destroyed object as null. So one instance is created on first access and
        // returned on every later one.
        get { if (ReferenceEquals(_instance, null)) { _instance = new LJSDK(); }
            return _instance;
        }
    }

    #endregion

    #region Methods
	
    public void Login(string customparams)
    {
    }
	
	// 充值方法
    public void charge(string itemName, int unitPrice, int defaultCount, string callBackInfo, string callBackUrl)
    {
        // Hands the five arguments in this order to the activity's charge method. The ints cross
        // JNI as Java ints, and nothing is returned to C#.
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject CurrentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                CurrentActivity.Call("charge", new object[] { itemName, unitPrice, defaultCount, callBackInfo, callBackUrl });
            }
        }
    }

    // CP自己的支付界面
    public void pay(int total, string unitName, string goodsId, string orderId, string callBackUrl)
    {
        // Both ids travel in one pipe-joined string, so goodsId "101" and orderId "A7" give
        // "101|A7". The quantity is fixed at 1.
        string cpstr = goodsId + "|" + orderId;
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject CurrentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                CurrentActivity.Call("pay", new object[] { total, unitName, 1, cpstr, callBackUrl });
            }
        }
    }

    // 退出登录
    public void Logout(string customparms)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject CurrentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                CurrentActivity.Call("Logout", new object[] { customparms });
            }
        }
    }

    public void exit()
    { using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
        using (AndroidJavaObject CurrentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity")) {
            CurrentActivity.Call("exit", new object[] {});
        }
    }
    }
	
	public void setExtData(string id, string roleId, string roleName, int roleLevel, int zoneId,
                          string zoneName, int balance, int vip, string partyName)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject CurrentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                // The nine values are packed in declaration order, so the Java setExtData receives
                // them in exactly this order.
                CurrentActivity.Call("setExtData", new object[] { id, roleId, roleName, roleLevel, 
                                                                  zoneId, zoneName, balance, vip, partyName });
            }
        }
    }

    // 释放资源
    public void releaseResource()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject CurrentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                // onExit and onNo3rdExiterProvide call this just before killing the process, so on
                // those paths it is the last Java call.
                CurrentActivity.Call("releaseResource", new object[] { });
            }
        }
    }

    // 是否调用已经登录
    public void checkLogin()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject CurrentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                CurrentActivity.Call("checkLogin", new object[] { });
            }
        }
    }

    public void showAndroidToast(string info)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject CurrentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                CurrentActivity.Call("showToast", new object[] { info });
            }
        }
    }
    public string getManifestData(string name)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject CurrentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                // Looks the key up through the activity and logs the key/value pair before
                // returning the value.
                string value = CurrentActivity.Call<string>("getMainifestMetaData", new object[] { name });
                print("The key is:" + name + " The value is:" + value);
                return value;
            }
        }
       
    }

    private void onLoginSuccess(string msg)
    {
        // Reads eight fields from the login JSON, keeps four of them in this object's fields, and
        // builds the parameters for the server login request.
        UnityEngine.Debug.Log("onLoginSuccess");
        //解析收到的数据
        JsonData jd = JsonMapper.ToObject(msg);
        string username = (string)jd["username"];
        thirdpartyname = username;
        uid = (string)jd["uid"];
        channelid = (string)jd["channelid"];
        string productcode = (string)jd["productcode"];
        string token = (string)jd["token"];
        string channeluid = (string)jd["channeluid"];

        string customparams = (string)jd["customparams"];
        channellabel = (string)jd["channellabel"];
        ActionParam ljActionParam = new ActionParam();
        ljActionParam["UserID"] = uid;
        ljActionParam["Channel"] = channelid;
        ljActionParam["Token"] = token;
        ljActionParam["productCode"] = productcode;
        ljActionParam["userName"] = username;
        // Only a customparams of exactly "2048" sends request 9001, whose reply goes to
        // ljLoginCallback. A null customparams would throw here.
        if (customparams.Equals("2048"))
        {
            Net.Instance.Send(9001, ljLoginCallback, ljActionParam, true);
        }
        else {
            string[] strs = customparams.Split('|');
            int flag;
            if (!int.TryParse(strs[0], out flag))
            {
                flag = 0;
            }

            int max_login_id;
            if (strs.Length < 3 || !int.TryParse(strs[2], out max_login_id))
            {
                max_login_id = 0;
            }
        }

    }

    private void onLoginFailed(string msg)
    {
        UnityEngine.Debug.Log("onLoginFailed" + msg);
        JsonData jd = JsonMapper.ToObject(msg);
        string failtips = (string)jd["failtips"];
        string customparams = (string)jd["customparams"];
        // The same "2048" marker splits failures. With it, the game returns to a login path;
        // without it, the raw JSON goes to payBackResult with code 1.
        if (customparams.Equals("2048"))
        {
            // A player whose previous login was QQLogin goes back through StartGameLogin. Any
            // other previous login type reloads the StartGame scene.
            if (JMFUtils.loginMgr.preLoginType == LoginType.QQLogin)
            {
                JMFUtils.loginMgr.StartGameLogin();
            }
            else
            {
                UnityEngine.Debug.Log("login failed! please login by guest");
                JMFUtils.LeveDataMgr.LoadScene("StartGame");
            }
      }
        else
        {
            JMFUtils.payBackResult(1, msg);
        }
        
    }

    private void onLogout(string msg)
    {
        UnityEngine.Debug.Log("onLogout" + msg);
    }

    private void onNo3rdExiterProvide(string msg)
    {
        // Resources are released first because nothing after Process.Kill runs.
        UnityEngine.Debug.Log("onExitListeningProvid" + msg);
        Instance.releaseResource();
        Process.GetCurrentProcess().Kill();
    }

    private void onExit(string msg)
    {
        UnityEngine.Debug.Log("onExitListeningExit" + msg);
        // Same shutdown order as onNo3rdExiterProvide: release, then kill.
        Instance.releaseResource();
        Process.GetCurrentProcess().Kill();
    }

    private void chargeonSuccess(string msg)
    {
        UnityEngine.Debug.Log("chargeonSuccess=" + msg);
    }

    private void chargeonFail(string msg)
    {
        UnityEngine.Debug.Log("chargeonFail=" + msg);
    }
	private void payonSuccess(string msg){
		UnityEngine.Debug.Log("payonSuccess="+msg);
        // For payBackResult, code 0 marks success and 1 marks failure. The Java message is passed
        // through unchanged.
        JMFUtils.payBackResult(0, msg);
	}
	private void payonFail(string msg){
        UnityEngine.Debug.Log("payonFail=" + msg);
        JMFUtils.payBackResult(1, msg);
	}
	 
	private void afterSuccess(string msg) {
		UnityEngine.Debug.Log ("afterSuccess=" + msg);
		// Reports the current user id, name, level and gold three times: as enterServer,
		// createRole and levelUp, in that order. Each call uses zoneId 1, vip 2 and the same fixed
		// zone and party strings.
		Instance.setExtData ("enterServer", JMFUtils.loginMgr.curUserID, JMFUtils.UserMgr.name, JMFUtils.UserMgr.curLevelId, 1,
			"mutu1qu", JMFUtils.UserMgr.goldCoin, 2, "wujintianya");
		Instance.setExtData ("createRole", JMFUtils.loginMgr.curUserID, JMFUtils.UserMgr.name, JMFUtils.UserMgr.curLevelId, 1,
			"mutu1qu", JMFUtils.UserMgr.goldCoin, 2, "wujintianya");
		Instance.setExtData ("levelUp", JMFUtils.loginMgr.curUserID, JMFUtils.UserMgr.name, JMFUtils.UserMgr.curLevelId, 1,
			"mutu1qu", JMFUtils.UserMgr.goldCoin, 2, "wujintianya");
	}

	private void afterFailed(string msg) {
		UnityEngine.Debug.Log ("afterFailed=" + msg);

	}

	 public string getChannelLabel(){
		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject CurrentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                // Asks the activity on every call and does not use the channellabel field kept
                // from the login reply.
                string value = CurrentActivity.Call<string>("getChannelLabel", new object[] { });
                print("The value is:" + value);
                return value;
            }
        }

	}
	
	
	private void ljLoginCallback(ActionResult actionResult)
    {
		// This is the reply to request 9001. On a null result, the previous user's save data is
		// selected and the menu opens without the current user changing.
		UnityEngine.Debug.Log(actionResult);
        if (actionResult != null)
        {
            int guideId = actionResult.Get<int>("GuideId");
            // GuideId 1005 sends request 1005 with the login name as role name, sex "0" and head
            // "role2", and hands the answer to loginMgr.RoteCallback. This branch neither picks
            // save data nor enters the menu itself.
            if (guideId == 1005)
            {
                //新号登陆
                ActionParam param = new ActionParam();

                param["roleName"] = thirdpartyname;
                param["Sex"] = "0";
                param["HeadID"] = "role2";
                GameSetting.Instance.Pid = actionResult.Get<string>("Pid");
                GameSetting.Instance.RetailID = channellabel;
                JMFUtils.loginMgr.curLoginType = LoginType.QQLogin;
                JMFUtils.loginMgr.curUserID = actionResult.Get<string>("Uid");
                JMFUtils.loginMgr.SessionId = actionResult.Get<string>("Sid");
                Net.Instance.Send(1005, JMFUtils.loginMgr.RoteCallback, param, true);
            }
            else
            {
                JMFUtils.loginMgr.curLoginType = LoginType.QQLogin;
                GameSetting.Instance.Pid = actionResult.Get<string>("Pid");
                GameSetting.Instance.RetailID = channellabel;
                // curUserID is overwritten before the check below, so the comparison is between
                // the stored previous id and the id just returned.
                JMFUtils.loginMgr.curUserID = actionResult.Get<string>("Uid");
                JMFUtils.loginMgr.SessionId = actionResult.Get<string>("Sid");
                //普通登录：本机存的是该账号才上传
                if (JMFUtils.loginMgr.preLoginType != LoginType.tourist && JMFUtils.loginMgr.preUserId == JMFUtils.loginMgr.curUserID)
                {
                    // For example, preLoginType QQLogin with preUserId "u1" and a returned Uid
                    // "u1" selects Send. A returned "u2", or a previous tourist login, selects
                    // Load.
                    JMFUtils.loginMgr.InitClient(LoginStateManager.ServerSyc.Send);
                }
                else
                {
                    JMFUtils.loginMgr.InitClient(LoginStateManager.ServerSyc.Load);
                }
                // Save data switches to the new user only after InitClient has its sync direction,
                // and the menu scene is entered last.
                JMFUtils.ahiveMgr.SetCurSaveData(JMFUtils.loginMgr.curUserID);
                JMFUtils.loginMgr.EnterMenuScene();
            }

        }
        else {
            JMFUtils.ahiveMgr.SetCurSaveData(JMFUtils.loginMgr.preUserId);
            JMFUtils.loginMgr.EnterMenuScene();
            
        }
    }

    #endregion



}
