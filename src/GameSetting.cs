using UnityEngine;

/// <summary>
/// 登录设置: the passport and password of the account in use, its channel and this device's id.
/// </summary>
public class GameSetting
{
    private static GameSetting s_instance;

    public string Pid;
    public string Password;
    public string RetailID = "0000";
    public string vendorVer = "0000";
    public string DeviceID = SystemInfo.deviceUniqueIdentifier;

    public static GameSetting Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new GameSetting();
            }
            return s_instance;
        }
    }
}
