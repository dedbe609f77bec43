/*
 * Slides the shop window in and out. Awake registers this object as JMFUtils.shopUI. Start finds
 * the Shop anchors and hides Shopping, so OpenShop works only after Start. Opening a hidden shop
 * pushes a popup block and tweens from OutPos to IntPos; an open shop only refreshes the panel.
 * Closing tweens out, then clears, hides and closes the popup, and starts a gift push check. The
 * drag calls from ShopEvent are forwarded to ShopUIControl.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Shop.
/// </summary>
public class ShopUI : MonoBehaviour
{

    GameObject shopping;

    Vector3 OutPos;
    Vector3 IntPos;

    ShopUIControl shopui;

    public float tweenTime = 0.8f;

    List<ShopInfo> itemLst = new List<ShopInfo>();

	void Awake()
	{
		JMFUtils.shopUI = this;
	}
    // Use this for initialization
    void Start()
    {
        GameObject shopcontainer = GameObject.Find("Shop");
        shopping = GameObject.Find("Shopping");

        OutPos = shopcontainer.transform.FindChild("OutPos").position;
        IntPos = shopcontainer.transform.FindChild("IntPos").position;
        shopping.SetActive(false);
    }

    public void SwitchShop(int showNum)
    {
        OpenShop(showNum);
    }

    /// <summary>
    /// Opens the shop.打开商店界面，打开商店界面则不关闭原来界面，接收一个参数，用于打开商店后默认显示面板
    /// </summary>
    public void OpenShop(int showNum)
    {
        // Caches ShopUIControl lazily on first open.
        bool sw = shopping.activeSelf;
        if (shopui == null)
        {
            shopui = shopping.GetComponent<ShopUIControl>();
        }
        if (!sw)
        {
            JMFUtils.PopUpControl.PopUp(PopBlockType.normalWindow, !sw, 15);

            shopping.SetActive(true);

            shopping.transform.position = OutPos;
            StartCoroutine(shopui.DelayShow(showNum));
            StartCoroutine(MoveTween(IntPos, sw));
        }
        else
        {
            StartCoroutine(shopui.DelayShow(showNum));
        }

    }

    public void CloseShop()
    {
        // Also triggers sendActionGetMode with push set, which may pop a deluxe gift tip.
        StartCoroutine(MoveTween(OutPos, true));
        JMFUtils.shopDataMgr.sendActionGetMode("LuxuryPkg", true);
    }

    /// <summary>
    /// Moves the tween.勿忘本身也开了一个window面板，所以要关闭时打开原有的面板
    /// </summary>
    /// <returns>The tween.</returns>
    /// <param name="to">To.</param>
    /// <param name="sw">If set to <c>true</c> sw.</param>
    IEnumerator MoveTween(Vector3 to, bool sw)
    {
        // Closing uses 40% of tweenTime and opening 60%; with 0.8 that is 0.32 s and 0.48 s. Both
        // then wait the full tweenTime before the cleanup.
        float delaytime = 0f;
        if (sw)
        {
            delaytime = tweenTime * 0.4f;
            JMFUtils.NorMalWindowTween(shopping, to, delaytime, false);

        }
        else
        {
            delaytime = tweenTime * 0.6f;
            JMFUtils.NorMalWindowTween(shopping, to, delaytime, true);
        }

        yield return new WaitForSeconds(tweenTime);
        if (sw)
        {
            shopui.Clear();
            shopping.SetActive(!sw);

            // When uistack is 1, a normal window block at -20 is reopened after closing, and
            // uistack is reset to 0.
            if(JMFUtils.userUI.uistack == 1)
            {
                JMFUtils.userUI.uistack = 0;
                JMFUtils.PopUpControl.ClosePopUp();
                JMFUtils.PopUpControl.PopUp(PopBlockType.normalWindow, true, -20);
            }
            else
            {
                JMFUtils.PopUpControl.ClosePopUp();
            }
        }


    }

    public void ItemLstMove(float moveY)
    {
        shopui.ListMove(moveY);
    }

    public void AdJustLstPos(float speed)
    {
        shopui.AdjustLSTPos(speed);
    }

}
