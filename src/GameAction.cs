using System;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// 游戏动作: one request. It writes the action's fields and reads its reply; a login reply's session
/// and user ids go to NetWriter, so every request after it carries them.
/// </summary>
public class GameAction
{
    public GameAction(int actionId, Action<ActionResult> callback)
    {
        ActionId = actionId;
        Callback = callback;
    }

    public int ActionId { get; private set; }

    public Action<ActionResult> Callback { get; private set; }

    public byte[] Send(ActionParam param)
    {
        NetWriter writer = NetWriter.Instance;
        writer.writeInt32("actionId", ActionId);
        // The tourist login carries the passport and password from GameSetting.
        if (ActionId == 1004)
        {
            writer.writeString("Pid", GameSetting.Instance.Pid);
            writer.writeString("Password", GameSetting.Instance.Password);
        }
        if (param != null)
        {
            foreach (KeyValuePair<string, object> item in param)
            {
                writer.writeString(item.Key, Convert.ToString(item.Value, CultureInfo.InvariantCulture));
            }
        }
        byte[] data = writer.PostData();
        NetWriter.resetData();
        return data;
    }

    public ActionResult Decode(NetReader reader)
    {
        ActionResult result = reader.ReadResult();
        if (ActionId == 1004 || ActionId == 9003)
        {
            NetWriter.setSessionID(result.Get<string>("SessionID"));
            NetWriter.setUserID(result.Get<string>("UserID"));
        }
        else if (ActionId == 9001)
        {
            NetWriter.setSessionID(result.Get<string>("Sid"));
            NetWriter.setUserID(result.Get<string>("Uid"));
        }
        return result;
    }
}
