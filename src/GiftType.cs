/// <summary>
/// 礼包类型
/// </summary>
public enum GiftType
{
    /// <summary>
    /// newbieGift is 0, the value of an unset GiftType field.
    /// </summary>
    newbieGift,     //新手礼包
    deluxeGift,     //豪华礼包
}
