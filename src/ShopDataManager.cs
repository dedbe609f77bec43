/*
 * Holds the shop catalogue of ShopInfo entries and runs purchases against it. InitData fills
 * ItemLst and the id-keyed AllItemHs table. SetSaveData, or the first GetShopData call, picks the
 * list the shop shows, and BuyItem looks items up in AllItemHs. Gold-priced items go straight to
 * server action 8101. RMB-priced items post an order with action 9101 and then call LTSDK pay; its
 * result comes back through GmccBillBack and, on success, is reported again via action 8101 in
 * GmccPayBack. Server callbacks apply the goods with UpdateProp or notify the matching feature
 * object, while the static inpurchase flag and a three-second timer block overlapping purchases.
 */
using UnityEngine;
using System.Collections;
using System.Xml.Serialization;
using System.Collections.Generic;
using System;



public class ShopDataManager
{
    private List<ShopInfo> ItemLst;
    /// <summary>
    /// Maps item id to ShopInfo. SetSaveData overwrites entries by id, so an item loaded from saved
    /// data replaces the catalogue entry that BuyItem would otherwise find.
    /// </summary>
    private Hashtable AllItemHs = new Hashtable();
    private List<ShopInfo> coinLst = new List<ShopInfo>();
    private List<ShopInfo> propLst = new List<ShopInfo>();
    private List<ShopInfo> comboLst = new List<ShopInfo>();
    /// <summary>
    /// Stays empty until SetSaveData or the first GetShopData call. When no saved data is given, it
    /// refers to the ItemLst object itself rather than a copy.
    /// </summary>
    private List<ShopInfo> saveDataLst = new List<ShopInfo>();
    [HideInInspector]
    public Hashtable allPropHS = new Hashtable();
    [HideInInspector]
    public Hashtable allPropHS1 = new Hashtable();
    /// <summary>
    /// curItem and curBuyNum remember the purchase in flight so that buyCallback and GmccCallback
    /// can apply it; each BuyItem call that gets past its checks overwrites them.
    /// </summary>
    private ShopInfo curItem;
    [HideInInspector]
    public PropType curState;
    private int curBuyNum;
    /// <summary>
    /// Starts as "PAY" and is replaced only when GetOrBuy receives a non-null result carrying
    /// GetMode.
    /// </summary>
    private string mode = "PAY";
    private tk2dTextMesh txt;
    /// <summary>
    /// Set by GetpayTypefromId and read again in GmccCallback's failure branch to choose between
    /// only logging and resyncing the gold balance.
    /// </summary>
    private bool payByRMB;
    private string sId;
     [HideInInspector]
    public PropAnchorPosition propAnchorPos;

    /// <summary>
    /// One-shot timer started by BuyItem; its Elapsed handler clears inpurchase.
    /// </summary>
    private System.Timers.Timer t = new System.Timers.Timer();
    /// <summary>
    /// Static, so the purchase lock is shared by every ShopDataManager instance.
    /// </summary>
    public static bool inpurchase = false;
    private bool isPush;

    /// <summary>
    /// Skips null entries. Two entries with the same id make Hashtable.Add throw ArgumentException.
    /// </summary>
    public void InitData(ShopData data)
    {
        ItemLst = new List<ShopInfo>();

        foreach (ShopInfo item in data.allShopDataLst)
        {
            if (item != null)
            {
                ItemLst.Add(item);
                AllItemHs.Add(item.id, item);
            }
        }
    }

    public void SetSaveData(List<ShopInfo> dataLst)
    {
        // A null or empty list falls back to ItemLst. The indexer assignment below replaces
        // entries instead of throwing, so when ids repeat, the last entry wins.
        if (dataLst == null || dataLst.Count == 0)
        {
            saveDataLst = ItemLst;
        }
        else
        {
            saveDataLst = dataLst;
        }
        foreach (ShopInfo item in saveDataLst)
        {
            AllItemHs[item.id] = item;
        }
    }

    /// <summary>
    /// Returns the list reference itself, so callers share it with this manager.
    /// </summary>
    public List<ShopInfo> GetSaveData()
    {
        return saveDataLst;
    }

    /// <summary>
    /// Gets the shop data.
    /// </summary>
    /// <returns>The shop data.</returns>
    public List<ShopInfo> GetShopData(int num)
    {
        // On first use without saved data, adopts ItemLst. AllItemHs is filled only when it is
        // still empty, which avoids a duplicate-key throw after InitData.
        if (saveDataLst.Count == 0)
        {
            saveDataLst = ItemLst;
            if (AllItemHs.Count == 0)
            {
                foreach (ShopInfo item in saveDataLst)
                {
                    AllItemHs.Add(item.id, item);
                }
            }
        }

        List<ShopInfo> items = new List<ShopInfo>();

        // Tab 0 takes ids 50–99, tab 1 takes ids 0–49 and tab 2 takes ids 100 and up. Any other
        // num gives an empty list. For example, ids {3, 60, 101} with num 0 yield [60]; negative
        // ids appear in no tab.
        foreach (ShopInfo item in saveDataLst)
        {
            if (num == 0)
            {
                if (item.id >= 50 && item.id < 100)
                {
                    items.Add(item);
                }
            }
            else if (num == 1)
            {
                if (item.id >= 0 && item.id < 50)
                {
                    items.Add(item);
                }
            }
            else if (num == 2)
            {
                if (item.id >= 100)
                {
                    items.Add(item);
                }
            }
        }
        return items;
    }

    /// <summary>
    /// Linear search of ItemLst, the InitData catalogue, not of saveDataLst. Returns null when no
    /// item matches.
    /// </summary>
    public ShopInfo GetShopInfoFromID(int id)
    {
        foreach (ShopInfo item in ItemLst)
        {
            if (item.id == id)
            {
                return item;
            }
        }
        return null;
    }

    /// <summary>
    /// Searches ItemLst the same way as GetShopInfoFromID.
    /// </summary>
    public ShopInfo GetShopOriInfoFromID(int id)
    {
        foreach (ShopInfo item in ItemLst)
        {
            if (item.id == id)
            {
                return item;
            }
        }
        return null;
    }

    /// <summary>
    /// A null or empty payType means RMB only while the game state is OnGame. "RMB" always means
    /// RMB, and any other string means gold. The result is also stored in payByRMB.
    /// </summary>
    private bool GetpayTypefromId(ShopInfo cur)
    {
        if (cur.payType == null || cur.payType == string.Empty)
        {
            if (GameStateManager.curGameState == GameState.OnGame)
            {
                payByRMB = true;
            }
            else
            {
                payByRMB = false;
            }
        }
        else if (cur.payType == "RMB")
        {
            payByRMB = true;
        }
        else
        {
            payByRMB = false;
        }
        return payByRMB;
    }

    public void BuyItem(int id, int num = 1, string Mode = "PAY")
    {
        // The timer is restarted before the lock check, so even a rejected call extends the
        // three-second window. For example, taps at 0 s and 2 s: the second is rejected and
        // inpurchase clears at about 5 s.
        StartTimmer();
        if (inpurchase)
        {
            return;
        }
        inpurchase = true;
        // Clearing the delegate before adding leaves payErrorBack as its only subscriber.
        JMFUtils.transAtionBack = null;
        JMFUtils.transAtionBack += payErrorBack;

        sId = GameSetting.Instance.Pid;
        // Without a Pid the player is sent to log in again. inpurchase stays true until the timer
        // clears it.
        if (sId == null || sId == string.Empty)
        {
            JMFUtils.loginMgr.reLogin();
            return;
        }

        curItem = (ShopInfo)AllItemHs[id];
        curBuyNum = num;
        payByRMB = GetpayTypefromId(curItem);
        if (!payByRMB)
        {
            // The gold price is goldCoin × num, checked against the local balance before the
            // server call. For example, goldCoin 20 and num 3 need 60 coins and send Gold 60.
            // Items with goldCoin 0 send nothing.
            if (curItem.goldCoin > 0)
            {
                if (JMFUtils.UserMgr.GetGoldCoin() >= curItem.goldCoin * num)
                {
                    ActionParam param = new ActionParam();
                    string time_str = DateTime.Now.ToString("MMddHHmmss");
                    param["CionUpdateId"] = time_str;
                    param["Type"] = "USE";
                    param["Gold"] = curItem.goldCoin * num;
                    param["GoodsSn"] = curItem.id;
                    param["GoodsNum"] = 1;
                    param["GoodsInnerNum"] = 1;
                    param["GoodsDiscount"] = 10;
                    param["GlobalDiscount"] = 10;
                    param["pmtAmount"] = curItem.silverCoin;

                    // Items that can go into the pack are settled by buyCallback. Others go to
                    // GmccCallback, which notifies the feature object for that id.
                    Net.Instance.Send(8101, curItem.canUpdateInPack ? buyCallback : GmccCallback, param, true);
                }
                else
                {
                    JMFUtils.AllGameTipUI.OpenShopingBackTip(false);
                }
            }


        }
        else
        {
            // PackType is curItem.id, so orderShopInfo is the same item read from ItemLst, and it
            // supplies the Billing code for the SDK.
            OrderInfo info = InitOrder(curItem);
            ShopInfo orderShopInfo = GetShopInfoFromID(info.PackType);

            ActionParam param = new ActionParam();
            string time_str = DateTime.Now.ToString("MMddHHmmss");
            param["OrderId"] = info.orderID;
            param["Pid"] = GameSetting.Instance.Pid;
            param["Amt"] = info.amount.ToString();
            param["Pack_Type"] = info.PackType.ToString();
            param["Order_Date"] = System.DateTime.Now.ToString();
            param["Pack_Count"] = info.PackCount.ToString();
            param["DeviceID"] = GameSetting.Instance.DeviceID;
            param["GetMode"] = Mode;
            // The order post and the SDK payment below run independently of each other;
            // orderCallback does not wait for or gate the payment.
            Net.Instance.Send(9101, orderCallback, param, true);



            if (orderShopInfo != null)
            {
                string goodIndex = orderShopInfo.Billing;

                // Reset so that GmccBillBack is the only handler for this payment's result.
                JMFUtils.payBackResult = null;
                JMFUtils.payBackResult += GmccBillBack;
                string gmccstr = string.Empty;
                LTSDK.Instance.pay(goodIndex, time_str,orderShopInfo.id.ToString());
            }
        }
    }

    /// <summary>
    /// Gmccs the bill back.解析回调数据
    /// </summary>
    /// <param name="flag">Flag.</param>
    /// <param name="result">Result.</param>
    public void GmccBillBack(int flag, string result)
    {
        // Unsubscribes first, so each pay call is handled once. result is '|'-separated as result
        // code, goods id and order id. Flag 0 means success, 1 failure and 2 cancel; other flags
        // are ignored. For example, flag 1 with "c|105|o" calls payFailed with GoodsId "105".
        JMFUtils.payBackResult -= GmccBillBack;
        string[] results = result.Split('|');
        if (flag == 0)
        {
            ActionResult ar = new ActionResult();
            ar["GoodsId"] = results[1];
            ar["orderId"] = results[2];
            paySuccessed(ar);
        }
        else if (flag == 1)
        {
            ActionResult ar = new ActionResult();
            ar["resultCode"] = results[0];
            ar["GoodsId"] = results[1];
            ar["orderId"] = results[2];
            payFailed(ar);
        }
        else if (flag == 2)
        {
            ActionResult ar = new ActionResult();
            payCanceled(ar);
        }

    }

    /// <summary>
    /// Gmccs the pay back.处理道具变更
    /// </summary>
    /// <param name="orderId">Order identifier.</param>
    /// <param name="gmccindex">Gmccindex.</param>
    public  void GmccPayBack(string orderId, string gmccindex)
    {
        // int.Parse throws FormatException for a non-numeric goods id. For ids 100–103 the gold is
        // the first prop's num, sent as "PAY". Otherwise the gold is the sum of props with id 999,
        // sent as "PAYGOODS". For example, props {999:50, 12:1, 999:10} give goldNum 60.
        int id = int.Parse(gmccindex);
        ShopInfo curShopInfo = GetShopInfoFromID(id);
        int goldNum = 0;
        string mode = "PAYGOODS";
        if (curShopInfo != null)
        {
            if (id >= 100 && id <= 103)
            {
                goldNum = curShopInfo.propLst[0].num;
                mode = "PAY";
            }
            else
            {
                for (int j = 0; j < curShopInfo.propLst.Count; j++)
                {
                    PropInfo curProp = curShopInfo.propLst[j];
                    if (curProp.id == 999)
                    {
                        goldNum += curProp.num;
                    }
                }
            }

        }
        ActionParam param = new ActionParam();
        string time_str = DateTime.Now.ToString("MMddHHmmss");
        param["CionUpdateId"] = orderId;
        param["Type"] = mode;
        param["Gold"] = goldNum;
        param["GoodsSn"] = curShopInfo.id;
        param["GoodsNum"] = 1;
        param["GoodsInnerNum"] = goldNum;
        param["GoodsDiscount"] = 10;
        param["GlobalDiscount"] = 10;
        param["pmtAmount"] =  curShopInfo.silverCoin;

        // The server's reply is handled by GmccCallback, the same path as gold purchases of items
        // that cannot go into the pack.
        Net.Instance.Send(8101, GmccCallback, param, true);
    }

    /// <summary>
    /// A yes answer opens tab 2, the ids 100-and-up list. The handler removes itself from gameTip
    /// whatever the answer.
    /// </summary>
    public void ToBuyCoin(bool isbuy)
    {
        if (isbuy && JMFUtils.shopUI != null)
        {
            JMFUtils.shopUI.SwitchShop(2);
        }
        JMFUtils.gameTip -= ToBuyCoin;
    }

    /// <summary>
    /// Needs a non-empty propLst, since PackCount is read from element 0. orderID is the current
    /// time to the second, so two orders in the same second share an id.
    /// </summary>
    public OrderInfo InitOrder(ShopInfo info)
    {
        OrderInfo order = new OrderInfo();
        order.orderID = System.DateTime.Now.ToString("MMddHHmmss");
        order.amount = info.silverCoin;
        order.PackType = info.id;
        order.OrderTime = System.DateTime.Now.ToString();
        order.PackCount = info.propLst[0].num;
        order.orderSts = 0;
        return order;
    }

    public  OrderInfo InitOrder(int money, int itemid, int count)
    {
        OrderInfo order = new OrderInfo();
        order.orderID = System.DateTime.Now.ToString("MMddHHmmss");
        order.amount = money;
        order.PackType = itemid;
        order.OrderTime = System.DateTime.Now.ToString();
        order.PackCount = count;
        order.orderSts = 0;
        return order;
    }


    /// <summary>
    /// Looks the order up in UserMgr by the server's orderId and logs its fields as one
    /// comma-joined line; nothing happens when either is missing.
    /// </summary>
    void orderCallback(ActionResult actionResult)
    {
        if (actionResult != null)
        {
            string orderId = actionResult.Get<string>("orderId");
            OrderInfo curOrder = JMFUtils.UserMgr.getOrderbyId(orderId);
            if (curOrder != null)
            {
                string dataStr = curOrder.orderID + "," + JMFUtils.loginMgr.curUserID + "," + GameSetting.Instance.Pid + "," + curOrder.amount.ToString() + "," + curOrder.PackType.ToString() + "," + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "," + curOrder.PackCount.ToString();
                Debug.Log(dataStr);

                ShopInfo selcuritem = GetShopInfoFromID(curOrder.PackType);

            }
        }

    }

    /// <summary>
    /// Each prop's amount is multiplied by buyBum; for example, num 3 bought twice adds 6. Id 999
    /// adds gold and id 998 adds silver (and saves). Any other id goes to propDataMgr, with a flag
    /// saying whether a game is in progress.
    /// </summary>
    public void UpdateProp(ShopInfo info, int buyBum)
    {
        int fin = info.propLst.Count;
        for (int j = 0; j < fin; j++)
        {
            PropInfo curProp = info.propLst[j];
            if (curProp.id != 999 && curProp.id != 998)
            {
                if (GameStateManager.curGameState == GameState.OnGame)
                {
                    JMFUtils.propDataMgr.SetProp(curProp.id, curProp.num * buyBum, true);
                }
                else
                {
                    JMFUtils.propDataMgr.SetProp(curProp.id, curProp.num * buyBum, false);
                }
                
            }
            else if(curProp.id ==999)
            {
                JMFUtils.UserMgr.goldCoin += curProp.num * buyBum;
                JMFUtils.userUI.SetGoldCoin(JMFUtils.UserMgr.goldCoin);
            }else{
                JMFUtils.UserMgr.silverCoin += curProp.num * buyBum;
                JMFUtils.userUI.SetSilverCoin(JMFUtils.UserMgr.silverCoin);
                JMFUtils.ahiveMgr.SaveData();
            }
        }
    }

    void buyCallback(ActionResult actionResult)
    {
        if (actionResult != null)
        {
            // A coinUpdateResult of 0 means success. The goods are applied first, and then the
            // gold balance is overwritten with the server's goldNum, so the server's value
            // replaces any gold that UpdateProp just added.
            int result = actionResult.Get<int>("coinUpdateResult");
            if (result == 0)
            {
                UpdateProp(curItem, curBuyNum);
                JMFUtils.UserMgr.SetGoldCoinNumfromServer(actionResult.Get<int>("goldNum"));
                JMFUtils.ahiveMgr.SaveData();
                JMFUtils.AllGameTipUI.OpenShopingBackTip(true);
            }
            else
            {
                Debug.Log("gold not enougth");
                JMFUtils.UserMgr.SetGoldCoinNumfromServer(actionResult.Get<int>("goldNum"));
                JMFUtils.AllGameTipUI.OpenShopingBackTip(false);
            }
        }
    }

    public void addcoin()
    {
        JMFUtils.AllGameTipUI.PopShopingTip(9);
    }

    void GmccCallback(ActionResult actionResult)
    {
        if (actionResult != null)
        {
            int result = actionResult.Get<int>("coinUpdateResult");
            if (result == 0)
            {
                // The item comes from the server's itemId rather than curItem, because this
                // callback also handles RMB reports sent by GmccPayBack.
                int itemId = actionResult.Get<int>("itemId");
                ShopInfo curShopInfo = GetShopInfoFromID(itemId);
                if(curShopInfo.canUpdateInPack)
                {
                    UpdateProp(curShopInfo, curBuyNum);//改变道具数量
                }
                else
                {
                    // Ids 104–109 and 111 notify their feature object. Other ids that cannot go
                    // into the pack get no action here.
                    switch(curShopInfo.id)
                    {
                        case 104:
                            JMFUtils.vigorPush.payVigorPushTipSucceed();
                            break;
                        case 105:
                            JMFUtils.add5Steps.payAdd5SteptSucceed();
                            break;
                        case 106:
                            JMFUtils.revive.payReviveSucceed();
                            break;
                        case 107:
                            JMFUtils.findImg.payFindImgTipSucceed();
                            break;
                        case 108:
                            JMFUtils.passLev.payPassLevSuccessed();
                            break;
                        case 109:
                            JMFUtils.giftTip.PaySuccess();
                            break;
                        case 111:
                            JMFUtils.giftTip.PaySuccess();
                            break;
                    }
                }

                JMFUtils.UserMgr.SetGoldCoinNumfromServer(actionResult.Get<int>("goldNum"));
                // The success tip shows for ids below 105 or outside a game. For example, itemId
                // 106 during play shows no tip and leaves the feedback to the revive handler.
                if (itemId < 105 || GameStateManager.curGameState != GameState.OnGame)
                {
                    JMFUtils.AllGameTipUI.OpenShopingBackTip(true);
                }
                JMFUtils.ahiveMgr.SaveData();
            }
            else
            {
                // RMB failures are only logged. Gold failures resync the balance, and show the
                // failure tip only outside a game.
                if (payByRMB)
                {
                    Debug.Log("购买失败");
                }
                else
                {
                    JMFUtils.UserMgr.SetGoldCoinNumfromServer(actionResult.Get<int>("goldNum"));
                    if (GameStateManager.curGameState != GameState.OnGame)
                    {
                        JMFUtils.AllGameTipUI.OpenShopingBackTip(false);
                    }
                }
            }

        }
    }

    private void paySuccessed(ActionResult actionResult)
    {
        if (actionResult != null)
        {
            string orderId = actionResult.Get<string>("orderId");
            string gmccindex = actionResult.Get<string>("GoodsId");
            // Passes the SDK's order id and goods id on, so that GmccPayBack reports the payment
            // to the server.
            GmccPayBack(orderId, gmccindex);
        }
    }

    private void payCanceled(ActionResult actionResult)
    {
    }

    private void payFailed(ActionResult actionResult)
    {
        if (actionResult != null)
        {
            // Every failure shows the tip for text key 10114. Then ids 104–109 and 111 also notify
            // their feature object; int.Parse throws on a non-numeric GoodsId.
            string resultStr = "10114";
            JMFUtils.AllGameTipUI.PopGameTip(TxTFiles.GetChineseString(resultStr), TipType.autodispear);
            int itemId = int.Parse(actionResult.Get<string>("GoodsId"));
            switch (itemId)
            {
                case 104: JMFUtils.vigorPush.payVigorPushTipFail(); break;
                case 105: JMFUtils.add5Steps.payAdd5SteptFail(); break;
                case 106: JMFUtils.revive.payReviveFail(); break;
                case 107: JMFUtils.findImg.payFindImgTipFail(); break;
                case 108: JMFUtils.passLev.payPassLevFail(); break;
                case 109: JMFUtils.giftTip.PayFail(); break;
                case 111: JMFUtils.giftTip.PayFail(); break;
            }
        }


    }

    public void payErrorBack(int errorNum)
    {
        // Removes itself first, so it runs once per BuyItem. Codes -1, -2 and 10001 each show a
        // text tip, and 10001 also starts a relogin; any other code is ignored.
        JMFUtils.transAtionBack -= payErrorBack;
        if (errorNum == -1)
        {
            JMFUtils.AllGameTipUI.PopGameTip(TxTFiles.GetChineseString("10005"), TipType.autodispear);
        }
        else if (errorNum == -2)
        {
            JMFUtils.AllGameTipUI.PopGameTip(TxTFiles.GetChineseString("10006"), TipType.autodispear);
        }
        else if (errorNum == 10001)
        {
            JMFUtils.AllGameTipUI.PopGameTip(TxTFiles.GetChineseString("10008"), TipType.autodispear);
            JMFUtils.loginMgr.reLogin();
        }
    }

    void StartTimmer()
    {
        t.Interval = 3000;
        // Removing before adding keeps exactly one t_Elapsed subscription however often this runs.
        // AutoReset false makes the timer fire once.
        t.Elapsed -= new System.Timers.ElapsedEventHandler(t_Elapsed);
        t.Elapsed += new System.Timers.ElapsedEventHandler(t_Elapsed);
        t.AutoReset = false;//设置是执行一次（false）还是一直执行(true)；   
        t.Enabled = true;//是否执行System.Timers.Timer.Elapsed事件；  
    }

    private void t_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
    {
        // Without a SynchronizingObject, System.Timers.Timer raises Elapsed on a thread-pool
        // thread, so this write happens off Unity's main thread.
        inpurchase = false;
    }

    public void sendActionGetMode(string goodsType, bool push = false)
    {
        isPush = push;
        ActionParam param = new ActionParam();
        param["GoodsType"] = goodsType;
        // GetOrBuy receives null here, so it decides using the mode value already stored on this
        // manager.
        GetOrBuy(null);
    }
    void GetOrBuy(ActionResult result)
    {
        if (result != null)
        {
            mode = result.Get<string>("GetMode");
        }
        if (isPush)
        {
            // When pushing, a "GIFT" mode always shows the deluxe gift tip. Otherwise the tip
            // shows only when RandomPercent returns 40 or less; for example, 37 shows it and 55
            // logs and returns.
            if(mode.Equals("GIFT"))
            {
                JMFUtils.AllGameTipUI.PopDeluxeGiftTip(3);
            }
            else
            {
                int r = JMFUtils.RandomPercent();
                if (r > 40)
                {
                    Debug.Log(r);
                    return;
                }
                JMFUtils.AllGameTipUI.PopDeluxeGiftTip(3);
            }
            
        }
        else
        {
            // When not pushing, the stored mode is handed to BOGResult.
            JMFUtils.BOGResult(mode);
        }
    }
}
