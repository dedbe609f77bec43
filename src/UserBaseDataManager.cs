/*
 * Holds the player's profile in memory: id, unlocked level, coins, stars, vigor, map progress and
 * completed guides. InitSaveData fills it from a saved userInfo or from defaults, GetSaveData
 * turns it back into a userInfo, and SendDataBack merges a server copy. Vigor regenerates one
 * point per timeGapVigor seconds up to maxvigorNum, and both values come only from SetTimeConfig,
 * so that call must come before UpdateVigor or GetVigorTime. Changes are pushed to the HUD through
 * JMFUtils.userUI, and vigor changes are saved through JMFUtils.ahiveMgr.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;
using System.Collections.Generic;
using ProtoBuf;

public class UserBaseDataManager
{
    public string id;
    public string name;
    public string headID = "1";
    private int _curLevelId = 0;
    /// <summary>
    /// OpenNextLevel never unlocks past this level id.
    /// </summary>
    private int maxLevelId = 130;
    /// <summary>
    /// Levels per map; OpenNextLevel moves to a new map each time this many levels have been
    /// unlocked.
    /// </summary>
    private int mapLevelNum = 10;
    public string curLevelName;
    public int goldCoin;           //金币
    public int silverCoin;         //银币
    public float exitTime;
    public int totalstarNum;        //总星星数
    public string preSaveDay;       //数据保存的时间
    public string toDay;
    public LoginType preLoginType;
    public LoginType curLoginType;
    public int vigorNum;            //体力值
    /// <summary>
    /// Seconds on the DateTime tick scale, from new TimeSpan(DateTime.Now.Ticks).TotalSeconds, so
    /// it can be compared with the current time taken the same way.
    /// </summary>
    public double preUpdateTime;           //开始增加体力值的时间
    private int timeGapVigor;          //体力值增加时间间距
    public List<userProp> propLst = new List<userProp>();
    public List<userCard> cardLst = new List<userCard>();
    public List<RelatInfo> FriendsInfoLst = new List<RelatInfo>();
    public List<MessageInfo> MessageInfoLst = new List<MessageInfo>();
    public List<OrderInfo> orderlist = new List<OrderInfo>();
    private int maxvigorNum;     //最大体力值

    private int _mapNum = 1;             //关卡地图数

    private Vector3 _mapPos;               //地图的偏移位置


    private List<string> finishGuideLst;

    private int oriTimeGapVigor;//原始体力值时间

    #region 数据定义
    public int curLevelId
    {
        get { return _curLevelId; }
        set { _curLevelId = value; }
    }

    public Vector3 mapPos
    {
        get { return _mapPos; }
        set { _mapPos = value; }
    }

    public int MapNum
    {
        get
        {

            // A stored zero is replaced by 1 and written back, so reads never return 0.
            return (_mapNum = _mapNum == 0 ? 1 : _mapNum);
        }
        set
        {
            _mapNum = value;
        }
    }
    #endregion

    //初始化
    public void InitSaveData(userInfo userData, String uid)
    {
        if (userData == null)
        {
            // A null uid is not equal to String.Empty, so it is assigned as the id; only an empty
            // uid falls back to the default.
            if (uid != String.Empty)
            {
                id = uid;
            }
            else
            {
                id = "10000";
            }

            name = SystemInfo.deviceName;
            if (name == null)
            {
                name = "game user";
            }

            _curLevelId = 1;
            curLevelName = String.Empty;

            exitTime = 0.0f;

            vigorNum = 5;   //默认体力值为5
            // Regeneration counts from the moment a new profile is created.
            preUpdateTime = new TimeSpan(DateTime.Now.Ticks).TotalSeconds;

            goldCoin = 0;
            silverCoin = 0;

            preLoginType = LoginType.none;
            preSaveDay = DateTime.Today.ToString();

            MapNum = 1;
            mapPos = new Vector3(9999.0f, 9999.0f, 9999.0f);
            totalstarNum = 0;
            finishGuideLst = new List<string>();
        }
        else
        {

            id = userData.id;
            name = userData.name;
            if (name == null)
            {
                name = "game user";
            }

            _curLevelId = userData.curLevelId;

            curLevelName = userData.curLevelName;

            goldCoin = userData.goldCoin;
            silverCoin = userData.silverCoin;

            exitTime = userData.exitTime;
            preLoginType = userData.preLoginType;

            preUpdateTime = userData.preUpdateTime;
            vigorNum = userData.vigorNum;

            preSaveDay = userData.preSaveDay;

            MapNum = userData.mapNum;
            mapPos = userData.mapPos;
            finishGuideLst = userData.finishGuide;
            totalstarNum = userData.totalStartNum;
        }
        // Set in both branches, so it always holds the current day after loading.
        toDay = System.DateTime.Today.ToString();
    }

    //送当前数据到服务器返回的数据
    public void SendDataBack(userInfo userData, String uid)
    {
        if (userData != null)
        {
            // Gold always takes the server value, while the level and silver are taken only when
            // the server's level is ahead, and stars only ever increase.
            goldCoin = userData.goldCoin;
            if (userData.curLevelId > curLevelId)
            {

                curLevelId = userData.curLevelId;
                silverCoin = userData.silverCoin;
            }

            if (userData.totalStartNum > totalstarNum)
                totalstarNum = userData.totalStartNum;
        }


    }

    //根据读取的信息去更新画面上的数据
    //(点数，coin,体力)
    public void updateUIfromdata()
    {
        Debug.Log("updateUIfromdata,更新画面UI！！");
        JMFUtils.userUI.SetGoldCoin(goldCoin);    //更新固定金币
        JMFUtils.userUI.setMessageTips(MessageInfoLst.Count);       //信箱
        JMFUtils.userUI.SetStar(totalstarNum);                    //更新星星显示
        JMFUtils.userUI.SetLive(vigorNum);
    }

    public void setPropData(List<userProp> uplst)
    {
        propLst = uplst;
    }

    public void setCardData(List<userCard> uclst)
    {
        cardLst = uclst;
    }

    public List<userProp> getPropData()
    {
        return propLst;
    }

    public List<userCard> getCardData()
    {
        return cardLst;
    }
    //获取本地存储值
    public userInfo GetSaveData()
    {
        // Props, cards, friends, messages and orders are not part of userInfo. The guide list is
        // the same list object, not a copy, and exitTime is the time since the app started rather
        // than the loaded value.
        return new userInfo()
        {
            id = id,
            name = name,
            curLevelId = curLevelId,
            curLevelName = curLevelName,
            exitTime = Time.realtimeSinceStartup,
            goldCoin = goldCoin,
            silverCoin = silverCoin,
            vigorNum = vigorNum,
            preSaveDay = System.DateTime.Today.ToString(),
            preUpdateTime = preUpdateTime,
            mapNum = MapNum,
            mapPos = mapPos,
            finishGuide = finishGuideLst,
            totalStartNum = totalstarNum
        };
    }

    //星星
    public void SetStarNum(int num, bool updateui = false)
    {
        // A change that would take the total below zero is ignored entirely.
        if (totalstarNum + num < 0)
        {
            return;
        }
        int id = 0;
        int.TryParse(JMFUtils.LeveDataMgr.CurLevel, out id);
        // When the current level is not a number or is 0, the whole num is added. Otherwise only
        // the gain over that level's recorded stars is added: recorded 2 and num 3 add 1, while
        // recorded 3 and num 2 add 0.
        if (id == 0)
        {
            totalstarNum += num;
            if (updateui)
            {
                JMFUtils.userUI.SetStar(totalstarNum);
            }
            return;
        }
        userScore scoreinfo = JMFUtils.LeveDataMgr.GetScoreInfoFromId(id);
        if (scoreinfo == null)
        {
            totalstarNum += num;
        }
        else
        {
            totalstarNum += scoreinfo.starNum > num ? 0 : num - scoreinfo.starNum;
        }
        if (updateui)
        {
            JMFUtils.userUI.SetStar(totalstarNum);
        }

    }

    //根据id获取order对象
    public OrderInfo getOrderbyId(string orderid)
    {
        // Linear search that returns the first order with a matching id, or null if none matches.
        foreach (OrderInfo oi in orderlist)
        {
            if (oi.orderID.Equals(orderid))
                return oi;
        }
        return null;
    }

    //获取星星数
    public int GetStarNum()
    {
        return totalstarNum;
    }

    //扣取金币，可以扣到0

    public bool PayGoldCoin(int num, bool updateUI = false)
    {
        // num is negative to spend. With 5 gold, num -5 leaves 0 and succeeds, while -6 is refused
        // and leaves the gold unchanged.
        if (goldCoin + num < 0)
        {
            return false;
        }
        goldCoin += num;
        if (updateUI)
        {
            JMFUtils.userUI.SetGoldCoin(goldCoin);
        }
        return true;
    }
    //扣取银币，可以扣到0
    public bool PaySilverCoin(int num, bool updateUI = false)
    {
        if (silverCoin + num < 0)
        {
            return false;
        }
        silverCoin += num;
        if (updateUI)
        {
            JMFUtils.userUI.SetSilverCoin(silverCoin);
        }
        return true;
    }

    public void SetGoldCoinNum(int num)
    {
        goldCoin = num;
    }

    public void SetGoldCoinNumfromServer(int num)
    {
        goldCoin = num;
        JMFUtils.userUI.SetGoldCoin(goldCoin);
    }

    public int GetSilverCoin()
    {
        return silverCoin;
    }

    public int GetGoldCoin()
    {
        return goldCoin;
    }

    public void OpenNextLevel()
    {
        // Only finishing the highest unlocked level unlocks the next one, and only below
        // maxLevelId. Going from level 10 to 11 gives 11 % 10 == 1, which moves MapNum on to the
        // next map.
        if (JMFUtils.LeveDataMgr.CurLevel == curLevelId.ToString() && curLevelId < maxLevelId)
        {
            curLevelId += 1;
            if (curLevelId % mapLevelNum == 1)
            {
                MapNum += 1;
            }
        }
    }

    //获取到恢复体力值还有多长时间
    public int GetVigorTime()
    {
        // Regenerates first, so the time is measured from the latest whole point. -100 signals
        // full vigor, and UserDataUI checks for that value. For example, with preUpdateTime 1000,
        // a gap of 10 and now 1004, the result is 6 seconds.
        UpdateVigor(true);
        if (vigorNum >= maxvigorNum)
        {
            return -100;
        }

        TimeSpan nowtime = new TimeSpan(DateTime.Now.Ticks);

        int seconds = (int)(preUpdateTime + timeGapVigor - nowtime.TotalSeconds);

        return seconds;
    }

    public void UpdateVigor(bool updateUI)
    {
        if (vigorNum >= maxvigorNum)
        {
            return;
        }
        TimeSpan nowtime = new TimeSpan(DateTime.Now.Ticks);

        double timediff = nowtime.TotalSeconds - preUpdateTime;
        // Only whole gaps count. With 25 seconds elapsed and a 10-second gap, 2 points are added
        // and preUpdateTime moves forward 20 seconds, keeping the 5-second partial toward the next
        // point.
        double timeneed = timediff / timeGapVigor;
        if (timeneed < 1)
        {

            return;
        }
        vigorNum += (int)timeneed;
        // Reaching the cap, or going negative on overflow, sets vigor to the cap and restarts the
        // clock at now, so time spent full earns nothing later.
        if (vigorNum >= maxvigorNum || vigorNum < 0)
        {
            vigorNum = maxvigorNum;
            preUpdateTime = nowtime.TotalSeconds;
        }
        else
        {
            preUpdateTime = preUpdateTime + (int)timeneed * timeGapVigor;
        }
        if (updateUI)
            JMFUtils.userUI.SetLive(vigorNum);

        JMFUtils.ahiveMgr.SaveData();

    }

    /// <summary>
    /// A change that would go below zero is refused. When vigor is full before or after the change,
    /// the regeneration clock restarts at now, so a spend from full starts a fresh gap. Additions
    /// are not capped here, so vigor can end above maxvigorNum.
    /// </summary>
    public bool UpdateVigorNum(int num, bool updateui)
    {
        if (vigorNum + num < 0)
        {
            Debug.Log("not have vigor !!!!!");
            return false;
        }
        if (vigorNum >= maxvigorNum)
        {
            preUpdateTime = new TimeSpan(DateTime.Now.Ticks).TotalSeconds;
        }

        vigorNum += num;
        if (vigorNum >= maxvigorNum)
        {
            preUpdateTime = new TimeSpan(DateTime.Now.Ticks).TotalSeconds;
        }
        if (updateui)
        {
            JMFUtils.userUI.SetLive(vigorNum);
        }

        JMFUtils.ahiveMgr.SaveData();
        return true;
    }

    public int GetVigorNum()
    {
        return vigorNum;
    }

    public int SetVigorToFull()
    {
        // Leaves preUpdateTime and the saved data untouched.
        vigorNum = maxvigorNum;
        return vigorNum;
    }

    /// <summary>
    /// UserDataUI.Start passes its inspector values here before it first asks for the vigor time.
    /// </summary>
    public void SetTimeConfig(int time, int maxvigor)
    {
        this.timeGapVigor = time;
        this.maxvigorNum = maxvigor;
    }

    public int GetRecvInt()
    {
        return this.timeGapVigor;
    }

    public int GetMaxVigor()
    {
        return this.maxvigorNum;
    }

    public void EquipmentSetTime(int pbl)
    {
        // pbl is a percentage of the gap: a gap of 10 with pbl 50 becomes 5. A pbl of 0 restores
        // the gap saved by the last nonzero call.
        if (pbl != 0)
        {
            oriTimeGapVigor = timeGapVigor;
            timeGapVigor = (int)(timeGapVigor * pbl * 0.01f);
        }
        else
        {
            timeGapVigor = oriTimeGapVigor;
        }
    }
    #region 玩家引导
    public void SetGuide(string levelName)
    {
        // CheckGuide creates the list when it is null, so the Add that follows has a list to add
        // to, and each name is stored once.
        if (!CheckGuide(levelName))
            finishGuideLst.Add(levelName);
    }

    public bool CheckGuide(string levelname)
    {
        if (finishGuideLst == null)
        {
            finishGuideLst = new List<string>();
        }
        if (finishGuideLst.Contains(levelname))
        {
            return true;
        }
        return false;
    }
    #endregion
    //倒计时
    public void jisuanTime()
    {
        // Logs the absolute difference between a fixed date and now, as days, hours, minutes and
        // seconds with Chinese unit labels, followed by the total in seconds.
        DateTime ThisDate;                //声明日期类型。    
        DateTime FutureDate = DateTime.Now;
        ThisDate = System.Convert.ToDateTime("2009-04-24 20:00:00");
        string diff = null;
        TimeSpan ts2 = new TimeSpan(ThisDate.Ticks);
        TimeSpan ts3 = new TimeSpan(FutureDate.Ticks);
        TimeSpan ts = ts2.Subtract(ts3).Duration();
        diff = ts.Days.ToString() + "天" + ts.Hours.ToString() + "小时" + ts.Minutes.ToString() + "分钟" + ts.Seconds.ToString() + "秒";
        Debug.Log(diff);
        Debug.Log(ts.TotalSeconds);
    }


}
