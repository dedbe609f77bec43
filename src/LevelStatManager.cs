/*
 * Collects per-stage play statistics keyed by stageNum, keeping the highest-scoring record per
 * stage. sendStatdata uploads each pending record with request 8201, and a successful response
 * removes that stage's entry. LevelStatInfo is the record shape.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelStatManager {
	string nickname;

	int sycFlag;
	string loginID;
	
	
	string stageNum;
	int score;
	int starNum;
	int winFlag;
	int stepUsed;
	string timeUsed;
	int objRemained;
	int propused1;
	int propused2;
	int propused3;
	int propused4;

	public int ForceThrough = 0;

	Dictionary<string, LevelStatInfo> statInfoDic = new Dictionary<string, LevelStatInfo> ();
	
	
	public void InitstatData(LevelStatInfo data)
	{


	
		// Device name stands in as nickname, replaced by an empty string if null.
		nickname = SystemInfo.deviceName;
		if (nickname == null)
		{
			nickname = string.Empty;
		}
		
		
		loginID =getSystemID();
		sycFlag = 0;
	
		stageNum = data.stageNum;
			score = data.score;
			starNum = data.starNum;
			winFlag = data.winFlag;
			stepUsed = data.stepUsed;
			timeUsed = data.timeUsed;
			objRemained = data.objRemained;
			propused1 = data.propused1;
		propused2 = data.propused2;
		propused3 = data.propused3;
		propused4 = data.propused4;

		// An existing record stays unless the new score is strictly higher; a tie keeps the older
		// one.
		if (!statInfoDic.ContainsKey(stageNum)) {
			statInfoDic.Add(stageNum,data);
		} else {
			
			if(statInfoDic[stageNum].score<score)
			{
				// Remove then Add replaces the record under the same key.
				statInfoDic.Remove(stageNum);
				statInfoDic.Add(stageNum,data);
			}
		}
	}
	

	
	
	public void sendStatdata()
	{
		
		ActionParam actionParam_t = new ActionParam();
		foreach( KeyValuePair<string, LevelStatInfo> item in  statInfoDic){

			//单提交成功了为1
			if (item.Value.sycflag == 0)
			{
				// Only records with sycflag 0 are sent. loginID comes from this manager, while the
				// other fields come from the record.
				actionParam_t["nickname"] = item.Value.nickname;
				
				actionParam_t["loginID"] = loginID;
				
				actionParam_t["stageNum"] = item.Value.stageNum;
				
				actionParam_t["score"] = item.Value.score;
				
				actionParam_t["starNum"] = item.Value.starNum;
				
				actionParam_t["winFlag"] = item.Value.winFlag;
				
				actionParam_t["stepUsed"] = item.Value.stepUsed;
				
				actionParam_t["timeUsed"] = item.Value.timeUsed;
				
				actionParam_t["objRemained"] = item.Value.objRemained;
				
				actionParam_t["propused1"] = item.Value.propused1;
				
				actionParam_t["propused2"] = item.Value.propused2;
				
				actionParam_t["propused3"] =item.Value.propused3;
				
				actionParam_t["propused4"] = item.Value.propused4;
				
				Net.Instance.Send(8201, new System.Action<ActionResult>(statCallback), actionParam_t, true);
			}
		
			
		}
	}
	
	
	
	
	
	
	void statCallback(ActionResult actionResult)
	{
		// ForceThrough is reset on every response, whatever the outcome.
		JMFUtils.lsMgr.ForceThrough = 0;

		// A nonzero updateFlag leaves the record in place, so the next sendStatdata sends it
		// again.
		if (actionResult.Get<int>("updateFlag") == 0)
		{
			// The stage is read back as an int and turned into a string to find the key, so stage
			// "12" maps to 12 and then back to "12".
			string gamekey =  actionResult.Get<int>("stageNum").ToString();
			statInfoDic[gamekey].sycflag = 1;
			statInfoDic.Remove(gamekey);


			
		}
		else
		{
			
		}
	}
	
	
	public string getSystemID()
	{
		return SystemInfo.deviceUniqueIdentifier;
	}



}


public class LevelStatInfo{
	
	public string  nickname;
	
	public int sycflag;
	public string  loginID;
	public string stageNum;
	public int score;
	public int starNum;
	public int winFlag;
	public int stepUsed;
	public string timeUsed;
	public int objRemained;
	public int propused1;
	public int propused2;
	public int propused3;
	public int propused4;
	
	

}
