/*
 * Keeps player data as JSON in one save folder: login.json, setting.json and one user_<id>.json
 * per user. SetCurSaveData hands each section of a user file to its manager, and SaveData collects
 * the sections back from those same managers into the file of curUserId, so whichever user was
 * opened last is the one saved. SaveServerData and mergeSaveData are both built on these two
 * methods.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;
using UnityEngine;

/// <summary>
/// 存档管理：上次登录信息、设置，以及每个用户一份的存档（资料、道具、卡牌、分数、签到、商店），
/// 以JSON文本存放在 Application.persistentDataPath/save 下
/// </summary>
public class ArchiveManager
{
    public const string LocalUserId = "999999";

    /// <summary>
    /// 一个用户的全部存档
    /// </summary>
    public class UserSave
    {
        public userInfo user;
        public List<userProp> props;
        public List<userCard> cards;
        public List<userScore> scores;
        public SignInfo sign;
        public List<ShopInfo> shop;
    }

    /// <summary>
    /// A Vector3 is stored as a JSON array of x, y and z, so (1, 2.5, 0) becomes [1,2.5,0]; reading
    /// takes elements 0 to 2.
    /// </summary>
    private class Vector3Converter : JsonConverter<Vector3>
    {
        public override Vector3 Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            float[] v = JsonSerializer.Deserialize<float[]>(ref reader, options);
            return new Vector3(v[0], v[1], v[2]);
        }

        public override void Write(Utf8JsonWriter writer, Vector3 value, JsonSerializerOptions options)
        {
            JsonSerializer.Serialize(writer, new float[] { value.x, value.y, value.z }, options);
        }
    }

    /// <summary>
    /// IncludeFields is needed because UserSave holds public fields, not properties; the converter
    /// covers any Vector3 values among them.
    /// </summary>
    private static readonly JsonSerializerOptions options = new JsonSerializerOptions
    {
        IncludeFields = true,
        WriteIndented = true,
        Converters = { new Vector3Converter() }
    };

    public string curUserId;

    private string SaveDir
    {
        get
        {
            string dir = Path.Combine(Application.persistentDataPath, "save");
            Directory.CreateDirectory(dir);
            return dir;
        }
    }

    /// <summary>
    /// A missing file gives null, which callers either replace with a fresh object or pass on.
    /// </summary>
    private T Read<T>(string name) where T : class
    {
        string path = Path.Combine(SaveDir, name);
        return File.Exists(path) ? JsonSerializer.Deserialize<T>(File.ReadAllText(path), options) : null;
    }

    private void Write(string name, object data)
    {
        File.WriteAllText(Path.Combine(SaveDir, name), JsonSerializer.Serialize(data, data.GetType(), options));
    }

    private static string UserFile(string uid)
    {
        return "user_" + uid + ".json";
    }

    /// <summary>
    /// 读取上次登录信息和设置，并打开上次用户的存档
    /// </summary>
    public void LoadSave()
    {
        // Login info is read first because the user opened below is the login manager's previous
        // user.
        JMFUtils.loginMgr.Init(Read<LoginInfo>("login.json"));
        SettingDataManager.GetInstance().InitData(Read<SettingInfo>("setting.json"));
        SetCurSaveData(JMFUtils.loginMgr.preUserId);
    }

    /// <summary>
    /// 把该用户的存档交给各管理器
    /// </summary>
    public void SetCurSaveData(string userId)
    {
        curUserId = userId;
        // Without a file every section is null; only cards is replaced by an empty list before it
        // is handed over.
        UserSave data = Read<UserSave>(UserFile(userId)) ?? new UserSave();
        JMFUtils.UserMgr.InitSaveData(data.user, userId);
        JMFUtils.propDataMgr.SetSaveData(data.props);
        JMFUtils.UserMgr.setCardData(data.cards ?? new List<userCard>());
        JMFUtils.LeveDataMgr.setScoreSaveData(data.scores);
        JMFUtils.signInMgr.InitSign(data.sign);
        JMFUtils.shopDataMgr.SetSaveData(data.shop);
    }

    /// <summary>
    /// 把各管理器的数据写回当前用户的存档，并保存登录信息和设置
    /// </summary>
    public void SaveData()
    {
        // Overwrites the file of curUserId with each manager's current data; settings are written
        // only once they are loaded, so a null never replaces setting.json.
        Write(UserFile(curUserId), new UserSave
        {
            user = JMFUtils.UserMgr.GetSaveData(),
            props = JMFUtils.propDataMgr.GetSaveData(),
            cards = JMFUtils.UserMgr.getCardData(),
            scores = JMFUtils.LeveDataMgr.getScoreSaveData(),
            sign = JMFUtils.signInMgr.GetSaveData(),
            shop = JMFUtils.shopDataMgr.GetSaveData()
        });
        Write("login.json", JMFUtils.loginMgr.GetSaveData());
        SettingInfo setting = SettingDataManager.GetInstance().GetSettingData();
        if (setting != null)
        {
            Write("setting.json", setting);
        }
    }

    /// <summary>
    /// 服务器下载的数据存为该用户的存档并打开：下载的数值替换存档里的对应字段，名字、头像、引导、地图位置等其余字段保留；没有存档时从新用户的记录开始
    /// </summary>
    public void SaveServerData(string uid, userInfo user, List<userProp> props, List<userCard> cards, List<userScore> scores)
    {
        UserSave data = Read<UserSave>(UserFile(uid)) ?? new UserSave();
        // A new or userless file takes a user record from the user manager after it is initialised
        // for uid, so the copies below have a target.
        if (data.user == null)
        {
            JMFUtils.UserMgr.InitSaveData(null, uid);
            data.user = JMFUtils.UserMgr.GetSaveData();
        }
        // Only these six values come from the server; every other field of the stored record
        // stays.
        data.user.id = user.id;
        data.user.goldCoin = user.goldCoin;
        data.user.silverCoin = user.silverCoin;
        data.user.curLevelId = user.curLevelId;
        data.user.vigorNum = user.vigorNum;
        data.user.totalStartNum = user.totalStartNum;
        // The lists are replaced whole; the sign and shop sections keep their stored values.
        data.props = props;
        data.cards = cards;
        data.scores = scores;
        Write(UserFile(uid), data);
        SetCurSaveData(uid);
    }

    /// <summary>
    /// 把本机默认用户999999的进度合并进当前打开的uid存档：关卡、星星取大，金币、银币、道具相加，
    /// 每关分数取最好；合并后本机存档删除，不会重复合并
    /// </summary>
    public void mergeSaveData(string uid)
    {
        string localPath = Path.Combine(SaveDir, UserFile(LocalUserId));
        // The local save is read before SetCurSaveData switches the managers to uid.
        UserSave local = Read<UserSave>(UserFile(LocalUserId));
        if (local == null || uid == LocalUserId)
        {
            return;
        }
        SetCurSaveData(uid);
        UserBaseDataManager user = JMFUtils.UserMgr;
        if (local.user != null)
        {
            // Example: level 12 with 300 gold, merged with a local save at level 15 with 50 gold,
            // gives level 15 and 350 gold.
            user.curLevelId = Math.Max(user.curLevelId, local.user.curLevelId);
            user.totalstarNum = Math.Max(user.totalstarNum, local.user.totalStartNum);
            user.goldCoin += local.user.goldCoin;
            user.silverCoin += local.user.silverCoin;
        }
        foreach (userProp p in local.props ?? new List<userProp>())
        {
            JMFUtils.propDataMgr.SetProp(p.propID, p.propCnt, false);
        }
        // Per level, a score found only in the local save is added as it is; for a level in both,
        // score and stars each take the higher value, so 1200 with 2 stars against 900 with 3
        // gives 1200 with 3.
        List<userScore> scores = JMFUtils.LeveDataMgr.getScoreSaveData();
        foreach (userScore s in local.scores ?? new List<userScore>())
        {
            userScore mine = scores.Find(x => x.LevelID == s.LevelID);
            if (mine == null)
            {
                scores.Add(s);
            }
            else
            {
                mine.scoreNum = Math.Max(mine.scoreNum, s.scoreNum);
                mine.starNum = Math.Max(mine.starNum, s.starNum);
            }
        }
        SaveData();
        // The local file is deleted only after SaveData has written the merged result under uid.
        File.Delete(localPath);
    }
}
