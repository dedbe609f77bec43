using System;

/// <summary>
/// 引导提示框类型
/// </summary>
[System.Serializable]
public enum GuideTipType
{
    /// <summary>
    /// none is 0, the value of an unset GuideTipType field.
    /// </summary>
    none,           //无效状态
    WordAndOperation,   //有文字、操作描述的指引框  如:第一关指引
    OnlyWord,           //只有文字无操作描述的指引框 如:第二关指引
}
