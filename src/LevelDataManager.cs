/*
 * Central level state: indexes conditions and level info by id, tracks current and restart levels,
 * switches scenes, and keeps per-level best scores. Both scene loads unload private assets and let
 * the pool exit first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LevelDataManager{

    Hashtable allConditionHs = new Hashtable();
    Hashtable allLevelsDataHs = new Hashtable();
    LevelCondition levelcondition;
    LevelsData levelsdata;
    public string CurLevel;
	//上一次重开的地方
	public string StartLevel=string.Empty;
	//关卡名
	public string menuLevelName="0 - main menu";

    private Transform tr;

    public List<userScore> scoreLst = new List<userScore>();

    public void InitConditionData(LevelCondition data)
    {
        levelcondition = data;
        int length = data.AllConditionLst.Count;
        for (int i = 0; i < length; i++)
        {
            // Hashtable.Add throws on a duplicate levelID, so ids must be unique and this must run
            // only once per manager.
            allConditionHs.Add(data.AllConditionLst[i].levelID, data.AllConditionLst[i]);

        }

    }

    public void InitLevelsData(LevelsData data)
    {
        levelsdata = data;
        int length = data.allLevelsDataLst.Count;
        for (int i = 0; i < length; i++)
        {
            allLevelsDataHs.Add(data.allLevelsDataLst[i].id, data.allLevelsDataLst[i]);

        }

    }



    public OneCondition GetConditionFromID(string levelID)
    {

        // A missing key yields null from the Hashtable, so an unknown id returns null rather than
        // throwing.
        return (OneCondition)allConditionHs[levelID];
    }
    public LevelInfo GetLevelInfoFromID(int levelID)
    {
        return (LevelInfo)allLevelsDataHs[levelID];
    }

    public void LoadScene(string sceneName)
    {
        JMFUtils.LoadData.UnloadPrivateAsset();

        CurLevel = sceneName;
        if (JMFUtils.poolCs != null)
        {
            JMFUtils.poolCs.ExitScene();
        }
        Application.LoadLevel(sceneName);
    }


    public void LoadAsyncScene(string sceneName)
    {
        JMFUtils.LoadData.UnloadPrivateAsset();

        CurLevel = sceneName;

        if (JMFUtils.poolCs != null)
        {
            JMFUtils.poolCs.ExitScene();
        }
        // The loading scene is opened instead of the target; CurLevel carries the target name,
        // which LevelAsyncLoad reads.
        Application.LoadLevel("SceneLoad");
    }

    public List<userScore> getScoreSaveData()
    {
        return scoreLst;
    }

    public void setScoreSaveData(List<userScore> uslst)
    {
        // A null list is replaced with an empty one, so later Add and lookups work.
        scoreLst = uslst;
        if (scoreLst == null)
        {
            scoreLst = new List<userScore>();
        }
    }

    public void SetLevelScore(int scoreNum, int starnum)
    {

        // The level id comes from the scene name, so int.Parse throws on a non-numeric name such
        // as the menu scene.
        int lvlID = int.Parse(Application.loadedLevelName);

        userScore ur = GetScoreInfoFromId(lvlID);
        if (ur == null)
        {
            ur = new userScore();
            ur.LevelID = lvlID;
            ur.scoreNum = scoreNum;
            ur.starNum = starnum;
            scoreLst.Add(ur);
        }
        else
        {
            // Score and stars are kept as independent bests: stored 1000/2 plus new 800/3 gives
            // 1000/3.
            if (scoreNum > ur.scoreNum)
            {
                ur.scoreNum = scoreNum;
            }
            if (ur.starNum < starnum)
            {
                ur.starNum = starnum;
            }


        }



    }

    public userScore GetScoreInfoFromId(int id)
    {
        if (scoreLst == null)
        {
            return null;
        }


        foreach (userScore ur in scoreLst)
        {
            if (ur.LevelID == id)
            {
                return ur;
            }
        }
        return null;
    }


    /// <summary>
    /// 退出游戏
    /// </summary>
    public void sureQuit(bool isSure)
    {
        // True saves and quits. False returns to the menu only when RePlayLevel has set
        // StartLevel.
        if (isSure)
        {// 退出游戏
            JMFUtils.ahiveMgr.SaveData();
            Application.Quit();
        }
        else if (!StartLevel.Equals(string.Empty))
        {
            //冲重新开始游戏
            BackMenu();
        }

        // Unsubscribing here makes the handler fire once per subscription, whichever answer was
        // given.
        JMFUtils.gameTip -= sureQuit;
    }

    public void RePlayLevel()
    {
        // The level to restart is recorded before returning to the menu.
        StartLevel = Application.loadedLevelName;
        BackMenu();

    }

    public void BackMenu()
    {
        // Guide state is reset so the menu starts without an active guide.
        if (JMFUtils.isGuide)
        {
            JMFUtils.isGuide = false;
            JMFUtils.newBieGuide = null;
            JMFUtils.guideTip = null;
        }
        //保存游戏数据
        JMFUtils.ahiveMgr.SaveData();
        LoadScene(menuLevelName);
    }
}
