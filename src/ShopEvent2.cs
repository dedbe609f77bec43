/*
 * Button handlers for the shop. Items 100–103 are bought directly in PAY mode and any other id
 * opens its purchase tip; the other two buttons switch to tab 2 or call addcoin.
 */
using UnityEngine;

public class ShopEvent2 : MonoBehaviour
{
    [HideInInspector]
    public int itemId;

    public void clickAction()
    {

        JMFUtils.audioScript.playSound(PlayFx.BUTTONCLICK);

        if (itemId >= 100 && itemId <= 103)
        {
            JMFUtils.shopDataMgr.BuyItem(itemId, 1, "PAY");
        }
        else
        {
            JMFUtils.AllGameTipUI.PopShopingTip(itemId);
        }
    }

    public void openshopforgold()
    {
        JMFUtils.audioScript.playSound(PlayFx.BUTTONCLICK);
        JMFUtils.shopUI.SwitchShop(2);
    }

    public void hackcoin()
    {
        JMFUtils.audioScript.playSound(PlayFx.BUTTONCLICK);
        JMFUtils.shopDataMgr.addcoin();
    }
}
