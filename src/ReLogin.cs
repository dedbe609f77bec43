/// <summary>
/// 重新登录: logs the tourist in again (1004) with the stored passport and password, so the requests
/// after it carry a new session.
/// </summary>
public class ReLogin
{
    private static ReLogin s_instance;

    public static ReLogin Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new ReLogin();
            }
            return s_instance;
        }
    }

    public void TouReLogin()
    {
        // Without a login in this run, the credentials come from the saved login info.
        if (GameSetting.Instance.Pid == null)
        {
            GameSetting.Instance.Pid = JMFUtils.loginMgr.loginInfo.touristPid;
            GameSetting.Instance.Password = JMFUtils.loginMgr.loginInfo.touristPwd;
        }
        if (GameSetting.Instance.Pid != null)
        {
            Net.Instance.Send(1004, LoginCallback);
        }
    }

    private void LoginCallback(ActionResult actionResult)
    {
        if (actionResult != null)
        {
            JMFUtils.loginMgr.SessionId = actionResult.Get<string>("SessionID");
        }
    }
}
