/*
 * Holds game-wide static references (managers, scene objects, UI panels, callback slots and status
 * flags) so any script can reach the others through JMFUtils, plus small helpers for window
 * tweens, collider bounds and percent rolls. Only ahiveMgr is created here; every other reference
 * stays null until other code assigns it, and Net, for instance, calls transAtionBack only after
 * checking it is not null.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 全局注册表：各管理器、界面和回调在这里相互找到
/// </summary>
public class JMFUtils
{
    public delegate void payResult(int flag, string result);
    public delegate void TransActionBack(int code);
    public delegate void GameTipBack(bool sure);
    public delegate void BOGBack(string mode);
    public delegate void GuideTipBack();

    //回调
    public static payResult payBackResult;
    public static TransActionBack transAtionBack;
    public static GameTipBack gameTip;
    public static BOGBack BOGResult;
    public static GuideTipBack guideTip;

    //数据管理器
    public static ArchiveManager ahiveMgr = new ArchiveManager();
    public static ShopDataManager shopDataMgr;
    public static PropDataManager propDataMgr;
    public static LevelDataManager LeveDataMgr;
    public static SignInManager signInMgr;
    public static UserBaseDataManager UserMgr;
    public static LoginStateManager loginMgr;
    public static LevelStatInfo lsInfo;
    public static LevelStatManager lsMgr;
    public static AssetsDataLoad LoadData;

    //场景中的对象
    public static GameManager gm;
    public static WinningConditions wc;
    public static GamePool poolCs;
    public static AudioScript audioScript;
    public static GameTipUI AllGameTipUI;
    public static PopUpBlock PopUpControl;
    public static GameStartMainUI startMain;
    public static LevelsUI levelUI;
    public static UserDataUI userUI;
    public static SettingUIControl settingUI;
    public static AboutUI aboutUI;
    public static ServiceUI serviceUI;
    public static ShopUI shopUI;
    public static ShopUIControl shopUiControl;
    public static PackUIControl packUI;
    public static SignUIControl signUI;
    public static FriendControlUI friendControlUI;
    public static MessageControlUI messageControlUI;
    public static WinFailUIControl winFailUIcontrol;
    public static NewBieGuide newBieGuide;
    public static GiftTip giftTip;
    public static VigorPushTip vigorPush;
    public static ReviveTip revive;
    public static Add5StepsTip add5Steps;
    public static PassLevTip passLev;
    public static FindImgTip findImg;

    //状态
    public static NetworkReachability internetstat;
    public static bool isGuide = false;
    public static bool isPooling = false;
    public static bool ScreenAdaptive = false;
    public static bool loginFlag = false;
    public static int firstLoginF = 0;

    /// <summary>
    /// 窗口缓动：移到to，show为真时从0放大弹出，否则缩小收起
    /// </summary>
    public static void NorMalWindowTween(GameObject obj, Vector3 to, float time, bool show)
    {
        // Cancelling first stops an earlier show or hide tween on the same object from running
        // against this one.
        LeanTween.cancel(obj);
        if (show)
        {
            // Starting at zero scale makes the window grow from nothing; easeOutBack overshoots
            // slightly at the end, while easeInBack pulls back before shrinking.
            obj.transform.localScale = Vector3.zero;
            LeanTween.moveLocal(obj, to, time).setEase(LeanTweenType.easeOutBack);
            LeanTween.scale(obj, Vector3.one, time).setEase(LeanTweenType.easeOutBack);
        }
        else
        {
            LeanTween.moveLocal(obj, to, time).setEase(LeanTweenType.easeInBack);
            LeanTween.scale(obj, Vector3.zero, time).setEase(LeanTweenType.easeInBack);
        }
    }

    /// <summary>
    /// 物体及其子物体所占的范围
    /// </summary>
    public static Bounds findObjectBounds(GameObject obj)
    {
        // The box starts as a zero-size point at the object's position, so the result always
        // contains that point and is only that point when no BoxCollider is found;
        // GetComponentsInChildren also checks obj itself and skips inactive children.
        Bounds b = new Bounds(obj.transform.position, Vector3.zero);
        foreach (BoxCollider c in obj.GetComponentsInChildren<BoxCollider>())
        {
            b.Encapsulate(c.bounds);
        }
        return b;
    }

    /// <summary>
    /// 0到99的随机数
    /// </summary>
    public static int RandomPercent()
    {
        // Unity's integer Random.Range excludes the upper bound, so RandomPercent() < 30 holds for
        // 30 of the 100 values.
        return Random.Range(0, 100);
    }
}
