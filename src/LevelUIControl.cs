/*
 * Runs the start window of the level map. Start caches the window's parts, collects the buy-item
 * slots and star icons, hides the window, and reopens a pending StartLevel, either at once or
 * after the deluxe gift popup reports that it has finished. OpenStartWindowClick fills the window
 * for one level (number, three item slots, stars) while two ranking requests refill lvlCountryList
 * and lvlFriendList, then slides the window in. CloseStartWindowClick calls returnProp on each
 * slot and slides the window out. EnterLevelGame spends one vigor and plays MoveLife, which loads
 * the scene for the curLevel stored by OpenStartWindowClick, so a window must have been opened
 * first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Timers;
public class LevelUIControl : MonoBehaviour {
    private GameObject gameStartWindow;
    private Transform gamestartWindowTR;
    private Transform inPosTr;
    private Transform outPosTr;
    public float tweenTime = 0.8f; 
    /// <summary>
    /// Slots whose names start with "OneTem", in hierarchy order; the open and close methods index
    /// slots 0 to 2, so at least three are expected.
    /// </summary>
    private List<Transform> itemBuyLst=new List<Transform>();
    
    private String curLevel;

    private Transform Ranking;

    private Transform LevelNumTr;

    [HideInInspector]
    public MapMoveControl1 mapMoveControl;

    /// <summary>
    /// Index 0 is the StarLst transform itself, because GetComponentsInChildren includes the root,
    /// so the stars sit at indices 1 to 3.
    /// </summary>
    private Transform[] starArr;
    public GameObject CurLevelEffect;
    private OneCondition CurCondition;
    public List<RelatInfo> lvlFriendList=new List<RelatInfo>();
    public List<RelatInfo> lvlCountryList=new List<RelatInfo>();
    /// <summary>
    /// Set by the first accepted tap of EnterLevelGame and cleared by the one-shot 3 second timer,
    /// so repeat taps in that span are ignored.
    /// </summary>
    private bool isEnterLevelGame = false;
    /// <summary>
    /// System.Timers.Timer raises Elapsed on a pool thread; its handler only resets
    /// isEnterLevelGame.
    /// </summary>
    private Timer t = new Timer();
    

    private Transform LvImg2; //增加生命动画
    private Transform startBtn;
    public  GameObject canAutoDestroyEffect;
    private GameObject shopping;
    public bool IsShowDeluxeGift;
    void Start() {
        gamestartWindowTR = transform.FindChild("GameStartWindow");
        gameStartWindow = gamestartWindowTR.gameObject;
        mapMoveControl = transform.FindChild("BgRoot").GetComponent<MapMoveControl1>();
        inPosTr = transform.FindChild("InPos");
        outPosTr = transform.FindChild("OutPos");
        LevelNumTr=gamestartWindowTR.FindChild("LevelNum");                     // 关卡名称
        Ranking=gamestartWindowTR.FindChild("Ranking");                         // 排行榜
        
        LvImg2 = transform.FindChild("LvImg2");                                 // 增加生命时的图片path
        startBtn=gamestartWindowTR.FindChild("startBtn");                       // 游戏开始的按钮
        GameObject  shopObj=GameObject.Find("Shop");
        shopping=GameObject.Find("Shopping");
        
        //购买道具s条目
        Transform itemLst = gamestartWindowTR.FindChild("buyItemLst");
        Transform[] allitemTr = itemLst.GetComponentsInChildren<Transform>();
        for (int i = 0, l = allitemTr.Length; i < l; i++) {
            Transform tr = allitemTr[i];
            string str=tr.name;
            // The length check keeps Substring from throwing on short names; e.g. "OneTem2" is
            // kept and "bg" is skipped.
            if (str.Length>=6) { 
            string preStr=str.Substring(0,6);
                if (preStr == "OneTem") {
                    itemBuyLst.Add(tr);
                }
            }
        }

        //显示的星星数量
        Transform starTr = gamestartWindowTR.FindChild("StarLst").transform;
        starArr = starTr.GetComponentsInChildren<Transform>();
        Clear();
        gameStartWindow.SetActive(false);
        // 当关卡开始的
        if (JMFUtils.LeveDataMgr.StartLevel!=string.Empty) {
             if (IsShowDeluxeGift) {
                 if (Application.internetReachability != NetworkReachability.NotReachable)
                 {
                     JMFUtils.shopDataMgr.sendActionGetMode("LuxuryPkg", true);
                     JMFUtils.AllGameTipUI.PopDeluxeGiftFinishHandle += OpenStartWindow;                     
                 }
                 else {
                     OpenStartWindow();
                 }
             }
             else {
                 OpenStartWindow();
             }                      
        }
        else {
            // With no pending level, an existing DG key makes online sessions request the gift
            // mode, and offline ones call OpenStartWindow, which then only clears state; without
            // the key, the first run just stores it and shows nothing.
            if (PlayerPrefs.HasKey("DG")) {
                if (Application.internetReachability != NetworkReachability.NotReachable) {
                    JMFUtils.shopDataMgr.sendActionGetMode("LuxuryPkg", true);
                }
                else {
                    OpenStartWindow();
                }
            }
            else {
                PlayerPrefs.SetInt("DG",7);
            }
        }
    }

    private void OpenStartWindow() {
        // Clearing StartLevel and removing the handler make this one-shot, so a later gift popup
        // finishing does not reopen the window.
        if (JMFUtils.LeveDataMgr.StartLevel != string.Empty) {
            OpenStartWindowClick(JMFUtils.LeveDataMgr.StartLevel);
        }
        JMFUtils.LeveDataMgr.StartLevel = string.Empty;
        JMFUtils.AllGameTipUI.PopDeluxeGiftFinishHandle -= OpenStartWindow;
    }
    
    /// <summary>
    /// 延时
    /// </summary>
    public void StartTimmer() {
        t.Interval = 3000;
        // Removing before adding keeps exactly one t_Elapsed subscription however often this runs.
        t.Elapsed -=new ElapsedEventHandler(t_Elapsed);
        t.Elapsed +=new ElapsedEventHandler(t_Elapsed);
        t.AutoReset=false;
        t.Enabled = true;
    }

    void t_Elapsed(object sender, ElapsedEventArgs e) {
        isEnterLevelGame = false;
    }

    void OnDestroy() {
        t.Dispose();
    }

    public void EnterLevelGame() {
        // The timer is armed even for ignored taps. When vigor is short, the flag stays set until
        // the timer fires, so taps in the next three seconds do nothing.
        StartTimmer();
        if (isEnterLevelGame) {
            return;
        }
        isEnterLevelGame = true;
        JMFUtils.audioScript.playSound(PlayFx.BUTTONCLICK);
        // When UpdateVigorNum(-1, true) returns false, the vigor tip shows instead and no scene
        // loads.
        if (!JMFUtils.UserMgr.UpdateVigorNum(-1, true)) {
            JMFUtils.PopUpControl.PopUp(PopBlockType.normalWindow, true, -50);
            JMFUtils.AllGameTipUI.PopVigorPushTip();
            return;
        }
        StartCoroutine(MoveLife(LvImg2, startBtn, 1f));
    }

   /// <summary>
   /// 用户生命值动画
   /// </summary>
   /// <param name="moveObj"></param>
   /// <param name="targetObj"></param>
   /// <param name="delayTime"></param>
   /// <returns></returns>
    IEnumerator MoveLife(Transform moveObj, Transform targetObj, float delayTime) {
        // The start local position is saved so the icon can be put back after its flight toward
        // the button.
        Vector3 scrPos = moveObj.localPosition;
        if (!moveObj.gameObject.activeSelf) {
            moveObj.gameObject.SetActive(true);
        }
        LeanTween.scale(moveObj.gameObject, new Vector3(1.5f, 1.5f, 1.5f), delayTime);
        LeanTween.moveLocalX(moveObj.gameObject, targetObj.position.x, delayTime).setEase(LeanTweenType.easeOutCubic);
        LeanTween.moveLocalY(moveObj.gameObject, targetObj.position.y, delayTime).setEase(LeanTweenType.easeInOutQuad);
        yield return new WaitForSeconds(delayTime);
        JMFUtils.audioScript.playSound(PlayFx.AddStarSound);
        PlayBtnEffect(canAutoDestroyEffect, targetObj.position + new Vector3(0, 0, -5));
        yield return new WaitForSeconds(0.5f);
        // Restoring scale and position readies the hidden icon for the next entry.
        moveObj.gameObject.SetActive(false);
        moveObj.localScale = Vector3.one;
        moveObj.localPosition = scrPos;
        yield return new WaitForSeconds(0.5f);
        // With delayTime 1, the load starts 1 + 0.5 + 0.5 = 2 seconds after the coroutine begins.
        JMFUtils.LeveDataMgr.LoadAsyncScene(curLevel);
    }

    private void PlayBtnEffect(GameObject canAutoDestroyEffect, Vector3 pos) {
        // No reference to the spawned instance is kept here.
        Instantiate(canAutoDestroyEffect, pos, Quaternion.identity);
    }
    /// <summary>
    /// 打开开始游戏的窗口
    /// </summary>
    /// <param name="levelNum"></param>
    public void OpenStartWindowClick(String levelNum) {
        // levelNum must be numeric or int.Parse throws; curLevel keeps the string for the ranking
        // requests and the later scene load.
        int curLevelNum = int.Parse(levelNum);
        curLevel = levelNum;
        // The two ranking requests reply asynchronously; each reply replaces its list, and replies
        // come in the order sent, so the last level's replies are the ones that stay.
        gameStartWindow.transform.position = inPosTr.position;
        getlvlCountryList(curLevel, 15);
        getlvlFriendList(curLevel, 15);
        CurCondition = JMFUtils.LeveDataMgr.GetConditionFromID(levelNum);
        // Without a condition the method returns after the ranking requests, leaving the window
        // closed.
        if (CurCondition==null) {
            Debug.LogWarning("not have "+levelNum+" condition");
            return;
        }
        tk2dTextMesh levelNumText = LevelNumTr.GetComponent<tk2dTextMesh>();
        levelNumText.text = levelNum;
        LevelInfo levelInfo = JMFUtils.LeveDataMgr.GetLevelInfoFromID(int.Parse(levelNum));
        for (int j = 0; j < 3;j++ ) {
            // Levels 1 to 7 hide the three slots, but the slots are still filled with that level's
            // data below.
            if (int.Parse(levelNum)<=7) {
                itemBuyLst[j].gameObject.SetActive(false);
            } else {
                itemBuyLst[j].gameObject.SetActive(true);
            }
            // Each entry must read "id-price"; e.g. "12-30" gives item 12, with 30 shown in
            // moneytxt and stored as price. A level with fewer than three entries makes this index
            // throw.
            string propName=levelInfo.canbuyItemLst[j];
            string[] arr=propName.Split('-');
            PropInfo propInfo = JMFUtils.propDataMgr.GetPropInfoFromID(int.Parse(arr[0]));
            itemBuyLst[j].GetComponent<tk2dSprite>().SetSprite(propInfo.imgName);
            Transform money = itemBuyLst[j].FindChild("moneytxt");
            money.GetComponent<tk2dTextMesh>().text = arr[1];
            StartWindowItemEvent startItemEvent = itemBuyLst[j].GetComponent<StartWindowItemEvent>();
            startItemEvent.num =propInfo.num;
            startItemEvent.ItemID= int.Parse(arr[0]);
            startItemEvent.price = int.Parse(arr[1]);
            // haveBuy is reset so no purchase flag carries over from a previously opened level.
            startItemEvent.haveBuy=false;
        }
        int starNum;
        int id = int.Parse(levelNum);
        userScore userScoreMgr = JMFUtils.LeveDataMgr.GetScoreInfoFromId(id);
        if (userScoreMgr == null) {  // 当玩家没有通过当前关卡时
            starNum = 0;
        } else {
            starNum = userScoreMgr.starNum;
        }
        // e.g. starNum 2 shows stars 1 and 2 and hides star 3; a level with no score record gets 0
        // and all three are hidden.
        for (int j = 1; j <= 3; j++) {
            if (j <= starNum) {
                starArr[j].gameObject.SetActive(true);
            } 
            else {
                starArr[j].gameObject.SetActive(false);
            }
        }
        // The window is placed at OutPos, shown, and then MoveTween slides it to InPos.
        gameStartWindow.transform.position =outPosTr.position;
        gameStartWindow.SetActive(true);
        JMFUtils.audioScript.playSound(PlayFx.LevelSelectSound);
        JMFUtils.PopUpControl.PopUp(PopBlockType.normalWindow, true, 10);
        StartCoroutine(MoveTween(inPosTr.position, true));
    }
    /// <summary>
    /// 关闭开始游戏的窗口
    /// </summary>
    public void CloseStartWindowClick() {
        // Closing is refused while the Shopping object is active; otherwise every slot's
        // returnProp runs before the slide out.
        if (shopping.activeSelf) return;
        for (int i = 0; i < 3;i++ ) {
            StartWindowItemEvent itemScript = itemBuyLst[i].GetComponent<StartWindowItemEvent>();
            itemScript.returnProp();
        }
        JMFUtils.audioScript.playSound(PlayFx.WINDOWSHOWUP);
        JMFUtils.PopUpControl.PopUp(PopBlockType.normalWindow, false, 10);
        StartCoroutine(MoveTween(outPosTr.position, false));
    }

    IEnumerator MoveTween(Vector3 to, bool show) {
        // Pausing any running tween on the window keeps opening and closing tweens from
        // overlapping. Opening takes 0.6 of tweenTime and closing 0.4 (0.48 s and 0.32 s at the
        // default 0.8), but both wait the full tweenTime.
        LeanTween.pause(gameStartWindow);
        if (!show) {
            JMFUtils.NorMalWindowTween(gameStartWindow, to, tweenTime * 0.4f, false);
        } else {
            JMFUtils.NorMalWindowTween(gameStartWindow, to, tweenTime * 0.6f,true);
        }
        yield return new WaitForSeconds(tweenTime);
        // Only after a closing tween are the slots and window hidden and the popup block closed.
        if (!show) {
            Clear();
            gameStartWindow.SetActive(false);
            JMFUtils.PopUpControl.ClosePopUp();
        }
    }

    public void getlvlCountryList(string sn,int count) {
        // The list is emptied at once, so the previous level's entries are gone while action 8302
        // is pending.
        lvlCountryList.Clear();
        ActionParam actionParam = new ActionParam();
        actionParam["StageNum"] = sn;
        actionParam["FriendsLength"] = count;
        Net.Instance.Send(8302,CBcallback,actionParam,true);
    }

    void  CBcallback(ActionResult actionResult){  
        // A null result leaves the list empty; otherwise Friendpack must hold at least
        // Friendlength entries.
        if (actionResult!=null) {
            int userPos=actionResult.Get<Int32>("userPos");
            int Friendlength=actionResult.Get<Int32>("Friendlength");
            ActionResult[] Friendpack = actionResult.Get<ActionResult[]>("Friendpack");
            lvlCountryList.Clear();
            for (int i = 0; i < Friendlength;i++ ) {
            RelatInfo info = new RelatInfo();
            info.userId = Friendpack[i].Get<string>("userId");
            info.nickname = Friendpack[i].Get<string>("nickname");
            info.headImg = Friendpack[i].Get<string>("headImg");
            info.userSource=Friendpack[i].Get<string>("userSource");
            info.starNum=Friendpack[i].Get<int>("starNum");
            info.scoreNum=Friendpack[i].Get<int>("scoreNum");
            lvlCountryList.Add(info);
            }
        }
    }

    public void getlvlFriendList(string sn,int count) {
        lvlFriendList.Clear();
        ActionParam actionParam = new ActionParam();
        actionParam["StageNum"] = sn;
        actionParam["FriendsLength"] = count;
        actionParam["FriendList"] = string.Empty;
        Net.Instance.Send(8301, BBCallback, actionParam, true);
    }

    void BBCallback(ActionResult actionResult) {
        if (actionResult != null) {
            int userPos = actionResult.Get<Int32>("userPos");
            int Friendlength = actionResult.Get<Int32>("Friendlength");
            ActionResult[] Friendpack = actionResult.Get<ActionResult[]>("Friendpack");
            lvlFriendList.Clear();
            for (int i = 0; i < Friendlength; i++) {
                RelatInfo info = new RelatInfo();
                info.userId = Friendpack[i].Get<string>("userId");
                info.nickname = Friendpack[i].Get<string>("nickname");
                info.headImg = Friendpack[i].Get<string>("headImg");
                info.userSource = Friendpack[i].Get<string>("userSource");
                info.starNum = Friendpack[i].Get<int>("starNum");
                info.scoreNum = Friendpack[i].Get<int>("scoreNum");
                lvlFriendList.Add(info);
            }
            // Only the friend reply refreshes the rank button UI, and only after the list has been
            // rebuilt.
            Ranking.Find("rankBtn").GetComponent<RankBtnEvent>().InitUI();
        }
    }
    
    /// <summary>
    /// 可购买的全局组件。
    /// </summary>
    void Clear() {
        // Hides every collected slot; OpenStartWindowClick shows three again for levels above 7.
        int count = itemBuyLst.Count;
        for (int i = 0; i < count;i++ ) {
            itemBuyLst[i].gameObject.SetActive(false);
        }
    }
    private bool isConnect;
    /// <summary>
    /// 回调方法
    /// </summary>
    /// <param name="errorNum"></param>
    public void checknet(int errorNum) {
        // Unsubscribing first makes this handle a single transAtionBack call. Connect and timeout
        // errors clear isConnect, 10001 sets it, and any other code keeps the last value.
        JMFUtils.transAtionBack -= checknet;
        if (errorNum == (int)ErrorCode.ConnectError) {
            isConnect = false;
        }
        else if (errorNum == (int)ErrorCode.TimeOutError) {
            isConnect = false;
        }
        else if (errorNum == 10001) {
            isConnect = true;
        }
        Debug.Log(isConnect);
    }
} 
