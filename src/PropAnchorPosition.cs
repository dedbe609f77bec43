/// <summary>
/// 商店道具在界面上的定位
/// </summary>
public class PropAnchorPosition
{
}
