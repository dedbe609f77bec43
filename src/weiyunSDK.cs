/*
 * Wraps calls to the Android activity for login, payment, logout, exit, resource release, "more
 * games" and a statement request. Each call resolves the current activity and invokes a Java
 * method by name. The private string handlers route native results into game managers: login
 * failure picks a fallback, exit confirmation saves and ends the process, and payment outcomes
 * reach JMFUtils.payBackResult as 0, 1 or 2.
 */
using System.Diagnostics;
using UnityEngine;

public class weiyunSDK : MonoBehaviour
{
    private string thirdpartyname = null;
    private string uid = null;
    private string channelid = null;
    private string channellabel = null;
    public static string message;
    public static int temp = 0;
    private static weiyunSDK _instance;
    public static weiyunSDK Instance
    {
        get
        {
            if (ReferenceEquals(_instance, null))
            {
                _instance = new weiyunSDK();
            }
            return _instance;
        }
    }

    //调用android的框架的Login方法
    public void Login(string customparams)
    {
        // The using blocks release the Java class and activity handles after each call.
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("login", customparams);
            }
        }
    }

   
    //调用sdk 进行支付
    public void Pay(int total, string unitName  ,int Paytype,string callBackInfo,string goodscode,string gameuser)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                temp = 3;
                // The six values are passed positionally in the order the Java "pay" method
                // receives them; temp is set to 3 just before the call.
                jo.Call("pay", total,unitName,Paytype,callBackInfo,goodscode,gameuser);
            }
        }
    }
    public void Logout(string customparms)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("logout", customparms);
            }
        }
    }
    public void Exit()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("exit");
            }
        }
    }
    public void releaseResource()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                // Calls the Java method named "appDestory", spelled exactly as shown.
                jo.Call("appDestory");
            }
        }
    }
    //更多游戏
    public void moreGame()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("moreGame");
            }
        }
    }
    //发送消息
    public void sendstatment()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("sendstatment");
            }
        }
    }



    //接收消息
    private void getstatment(string msg)
    {
        // Passes the received statement text straight to the about UI.
        JMFUtils.aboutUI.updateabout(msg);
    }

    //登录失败接口
    private void onLoginFailed(string reason)
    {
        UnityEngine.Debug.Log(reason);
        // If the previous login type was QQ, the game login flow restarts. Any other type falls
        // back to loading the "StartGame" scene.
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

    //登出接口
    private void onLogout(string msg)
    {

        UnityEngine.Debug.Log("onLogout" + msg);
    }

    //退出确认接口
    private void onConfirmExit(string msg)
    {
        // Saving and native release must happen before Kill, because killing the current process
        // ends execution.
        JMFUtils.ahiveMgr.SaveData();
        Instance.releaseResource();
        Process.GetCurrentProcess().Kill();
        Application.Quit();
    }

    //退出取消接口
    private void onCancelExit(string msg)
    {
        // Cancelling the exit returns to the menu.
        JMFUtils.LeveDataMgr.BackMenu();
    }

    //退出用户自定义逻辑接口
    private void onCustomerExit(string msg)
    {
        // Saves, shows the tip for text id "10007", and subscribes sureQuit to gameTip so that
        // confirming the tip quits. Each call adds another subscription.
        JMFUtils.ahiveMgr.SaveData();
        string tipUIID = "10007";      
        JMFUtils.AllGameTipUI.PopGameTip(TxTFiles.GetChineseString(tipUIID), TipType.normal);
        JMFUtils.gameTip += JMFUtils.LeveDataMgr.sureQuit;          
    }

    //微云支付成功接口
    private void efidaFeeSucceed(string msg)
    {
        // The last payment message is kept in the static message field before being reported with
        // code 0.
        message = msg;
        JMFUtils.payBackResult(0, msg);
    }

    //微云支付失败接口
    private void efidaFeeFailed(string msg)
    {
        UnityEngine.Debug.Log("unity:" + msg);
         message = msg;
         JMFUtils.payBackResult(1, msg);
    }

    //微云支付取消接口
    private void efidaFeeCancel(string msg)
    {
        // Cancellation is reported with code 2, so result handlers see three outcomes: 0 success,
        // 1 failure, 2 cancel.
        JMFUtils.payBackResult(2, msg);
    }



}
//登陆用户数据文件
public class EfidaUser
{
    public string chanelid;
    public string userid;
    public string token;
    public string productCode;
    public string channelUserid;
}
