/*
 * Builds the shop table from a DataTable. Each row is parsed by ShopInfo.init into a serialized
 * list. A shop entry can bundle several items, which are decoded from one text column into partial
 * PropInfo objects.
 */
using System;
using System.Collections.Generic;
using System.Data;
using UnityEngine;

[Serializable]
public class ShopData : ScriptableObject
{
    [SerializeField]
    public List<ShopInfo> allShopDataLst = new List<ShopInfo>();

    /// <summary>
    /// Rows are appended, so calling this twice on the same asset duplicates every entry.
    /// </summary>
    public void SetData(DataTable data)
    {
        foreach (DataRow row in data.Rows)
        {
            ShopInfo si = new ShopInfo();
            si.init(row.ItemArray);
            allShopDataLst.Add(si);
        }
    }
}
/// <summary>
/// 商店数据单体
/// </summary>
[Serializable]
public class ShopInfo
{
    public int id;
    public string name;
    public string describe;
    public string spriteName;
    public int propID;
    public int goldCoin;
    public int silverCoin;
    public int disCount;
    public List<PropInfo> propLst = new List<PropInfo>();
    public string payType;
    public string Billing;
    public bool canUpdateInPack;
    //表单数据简析
    public void init(object[] data)
    {
        // Columns are read in order: 0 id, 1 name, 2 goldCoin, 3 silverCoin, 4 describe, 5
        // contents, 6 spriteName, 7 payType, 8 Billing, 9 pack flag.
        this.id = int.Parse(data[0].ToString());
        this.name = data[1].ToString();
        this.goldCoin = int.Parse(data[2].ToString());
        this.silverCoin = int.Parse(data[3].ToString());
        this.describe = data[4].ToString();
        string contentStr = data[5].ToString();
        // Contents are '-'-separated "id x count" pairs. For example, "1x3-5x2" adds item 1 with
        // num 3 and item 5 with num 2, and only id and num are set on each. An empty cell adds
        // nothing, and a pair without 'x' throws on nP[1].
        if (contentStr != string.Empty)
        {
            string[] temp = contentStr.Split('-');
            foreach (string i in temp)
            {
                string[] nP = i.Split('x');
                PropInfo p = new PropInfo();
                p.id = int.Parse(nP[0]);
                p.num = int.Parse(nP[1]);
                this.propLst.Add(p);
            }
        }
        this.spriteName = data[6].ToString();
        this.payType = data[7].ToString();
        this.Billing = data[8].ToString();
        string tempStr = data[9].ToString();
        // Only the exact lowercase "y" sets canUpdateInPack.
        if (tempStr == "y")
        {
            this.canUpdateInPack = true;
        }
        else
        {
            this.canUpdateInPack = false;
        }
    }
}
