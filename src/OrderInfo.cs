using UnityEngine;
using System;

/// <summary>
/// 订单结果处理
/// </summary>
[Serializable]
public class OrderInfo
{
	/// <summary>
	/// All fields are public so Unity's serializer includes them in this record.
	/// </summary>
	public string orderID;// 订单id
	public int amount; // 支付金额
	public int PackType;//礼包类型1区分金额
	public string OrderTime;//时间
	public int PackCount;//订单类型
	public int orderSts;//订单交易状态，成功，失败，超时
}
