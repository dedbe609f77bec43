/*
 * Loads sign-in reward rows from a DataTable into serializable objects, one OneSignData per row
 * appended to allSignDataLst in row order. Each row gives id, type, an award list and an image
 * name.
 */
using UnityEngine;
using System.Data;
using System.Collections.Generic;


[System.Serializable]//签到奖励数据
public class SignData : ScriptableObject {
	//奖励数据组
	[SerializeField]
	public List<OneSignData> allSignDataLst = new List<OneSignData>();
	
	/// <summary>
	/// Appends without clearing, so calling it twice keeps both sets of rows.
	/// </summary>
	public void SetData(DataTable data)
	{
		foreach(DataRow row in data.Rows)
		{
			OneSignData info = new OneSignData();
			info.init(row.ItemArray);
			allSignDataLst.Add(info);
		}
	}
}


/// <summary>
/// 单个奖励信息
/// </summary>
[System.Serializable]
public class OneSignData
{
	public int id;//编号
	public string type;//类型
	public string imgName;//除了列表的自己图标
	//物品组，以及数量组
	public List<AwardItems> awardLst = new List<AwardItems>();
	
	public void init(object[] data)
	{
		id = int.Parse(data[0].ToString());
		type = data[1].ToString();
		string str = data[2].ToString();
		// For example 5-2|7-1 gives two awards, id 5 with num 2 and id 7 with num 1; empty pieces
		// such as one after a trailing bar are skipped, and a non-integer count makes int.Parse
		// throw.
		string[] strTmp = str.Split('|');//物品组之间的保存方式是 编号 + 数量 如: 1-2, 1代表物品编号，2代表数量
        foreach (string ss in strTmp)
        {
            if(ss == string.Empty)
            {continue;}
			string[] oneTmp = ss.Split('-');
			AwardItems award = new AwardItems();
			award.id = oneTmp[0].ToString();
			award.num = int.Parse(oneTmp[1].ToString());
			awardLst.Add(award);
		}
		imgName = data[3].ToString();
	}
}

/// <summary>
/// 奖品信息
/// </summary>
[System.Serializable]
public class AwardItems
{
	public string id;//编号
	public int num;//个数
}
