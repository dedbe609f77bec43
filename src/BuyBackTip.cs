/*
 * Shows one of two child images for a purchase result; the close button plays the click and asks
 * AllGameTipUI to remove the tip.
 */
using UnityEngine;

/// <summary>
/// 购买结果框：显示成功或失败。成功的由 GameTipUI 自动关闭，失败的等玩家点关闭
/// </summary>
public class BuyBackTip : MonoBehaviour
{
    public void Init(bool success)
    {
        transform.FindChild("successImg").gameObject.SetActive(success);
        transform.FindChild("failImg").gameObject.SetActive(!success);
    }

    public void CloseClick()
    {
        JMFUtils.audioScript.playSound(PlayFx.BUTTONCLICK);
        JMFUtils.AllGameTipUI.CloseShopingBackTips();
    }
}
