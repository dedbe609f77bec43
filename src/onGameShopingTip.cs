/*
 * Fills the in-level buy box for one shop item from ShopDataManager and the player's gold. Confirm
 * buys one of the item with PAY and closes the box; Close only closes it.
 */
using UnityEngine;

/// <summary>
/// 关卡中的购买框：显示一件商品（图、名字、说明、价格和现有金币），确定后用金币买下
/// </summary>
public class onGameShopingTip : MonoBehaviour
{
    private int shopId;

    public void onGameBuyInitData(int id)
    {
        // Kept for SureClick, so onGameBuyInitData must run before the box can be confirmed.
        shopId = id;
        ShopInfo info = JMFUtils.shopDataMgr.GetShopInfoFromID(id);
        transform.FindChild("propImg").GetComponent<tk2dSprite>().SetSprite(info.spriteName);
        transform.FindChild("propNameTxt").GetComponent<tk2dTextMesh>().text = info.name;
        transform.FindChild("describeTxt").GetComponent<tk2dTextMesh>().text = info.describe;
        transform.FindChild("surebtn/coinTxt").GetComponent<tk2dTextMesh>().text = info.goldCoin.ToString();
        transform.FindChild("myGold/goldNumTxt").GetComponent<tk2dTextMesh>().text = JMFUtils.UserMgr.goldCoin.ToString();
    }

    public void SureClick()
    {
        JMFUtils.audioScript.playSound(PlayFx.BUTTONCLICK);
        JMFUtils.shopDataMgr.BuyItem(shopId, 1, "PAY");
        JMFUtils.AllGameTipUI.CloseonGameShopTip();
    }

    public void CloseClick()
    {
        JMFUtils.audioScript.playSound(PlayFx.BUTTONCLICK);
        JMFUtils.AllGameTipUI.CloseonGameShopTip();
    }
}
