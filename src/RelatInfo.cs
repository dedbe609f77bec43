/*
 * One player in a ranking or friend list, with stars, score and current level.
 */
using System;

/// <summary>
/// 排行榜、好友列表中的一个玩家
/// </summary>
[Serializable]
public class RelatInfo
{
    public string userId;
    public string nickname;
    public string headImg;
    public string userSource;
    public int starNum;
    public int scoreNum;
    public int curLevel;
}
