/*
 * Serializable data holders for the player's profile. userInfo is the saved form that
 * UserBaseDataManager.GetSaveData produces and InitSaveData reads. userProp and userCard pair an
 * id with a count. userScore records one level's stars and score, and SetStarNum compares its
 * starNum against newly earned stars.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class userInfo
{
    public String id;
	public String name;
	public string headID;
	public int curLevelId;
	public String curLevelName;
	public int goldCoin;
    public int silverCoin;
	public int MaxScore;
	public int SignInF;
    public int SignInNum;
    public float exitTime;
	public LoginType preLoginType;
    public double preUpdateTime;
    public int vigorNum;
    public int mapNum;
    public Vector3 mapPos;
    /// <summary>
    /// GetSaveData writes DateTime.Today.ToString() here.
    /// </summary>
    public String preSaveDay;
    public int totalStartNum;
	
	
	public List<String> finishGuide;
	
	
}

//道具消耗列表
[Serializable]
public class userProp
{
    public int propID;
    public int propCnt;
}

[Serializable]
public class userCard
{
    public int cardID;
    public int cardCnt;
}
[Serializable]
public class userScore
{
    public int LevelID;
    public int starNum;
    public int scoreNum;
    public int sycFlag;
}
