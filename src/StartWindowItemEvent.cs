using UnityEngine;
using System;

/// <summary>
/// 开始窗口里可购买的道具：点击用金币买下（8101 USE），再点退回；关闭窗口时 LevelUIControl 调 returnProp 退回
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
            return;
        }
        if (JMFUtils.UserMgr.GetGoldCoin() < price)
        {
            JMFUtils.AllGameTipUI.OpenShopingBackTip(false);
            return;
        }
        ActionParam param = new ActionParam();
        param["CionUpdateId"] = DateTime.Now.ToString("MMddHHmmss");
        param["Type"] = "USE";
        param["Gold"] = price;
        param["GoodsSn"] = ItemID;
        param["GoodsNum"] = num;
        param["GoodsInnerNum"] = 1;
        param["GoodsDiscount"] = 10;
        param["GlobalDiscount"] = 10;
        param["pmtAmount"] = 0;
        Net.Instance.Send(8101, buyCallback, param, true);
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

    /// <summary>
    /// 退回买下的道具，金币由服务器还给玩家
    /// </summary>
    public void returnProp()
    {
        if (!haveBuy)
        {
            return;
        }
        haveBuy = false;
        JMFUtils.propDataMgr.SetProp(ItemID, -num, false);
        JMFUtils.signInMgr.GiftforGold(price);
        JMFUtils.ahiveMgr.SaveData();
    }
}
