/*
 * Drives the HUD for coins, stars, vigor, the mail badge and the vigor countdown. Start registers
 * this component as JMFUtils.userUI, finds its text meshes by path under the "RightUI", "Left" and
 * "Top" scene objects, and fills them from JMFUtils.UserMgr. The setters use fields that are
 * assigned only in Start, so other code can call them only after Start has run. A coroutine polls
 * UserMgr once a second to show the time left until the next vigor point.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;
using System.Collections;

public class UserDataUI : MonoBehaviour
{
    tk2dTextMesh goldCoinTxt;
    tk2dTextMesh silverCoinTxt;
    tk2dTextMesh liveTxt;
    tk2dTextMesh starTxt;
    tk2dTextMesh countTimeTxt;
    Transform messageTips;

    private long PreUpdateTime;

    private int leftTimeVigor;
    private int preLeftTimeVigor;
    /// <summary>
    /// Handed to UserMgr through SetTimeConfig in Start and editable in the inspector; the
    /// manager's vigor timing uses these values, not its own.
    /// </summary>
    public int timeGapVigor = 10;   //10秒自动恢复一个体力值
    public int maxVigorNum = 10;

    public int uistack;

    void Start()
    {
        JMFUtils.userUI = this;
        GameObject rightobj = GameObject.Find("RightUI");
        messageTips = rightobj.transform.FindChild("messageBtn/mailNbr");
        messageTips.gameObject.SetActive(false);

        GameObject leftobj = GameObject.Find("Left");
        starTxt = leftobj.transform.FindChild("Star/LvTxt").GetComponent<tk2dTextMesh>();

        GameObject topobj = GameObject.Find("Top");
        goldCoinTxt = topobj.transform.FindChild("goldCoin/txtnum").GetComponent<tk2dTextMesh>();
        silverCoinTxt = topobj.transform.FindChild("silverCoin/txtnum").GetComponent<tk2dTextMesh>();
        liveTxt = topobj.transform.FindChild("Lives/LvTxt").GetComponent<tk2dTextMesh>();
        countTimeTxt = topobj.transform.FindChild("Lives/txtCountDownTime").GetComponent<tk2dTextMesh>();
        topobj.transform.FindChild("Lives").GetComponent<ShopEvent2>().itemId = 8;
        SetGoldCoin(JMFUtils.UserMgr.goldCoin);
        SetSilverCoin(JMFUtils.UserMgr.silverCoin);
        // Must come before GetVigorTime, because the manager's gap and cap are unset until this
        // call.
        JMFUtils.UserMgr.SetTimeConfig(timeGapVigor, maxVigorNum);
        leftTimeVigor = JMFUtils.UserMgr.GetVigorTime();
        JMFUtils.userUI.setMessageTips(JMFUtils.UserMgr.MessageInfoLst.Count);
        SetLive(JMFUtils.UserMgr.GetVigorNum());
        SetStar(JMFUtils.UserMgr.GetStarNum());

        StartCoroutine(UpdateVigor());
    }

    /// <summary>
    /// Unity calls this when the application's focus changes, and it starts the countdown loop
    /// again.
    /// </summary>
    void OnApplicationFocus()
    {
        StartCoroutine(UpdateVigor());
    }

    public void SetGoldCoin(int num)
    {
        goldCoinTxt.text = num.ToString();

    }

    public void SetSilverCoin(int num)
    {
        silverCoinTxt.text = num.ToString();

    }

    public void setMessageTips(int messagenbr)
    {
        // Counts 1 to 9 pick a numbered sprite, so 3 becomes "storeNum03". Counts of 10 or more
        // share a single sprite, and counts of 0 or less hide the badge.
        if (messagenbr > 0)
        {
            messageTips.gameObject.SetActive(true);
            if (messagenbr < 10)
            {
                messageTips.GetComponent<tk2dSprite>().SetSprite("storeNum0" + messagenbr.ToString());
            }
            else
            {
                messageTips.GetComponent<tk2dSprite>().SetSprite("storeNumn");
            }
        }
        else
        {
            messageTips.gameObject.SetActive(false);
        }
    }


    public void SetLive(int num)
    {
        if (num == 0)
        {
            liveTxt.text = "0";
        }
        else
        {
            liveTxt.text = num.ToString();
            // Sets the -100 value that also means full vigor in UserBaseDataManager.GetVigorTime.
            if (num == maxVigorNum)
            {
                leftTimeVigor = -100;
            }
        }


    }

    public void SetStar(int num)
    {

        if (num == 0)
        {
            starTxt.text = "0";
        }
        else
        {
            starTxt.text = num.ToString();
        }
    }

    #region 体力值处理相关代码
    /// <summary>
    /// 更新体力
    /// </summary>
    /// <returns></returns>
    IEnumerator UpdateVigor()
    {
        string timestr = string.Empty;
        while (true)
        {
            // Read fresh each tick, so the countdown follows regeneration done by the manager.
            leftTimeVigor = JMFUtils.UserMgr.GetVigorTime();
            if (leftTimeVigor != -100)
            {
                preLeftTimeVigor = leftTimeVigor;
                // Shown as zero-padded minutes and seconds followed by "后+1"; for example, 75
                // seconds becomes "01:15后+1".
                int m = leftTimeVigor / 60;
                int s = leftTimeVigor % 60;
                if (m == 0)
                {
                    timestr = "00";
                }
                else if (m > 0 && m < 10)
                {
                    timestr = "0" + m.ToString();
                }
                else
                {
                    timestr = m.ToString();
                }
                if (s == 0)
                {
                    timestr += ":00";
                }
                else if (s > 0 && s < 10)
                {
                    timestr = timestr + ":0" + s.ToString();
                }
                else
                {
                    timestr = timestr + ":" + s.ToString();
                }
                timestr += "后+1";
                countTimeTxt.text = timestr;
                leftTimeVigor--;
            }
            else
            {
                countTimeTxt.text = string.Empty;
            }
            // Waits one second between refreshes; the loop never ends by itself.
            yield return new WaitForSeconds(1);
        }
    }
    #endregion
}
