/*
 * Switches the start window's ranking between friends and the whole country. Each button acts only
 * when its page is not already shown. ShowRank sets both flags and the two preImg markers, then
 * hands the matching list from LevelUIControl to the head list, with 1 for friends and 2 for
 * country.
 */
using UnityEngine;

/// <summary>
/// 开始窗口排行榜的好友/全国切换按钮：把LevelUIControl取到的排行交给头像列表显示
/// </summary>
public class RankBtnEvent : MonoBehaviour
{
    private GameObject preFriendImg;
    private GameObject preCountryImg;
    private HeadLstMoveControl headLst;
    private bool isFriendRank;
    private bool isCountryRank;

    void Awake()
    {
        preFriendImg = transform.FindChild("friendBtn/preImg").gameObject;
        preCountryImg = transform.FindChild("countryBtn/preImg").gameObject;
        // The head list is looked up among the parent's children, so it must sit beside this
        // object or below it.
        headLst = transform.parent.GetComponentInChildren<HeadLstMoveControl>();
    }

    /// <summary>
    /// 好友排行到达后回到好友页
    /// </summary>
    public void InitUI()
    {
        // Forces the friends page even when it is already shown, so newly arrived data is redrawn.
        ShowRank(true);
    }

    public void FriendBtnDown()
    {
        JMFUtils.audioScript.playSound(PlayFx.BUTTONCLICK);
        if (!isFriendRank)
        {
            ShowRank(true);
        }
    }

    public void CountryBtnDown()
    {
        JMFUtils.audioScript.playSound(PlayFx.BUTTONCLICK);
        if (!isCountryRank)
        {
            ShowRank(false);
        }
    }

    private void ShowRank(bool friend)
    {
        isFriendRank = friend;
        isCountryRank = !friend;
        // 未选中的一页显示preImg
        preFriendImg.SetActive(!friend);
        preCountryImg.SetActive(friend);
        LevelUIControl levelUI = JMFUtils.levelUI.levelUIControl;
        if (friend)
        {
            headLst.setUserBoardList(levelUI.lvlFriendList, 1);
        }
        else
        {
            headLst.setUserBoardList(levelUI.lvlCountryList, 2);
        }
    }
}
