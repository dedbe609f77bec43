using System;

/// <summary>
/// 关卡目标表的一条数据
/// </summary>
[Serializable]
public class OneCondition
{
    public string levelID;
}
