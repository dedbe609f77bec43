using System;

/// <summary>
/// 道具的种类
/// </summary>
[Serializable]
public enum PropType
{
	/// <summary>
	/// none is 0, so an unset prop field reads as no prop.
	/// </summary>
	none,			//没有道具
	hammer,			//锤子
	magicHand,		//魔法棒
	vortex,			//漩涡
	shark,			//扳手
	addMoves,		//加步数
	addTime,		//加时间
	fishReset,		//乱序
	vigorBottle,    //能量瓶
}
