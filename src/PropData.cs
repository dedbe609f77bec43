/*
 * Builds the item table from a DataTable. Each row is parsed by PropInfo.init, then added both to
 * a serialized list and to a Hashtable keyed by item id, which GetPropDataHs returns. PropInfo
 * reads fixed column positions and derives its type from its id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using UnityEngine;

/// <summary>
/// 道具数据文件
/// </summary>
[Serializable]
public class PropData : ScriptableObject
{
    [SerializeField]
    public List<PropInfo> allPropDataLst = new List<PropInfo>();

    /// <summary>
    /// This private Hashtable is not saved with the asset. It holds entries only from SetData calls
    /// made on this instance.
    /// </summary>
    private Hashtable allPropHs = new Hashtable();
    public void SetData(DataTable data)
    {
        foreach (DataRow row in data.Rows)
        {
            PropInfo pi = new PropInfo();
            pi.init(row.ItemArray);
            allPropDataLst.Add(pi);
            // Hashtable.Add throws on a repeated id, and the rows before it stay added.
            allPropHs.Add(pi.id,pi);
        }
    }

    public Hashtable GetPropDataHs()
    {
        return allPropHs;
    }
}
//道具表单数据
[Serializable]
public class PropInfo
{
    public int id;
    public string name;
    public string describe;
    public int num;
    public int addtime;
    public int addMove;
    public string imgName;
    public PropType type;
    public bool canBeUseInPack;
    /// <summary>
    /// Columns are read in order: 0 id, 1 name, 2 addMove, 3 addtime, 4 num, 5 describe, 6 imgName,
    /// 7 pack flag. int.Parse throws on a non-numeric cell.
    /// </summary>
    public void init(object[] data)
    {
       this.id = int.Parse(data[0].ToString());
       this.name = data[1].ToString();
       this.addMove = int.Parse(data[2].ToString());
       this.addtime = int.Parse(data[3].ToString());
       this.num = int.Parse(data[4].ToString());
       this.describe = data[5].ToString();
       this.imgName = data[6].ToString();
       string temp = data[7].ToString();
       // Only the exact lowercase string "y" enables use from the pack; any other value, including
       // "Y" or an empty cell, gives false.
       if (temp == "y")
       {
           this.canBeUseInPack = true;
       }
       else
       {
           this.canBeUseInPack = false;
       }

       // The type depends only on the id. For example, id 3 gives addTime, and any id outside 1 to
       // 8 gives none.
       switch (this.id)
       {
           case 1:
           type = PropType.magicHand;
           break;

           case 2:
           type = PropType.vortex;
           break;

           case 3:
           type = PropType.addTime;
           break;

           case 4:
           type = PropType.addMoves;
           break;

           case 5:
           type = PropType.hammer;
           break;

           case 6:
           type = PropType.shark;
           break;

           case 7:
           type = PropType.fishReset;
           break;
           case 8:
            type = PropType.vigorBottle;
           break;
           default:
           type = PropType.none;
           break;
       }
    }
}
