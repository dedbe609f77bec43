using UnityEngine;

/// <summary>
/// 按钮种类
/// </summary>
public enum btntype
{
	/// <summary>
	/// Members are numbered by position, so add new ones at the end.
	/// </summary>
	sound,
	music,
    tip,
}
