using UnityEngine;


/// <summary>
/// 背景音乐类型
/// </summary>
public enum BgMusicType
{
	/// <summary>
	/// Members take values 0 to 3 in declared order.
	/// </summary>
	gameBg,
	menuBg,
	successBg,
	failBg
}
