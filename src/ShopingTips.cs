/*
 * Quantity picker for a shop purchase. InitData fills the icon, name, unit price and the player's
 * gold from the shop manager and starts at one unit. It must run before the click handlers,
 * because it caches the transform and text meshes. The plus and minus buttons change the count and
 * the confirm-button price, and Total redraws the reward line. SureClick buys the chosen count in
 * "PAY" mode and closes through AllGameTipUI.
 */
using UnityEngine;

public class ShopingTips : MonoBehaviour
{
    private tk2dTextMesh coinTxtM;
    private tk2dTextMesh buyNumTxtM;
    private tk2dTextMesh buyTotalTxtM;

    private int shopId;
    private Transform thisTransform;

    private int price;
    private int curBuyNum;

    public void InitData(int id)
    {
        thisTransform = transform;

        shopId = id;

        ShopInfo info = JMFUtils.shopDataMgr.GetShopInfoFromID(id);

        ShopInfo oriInfo = JMFUtils.shopDataMgr.GetShopOriInfoFromID(id);

        // The sprite and name come from the original shop record, but the price comes from the
        // record that GetShopInfoFromID returns.
        if (oriInfo.spriteName != string.Empty)
        {
            thisTransform.FindChild("propImg").GetComponent<tk2dSprite>().SetSprite(oriInfo.spriteName);
        }

        coinTxtM = thisTransform.FindChild("surebtn/coinTxt").GetComponent<tk2dTextMesh>();
        coinTxtM.text = info.goldCoin.ToString();
        price = info.goldCoin;
        buyNumTxtM = thisTransform.FindChild("buyNumTxt").GetComponent<tk2dTextMesh>();
        buyNumTxtM.text = 1.ToString();
        curBuyNum = 1;

        thisTransform.FindChild("propNameTxt").GetComponent<tk2dTextMesh>().text = (oriInfo.name);

        thisTransform.FindChild("myGold/goldNumTxt").GetComponent<tk2dTextMesh>().text = JMFUtils.UserMgr.goldCoin.ToString();

        Total();
    }

    public void AddNumClick()
    {
        JMFUtils.audioScript.playSound(PlayFx.BUTTONCLICK);
        curBuyNum++;
        buyNumTxtM.text = curBuyNum.ToString();
        // The button price is unit price times count, so 3 units at 20 gold show 60.
        coinTxtM.text = (curBuyNum * price).ToString();

        Total();
    }

    public void CutNumClick()
    {
        JMFUtils.audioScript.playSound(PlayFx.BUTTONCLICK);
        // The count never drops below 1.
        if (curBuyNum == 1)
        {
            return;
        }
        curBuyNum--;
        buyNumTxtM.text = curBuyNum.ToString();
        coinTxtM.text = (curBuyNum * price).ToString();
        Total();
    }

    public void Total()
    {
        buyTotalTxtM = thisTransform.FindChild("buyTotalTxt").GetComponent<tk2dTextMesh>();
        // Only shops 8 and 9 have a reward line, showing count times 5 or count times 10000; for
        // example, 3 units of shop 9 show "x30000". For any other id the text component is
        // destroyed.
        if (shopId == 9)
        {
            int total = 10000;
            buyTotalTxtM.text = "x" + (total * curBuyNum);
        }
        else if (shopId == 8)
        {
            int total = 5;
            buyTotalTxtM.text = "x" + (total * curBuyNum);
        }
        else
        {
            Destroy(buyTotalTxtM);
        }
    }

    public void SureClick()
    {
        JMFUtils.shopDataMgr.BuyItem(shopId, curBuyNum, "PAY");
        CloseClick();
    }

    public void CloseClick()
    {
        JMFUtils.audioScript.playSound(PlayFx.BUTTONCLICK);
        JMFUtils.AllGameTipUI.CloseShopingTip();
    }
}
