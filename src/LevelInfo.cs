/*
 * Turns rows of a level table into LevelInfo records: LevelsData.SetData appends one LevelInfo per
 * DataRow in row order, and each record parses its own row's ItemArray in init.
 */
using System;
using System.Collections.Generic;
using System.Data;
using UnityEngine;
[Serializable]
public class LevelsData:ScriptableObject {
    [SerializeField]
    public List<LevelInfo> allLevelsDataLst = new List<LevelInfo>();
    public void  SetData(DataTable data) {
       foreach(DataRow d in data.Rows){
           LevelInfo levelInfo = new LevelInfo();
           levelInfo.init(d.ItemArray);
           allLevelsDataLst.Add(levelInfo);
       }
    }
}
[Serializable]
public class LevelInfo {
    public int id;
    public bool islock;
    public List<string> canbuyItemLst =new List<string>();//道具名称，道具数量
    public void init(object[] data) {
            id=int.Parse(data[0].ToString());
            string islockStr = data[1].ToString(); ;
            // Only the exact string "n" unlocks the level; "N", an empty cell or any other value
            // locks it.
            if (islockStr == "n") {
                islock = false;
            } else {
                islock = true;
            }
            string p1=data[2].ToString();
            string p2=data[3].ToString();
            string p3 = data[4].ToString();
            // Columns 2 to 4 are kept only when not empty, so a row with values "a", "", "c"
            // yields two entries.
            if (p1 != string.Empty) {
                canbuyItemLst.Add(p1);
            }
            if (p2 != string.Empty) {
                canbuyItemLst.Add(p2);
            }
            if (p3!=string.Empty) {
                canbuyItemLst.Add(p3);
            }
    }
}
