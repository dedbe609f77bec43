using System;
using System.Text;

/// <summary>
/// 请求写入: builds a request body as a url-encoded form, "MsgId=..&Sid=..&Uid=.." followed by the
/// fields written since the last resetData. Sid and Uid are the session and user ids of the last login.
/// </summary>
public class NetWriter
{
    private static NetWriter s_instance;
    private static string s_Url;
    private static string s_SessionID = string.Empty;
    private static string s_UserID = string.Empty;
    private static int s_MsgId = 1;

    private StringBuilder fields = new StringBuilder();

    public static NetWriter Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new NetWriter();
            }
            return s_instance;
        }
    }

    /// <summary>
    /// Sets the server address (host:port). The environment variable GAME_SERVER, when set, replaces it.
    /// </summary>
    public static void SetUrl(string url)
    {
        string setting = Environment.GetEnvironmentVariable("GAME_SERVER");
        s_Url = string.IsNullOrEmpty(setting) ? url : setting;
    }

    public static string GetUrl()
    {
        return "http://" + s_Url + "/";
    }

    public static void setSessionID(string sessionID)
    {
        s_SessionID = sessionID;
    }

    public static void setUserID(string userID)
    {
        s_UserID = userID;
    }

    public static void resetData()
    {
        Instance.fields.Length = 0;
    }

    public void writeInt32(string name, int value)
    {
        writeString(name, value.ToString());
    }

    public void writeString(string name, string value)
    {
        fields.Append('&').Append(Uri.EscapeDataString(name)).Append('=').Append(Uri.EscapeDataString(value ?? string.Empty));
    }

    public byte[] PostData()
    {
        string head = "MsgId=" + (s_MsgId++) + "&Sid=" + Uri.EscapeDataString(s_SessionID ?? string.Empty)
            + "&Uid=" + Uri.EscapeDataString(s_UserID ?? string.Empty);
        return Encoding.UTF8.GetBytes(head + fields.ToString());
    }
}
