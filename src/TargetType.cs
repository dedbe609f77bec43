using System;

/// <summary>
/// 关卡目标类型
/// </summary>
[Serializable]
public enum TargetType
{
	/// <summary>
	/// score is 0, the value of an unset TargetType field.
	/// </summary>
	score,			//分数目标
	gettypesGame,	//收集8种精灵类型关卡目标
	treasureGame,	//收集宝箱关卡目标
	clearPanel,	//清除simble棋盘关卡（变异蘑菇）
	findImgGame,	//找自己家图片
	clearJunk, //垃圾清单
}
