using UnityEngine;

/// <summary>
/// Saved sign-in state; GetSaveData fills everything except SignDate.
/// </summary>
[System.Serializable]
public class SignInfo {
	
	//签到状态
	public int SignSts;
	
	//签到日期
	public string SignDate;
	
	// 本轮开始签到日期 与服务器交互使用
	public string LastSignInDate;
	
	//首次开始签到日期
	public string InitSignInDate;
	
	//签到次数
	public int SignInCnt;
	
	//备份当前签到次数
	public int bSignInCnt;
	
	//上次签到的时间点，到公元初年所用的累计天数
	public double preSignTotalDay;
}
