/*
 * Lets the player buy a prop in the start window with gold. When gold is enough, BuyClick sends
 * 8101 with USE, and only a coinUpdateResult of 0 adds num props and sets haveBuy. A second click,
 * or returnProp when the window closes, takes the props back at once and sends GIFT to get the
 * gold back. Each reply sets gold from the server value and saves.
 */
using UnityEngine;
using System;

/// <summary>
/// 开始窗口里可购买的道具：点击用金币买下（8101 USE），再点退回；关闭窗口时 LevelUIControl 调 returnProp，
/// 道具收回、金币由服务器退还（8101 GIFT）
/// </summary>
public class StartWindowItemEvent : MonoBehaviour
{
    [HideInInspector]
    public int ItemID;
    [HideInInspector]
    public int num;
    [HideInInspector]
    public int price;
    [HideInInspector]
    public bool haveBuy;

    public void BuyClick()
    {
        JMFUtils.audioScript.playSound(PlayFx.BUTTONCLICK);
        if (haveBuy)
        {
            returnProp();
        }
        else if (JMFUtils.UserMgr.GetGoldCoin() < price)
        {
            JMFUtils.AllGameTipUI.OpenShopingBackTip(false);
        }
        else
        {
            SendGold("USE", buyCallback);
        }
    }

    public void returnProp()
    {
        // Does nothing when nothing was bought, so it can be called for every item in the window.
        if (!haveBuy)
        {
            return;
        }
        // Cleared before the request, so a second call made before the reply returns nothing more.
        haveBuy = false;
        JMFUtils.propDataMgr.SetProp(ItemID, -num, false);
        SendGold("GIFT", returnCallback);
    }

    private void SendGold(string type, Action<ActionResult> callback)
    {
        ActionParam param = new ActionParam();
        // A timestamp to the second in month, day, hour, minute, second form; two calls in the
        // same second send the same value.
        param["CionUpdateId"] = DateTime.Now.ToString("MMddHHmmss");
        param["Type"] = type;
        param["Gold"] = price;
        param["GoodsSn"] = ItemID;
        param["GoodsNum"] = num;
        param["GoodsInnerNum"] = 1;
        param["GoodsDiscount"] = 10;
        param["GlobalDiscount"] = 10;
        param["pmtAmount"] = 0;
        Net.Instance.Send(8101, callback, param, true);
    }

    void buyCallback(ActionResult actionResult)
    {
        if (actionResult == null)
        {
            return;
        }
        JMFUtils.UserMgr.SetGoldCoinNumfromServer(actionResult.Get<int>("goldNum"));
        if (actionResult.Get<int>("coinUpdateResult") == 0)
        {
            JMFUtils.propDataMgr.SetProp(ItemID, num, false);
            haveBuy = true;
        }
        else
        {
            JMFUtils.AllGameTipUI.OpenShopingBackTip(false);
        }
        JMFUtils.ahiveMgr.SaveData();
    }

    void returnCallback(ActionResult actionResult)
    {
        if (actionResult != null)
        {
            JMFUtils.UserMgr.SetGoldCoinNumfromServer(actionResult.Get<int>("goldNum"));
        }
        JMFUtils.ahiveMgr.SaveData();
    }
}
