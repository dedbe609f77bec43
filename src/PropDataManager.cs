/*
 * Keeps the prop table keyed by id, filled by InitData, and the player's owned counts in a list
 * that doubles as the save data. UseProp checks the count before SetProp changes it. SetProp adds
 * an entry the first time an id is seen.
 */
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 道具表和玩家拥有的道具数量
/// </summary>
public class PropDataManager
{
    private Hashtable allPropHs = new Hashtable();
    private List<userProp> propLst = new List<userProp>();

    public void InitData(PropData data)
    {
        foreach (PropInfo info in data.allPropDataLst)
        {
            allPropHs[info.id] = info;
        }
    }

    public PropInfo GetPropInfoFromID(int id)
    {
        // An id missing from the table gives null.
        return (PropInfo)allPropHs[id];
    }

    public int GetPropNumFromID(int id)
    {
        userProp p = FindProp(id);
        return p == null ? 0 : p.propCnt;
    }

    /// <summary>
    /// 增减道具数量，inGame为关卡中购买
    /// </summary>
    public void SetProp(int id, int num, bool inGame)
    {
        userProp p = FindProp(id);
        if (p == null)
        {
            p = new userProp();
            p.propID = id;
            propLst.Add(p);
        }
        p.propCnt += num;
    }

    /// <summary>
    /// 使用道具，num为负数；数量不够时不使用并返回false
    /// </summary>
    public bool UseProp(int id, int num)
    {
        // With 1 owned and num -1 the sum is 0 and the use goes ahead; with 0 owned it is -1 and
        // nothing changes.
        if (GetPropNumFromID(id) + num < 0)
        {
            return false;
        }
        SetProp(id, num, false);
        return true;
    }

    public List<userProp> GetSaveData()
    {
        return propLst;
    }

    public void SetSaveData(List<userProp> data)
    {
        // A null save becomes an empty list, so FindProp never searches null.
        propLst = data == null ? new List<userProp>() : data;
    }

    private userProp FindProp(int id)
    {
        return propLst.Find(p => p.propID == id);
    }
}
