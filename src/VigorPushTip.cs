/*
 * Life-refill pop-up. Start stores the instance in JMFUtils.vigorPush. Init finds the lives,
 * countdown and pack-count displays, sets the refill price label, starts the once-per-second
 * UpdateVigor loop and asks the shop manager for the "Life" mode through BOGResult; setMode
 * receives it and OnDestroy unsubscribes. The buttons offer a full refill (goods 104), the shop
 * quantity picker for shop id 8, or spending stored life props. Escape, close, buy and full-buy
 * each destroy the panel, close the current pop-up block and open a normalWindow one.
 */
using System;
using UnityEngine;
using System.Collections;

public class VigorPushTip : MonoBehaviour
{
    private const int goodsID = 104;
    /// <summary>
    /// Shop id given to the quantity picker, whose Total shows its reward as 5 per unit.
    /// </summary>
    private int vigorId = 8;
    /// <summary>
    /// Prop id whose stock is shown in packs of 5 and spent by UseClick.
    /// </summary>
    private int propVigorId = 10;

    private GameObject buyBtn;
    private GameObject closeBtn;
    private tk2dTextMesh livesTxt;
    private tk2dTextMesh timeLeft;
    private tk2dSprite vigorNumimg;
    private Transform txtTr;
    private Vector3 txtOriPosition;
    private tk2dTextMesh TxtCs;
    private string cpinfo;
    private tk2dUIItem bgItem;
    private Vector3 oriScale;
    private Color OriColor;
    private Color txtOriColor;
    private tk2dSprite sprite;
    private TipType curType;
    private Vector3 tipPos;
    private Vector3 transformOriPos;
    private OrderInfo vagorOrder = new OrderInfo();

    private long PreUpdateTime;

    public float scaleTweenSpeed = 0.3f;
    public float moveOutSpeed = 0.5f;
    private int leftTimeVigor;
    private int countLeftTimeVigor;
    private int VigorNum;
    private int countVigorNum;
    private ShopInfo info;

    /// <summary>
    /// Passed to BuyItem; "PAY" until setMode stores the shop manager's reply.
    /// </summary>
    private string mode = "PAY";

    void Start()
    {
        JMFUtils.vigorPush = this;
    }

    void Update()
    {
        if (Input.GetKey(KeyCode.Escape))
        {
            Destroy(gameObject);
            JMFUtils.PopUpControl.ClosePopUp();
            JMFUtils.PopUpControl.PopUp(PopBlockType.normalWindow, true, 10f);
        }
    }

    public void Init()
    {
        gameObject.SetActive(true);
        timeLeft = transform.FindChild("lefttime").GetComponent<tk2dTextMesh>();
        livesTxt = transform.FindChild("vigornum").GetComponent<tk2dTextMesh>();
        vigorNumimg = transform.FindChild("vigornumimg").GetComponent<tk2dSprite>();

        ((GameObject.Find("fullbuy").transform).FindChild("coinimg")).GetComponent<tk2dSprite>().SetSprite("fish_rmb");
        ((GameObject.Find("fullbuy").transform).FindChild("pricenum")).GetComponent<tk2dTextMesh>().text = "10";
        StartCoroutine(UpdateVigor());
        // Clearing BOGResult first leaves setMode as its only subscriber until OnDestroy removes
        // it.
        JMFUtils.BOGResult = null;
        JMFUtils.BOGResult += setMode;
        JMFUtils.shopDataMgr.sendActionGetMode("Life", false);
    }

    void OnDestroy()
    {
        JMFUtils.BOGResult -= setMode;
    }

    public void setMode(string mode)
    {
        this.mode = mode;
        if (mode.Equals("GIFT"))
        {
            transform.FindChild("fullbuy").gameObject.SetActive(false);
            transform.FindChild("freeBtn").gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Scales to the target over scaleTweenSpeed, then re-enables bgItem if asked and deactivates
    /// the object when active is false.
    /// </summary>
    private IEnumerator ScaleTween(Vector3 to, bool bgEnabled = false, bool active = true)
    {
        LeanTween.scale(gameObject, to, scaleTweenSpeed);

        yield return new WaitForSeconds(scaleTweenSpeed);

        if (bgEnabled)
        {
            bgItem.enabled = true;
        }

        if (!active)
        {
            gameObject.SetActive(active);
        }
    }

    private IEnumerator ScaleTween(bool bgEnabled = false, bool active = true)
    {
        LeanTween.scale(gameObject, new Vector3(1.2f, 1.2f, 1f), 0.3f);

        yield return new WaitForSeconds(0.3f);
    }

    private IEnumerator MoveOutTween(Vector3 to, bool active = false)
    {
        LeanTween.move(gameObject, to, moveOutSpeed).setEase(LeanTweenType.easeOutBack);
        LeanTween.scale(gameObject, new Vector3(0.2f, 0.2f, 1f), moveOutSpeed);

        yield return new WaitForSeconds(moveOutSpeed);

        if (!active)
        {
            Destroy(gameObject);
        }
    }

    public void payVigorPushTipSucceed()
    {
        // SetVigorToFull returns the new life count, which is then shown in the user UI.
        int vigorNum = JMFUtils.UserMgr.SetVigorToFull();
        JMFUtils.userUI.SetLive(vigorNum);
    }

    public void payVigorPushTipFail()
    {

    }

    public void FullBuyClick()
    {
        // The full refill only proceeds when the lives label reads exactly "0/5"; otherwise the
        // click does nothing, not even play the sound.
        if (this.livesTxt.text != "0/5")
        {
            return;
        }

        JMFUtils.audioScript.playSound(PlayFx.BUTTONCLICK);
        JMFUtils.PopUpControl.ClosePopUp();
        JMFUtils.PopUpControl.PopUp(PopBlockType.normalWindow, true, 10f);
        JMFUtils.shopDataMgr.BuyItem(goodsID, 1, mode);
        Destroy(gameObject);
    }

    public void BuyClick()
    {
        JMFUtils.audioScript.playSound(PlayFx.BUTTONCLICK);
        JMFUtils.PopUpControl.ClosePopUp();
        JMFUtils.PopUpControl.PopUp(PopBlockType.normalWindow, true, 10f);
        // Hands the purchase over to the shop quantity picker for shop id 8, then removes this
        // panel.
        JMFUtils.AllGameTipUI.PopShopingTip(vigorId);

        Destroy(gameObject);
    }

    public void UseClick()
    {
        JMFUtils.audioScript.playSound(PlayFx.BUTTONCLICK);
        // Life props are used in groups of 5, and lives are added only when UseProp reports
        // success.
        if (JMFUtils.propDataMgr.UseProp(propVigorId, -5))
        {
            JMFUtils.UserMgr.UpdateVigorNum(5, true);
        }
    }

    public void CloseClick()
    {
        JMFUtils.audioScript.playSound(PlayFx.BUTTONCLICK);
        Destroy(gameObject);
        JMFUtils.PopUpControl.ClosePopUp();
        JMFUtils.PopUpControl.PopUp(PopBlockType.normalWindow, true, 10f);
    }

    public void BgClick()
    {
        // Shrinks the panel while moving it 55 units below transformOriPos, then destroys it; this
        // path makes no pop-up calls.
        StartCoroutine(MoveOutTween(transformOriPos - new Vector3(0f, 55f, 0f), false));
    }

    private IEnumerator UpdateVigor()
    {
        string timestr = string.Empty;
        // The recovery interval and maximum are read once, while lives, countdown and prop stock
        // are read again on every pass.
        int RecvInt = JMFUtils.UserMgr.GetRecvInt();
        int MaxVigor = JMFUtils.UserMgr.GetMaxVigor();
        while (true)
        {
            leftTimeVigor = JMFUtils.UserMgr.GetVigorTime();
            countLeftTimeVigor = leftTimeVigor;
            VigorNum = JMFUtils.UserMgr.GetVigorNum();
            countVigorNum = VigorNum;

            // A countdown at or below zero is treated as a life just gained: the counter restarts
            // at RecvInt - 1 and the shown count rises by one, clamped at the maximum. At the
            // maximum, -100 marks the pool as full.
            if (countLeftTimeVigor <= 0)
            {
                countLeftTimeVigor = RecvInt - 1;
                countVigorNum++;
                if (countVigorNum >= MaxVigor)
                {
                    countVigorNum = MaxVigor;
                    leftTimeVigor = -100;
                }

            }
            else
            {
                // Otherwise the shown countdown runs one second ahead of the stored value.
                countLeftTimeVigor--;
            }

            livesTxt.text = countVigorNum + "/" + MaxVigor;

            if (leftTimeVigor != -100)
            {
                // Time to full is the remaining whole intervals plus the current countdown. For
                // example, with maximum 5, 2 lives, RecvInt 1800 and 600 s stored, the shown 599
                // gives 2 × 1800 + 599 = 4199 s, displayed as "01:09:59".
                int h = ((MaxVigor - countVigorNum - 1) * RecvInt + countLeftTimeVigor) / 3600;
                int m = (((MaxVigor - countVigorNum - 1) * RecvInt + countLeftTimeVigor) % 3600) / 60;
                int s = ((MaxVigor - countVigorNum - 1) * RecvInt + countLeftTimeVigor) % 60;

                // Each field is padded to two digits; hours of 10 or more print unpadded.
                if (h == 0)
                {
                    timestr = "00";
                }
                else if (h > 0 && h < 10)
                {
                    timestr = "0" + h;
                }
                else
                {
                    timestr = h.ToString();
                }

                if (m == 0)
                {
                    timestr += ":00";
                }
                else if (m > 0 && m < 10)
                {
                    timestr += ":0" + m;
                }
                else
                {
                    timestr += ":" + m;
                }

                if (s == 0)
                {
                    timestr += ":00";
                }
                else if (s > 0 && s < 10)
                {
                    timestr += ":0" + s;
                }
                else
                {
                    timestr += ":" + s;
                }

                timeLeft.text = timestr;
            }
            else
            {
                timeLeft.text = "00:00:00";
            }

            // Integer division counts whole packs of 5, so 23 props show "storeNum04" and 50 or
            // more use "storeNumn".
            int vigornum = JMFUtils.propDataMgr.GetPropNumFromID(propVigorId) / 5;
            switch (vigornum)
            {
                case 0:
                    vigorNumimg.SetSprite("storeNum00");
                    break;

                case 1:
                    vigorNumimg.SetSprite("storeNum01");
                    break;

                case 2:
                    vigorNumimg.SetSprite("storeNum02");
                    break;

                case 3:
                    vigorNumimg.SetSprite("storeNum03");
                    break;

                case 4:
                    vigorNumimg.SetSprite("storeNum04");
                    break;

                case 5:
                    vigorNumimg.SetSprite("storeNum05");
                    break;

                case 6:
                    vigorNumimg.SetSprite("storeNum06");
                    break;

                case 7:
                    vigorNumimg.SetSprite("storeNum07");
                    break;

                case 8:
                    vigorNumimg.SetSprite("storeNum08");
                    break;

                case 9:
                    vigorNumimg.SetSprite("storeNum09");
                    break;

                default:
                    vigorNumimg.SetSprite("storeNumn");
                    break;

            }

            // The loop ends only when Unity stops the coroutine, as it does when this component or
            // its object is destroyed.
            yield return new WaitForSeconds(1f);
        }
    }
}
