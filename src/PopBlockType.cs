/// <summary>
/// 弹框类型
/// </summary>
public enum PopBlockType
{
    /// <summary>
    /// useProp is 0, the value of an unset PopBlockType field.
    /// </summary>
    useProp,                //道具框
    normalWindow,           //通用弹窗
    guide,                  //指引框
}
