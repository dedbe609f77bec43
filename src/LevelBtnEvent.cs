/*
 * Opens a level's start window on click, unless the level is locked and beyond the player's
 * current level.
 */
using UnityEngine;

/// <summary>
/// 地图上的关卡按钮（按钮名即关卡号）：打开该关的开始窗口；表中加锁且玩家还没到达的关卡打不开
/// </summary>
public class LevelBtnEvent : MonoBehaviour
{
    public void OnClickLevel()
    {
        int id = int.Parse(name);
        if (JMFUtils.LeveDataMgr.GetLevelInfoFromID(id).islock && id > JMFUtils.UserMgr.curLevelId)
        {
            return;
        }
        JMFUtils.levelUI.levelUIControl.OpenStartWindowClick(name);
    }
}
