/*
 * Handles account login and the first data sync between this device and the game server. Init
 * reads the previous login type and user id, and StartGameLogin opens that local save without
 * going online. TouristLogin or QQLogin start an online login: the tourist path sends request 1002
 * only when no credentials are stored, then 1004. The reply leads either to a new-role request
 * (1005) or to InitClient, which downloads account data (8050) or uploads local values and props
 * (8057, 8055), then requests mail (8501). NetErrorBack sits on JMFUtils.transAtionBack while
 * requests are pending, and the reply callbacks remove it.
 */
using UnityEngine;
 
public class LoginStateManager {
    //登录方式
    public LoginType preLoginType;
    /// <summary>
    /// Previous identity: taken from the stored LoginInfo, or ArchiveManager.LocalUserId with type
    /// none when nothing was stored. Failure paths fall back to these values.
    /// </summary>
    public string preUserId;
    /// <summary>
    /// Holds the tourist credentials. Init swaps a null argument for an empty LoginInfo, so Init
    /// must run before TouristLogin or GetSaveData read this field.
    /// </summary>
    public LoginInfo loginInfo;

    /// <summary>
    /// Type of the session being set up. GetSaveData stores it as the next run's previous type.
    /// </summary>
    public LoginType curLoginType;
    public string curUserID;//当前登录的用户id
    /// <summary>
    /// Set from the SessionID field of the 1004 reply.
    /// </summary>
    public string SessionId;
	public NetworkReachability state;

    /// <summary>
    /// True only when Init received stored LoginInfo. It gates uploading local data instead of
    /// downloading.
    /// </summary>
    public bool saveDataF;
    /// <summary>
    /// Set by QQLogin whether or not the device is online. Nothing in this class clears it.
    /// </summary>
    public bool Qhlogin;
	public LoginStateManager() {
	}
    /// <summary>
    /// 接收登录基本信息
    /// </summary>
    /// <param name="data">Data.</param>
    public void Init(LoginInfo data) {
        // Stored data is kept as it is. With null, a fresh LoginInfo is created, so later reads of
        // touristPid find a null pid and registration runs.
        loginInfo = data;
        if (data == null)
        {
            loginInfo = new LoginInfo();
            preLoginType = LoginType.none;
            preUserId = ArchiveManager.LocalUserId;
        }
        else
        {
            //读取上次的登录信息
            preLoginType = data.preLoginType;
            preUserId = data.preLoginUserID;
            saveDataF = true;
        }
        // Until a login reply arrives, the current user is the previous one.
        curUserID = preUserId;
		// Sets the endpoint used by the network layer before any request here is sent.
		NetWriter.SetUrl("203.0.113.10:10002");
    }
    public LoginInfo GetSaveData() {
        // The current type and id become the next launch's previous ones. The tourist credentials
        // carry over, including any that RegistCallback just received.
        return new LoginInfo {
            preLoginType = this.curLoginType,preLoginUserID = this.curUserID,
            touristPid = loginInfo.touristPid,touristPwd = loginInfo.touristPwd
        };
    }
    public void SwithUser() { 
    }
    /// <summary>
    /// 开始游戏登录
    /// </summary>
    public void StartGameLogin() {
        //进入游戏时为离线登录
        JMFUtils.ahiveMgr.SetCurSaveData(preUserId);

        // Recorded as QQLogin although no request is made, so GetSaveData would store QQLogin.
        curLoginType = LoginType.QQLogin;
        curUserID = preUserId;
        EnterMenuScene();

    }
    /// <summary>
    /// 重新登录
    /// </summary>
    public void reLogin() {
        // Chooses by the previous type: QQLogin goes through QQLogin, and every other type, none
        // included, goes through ReLogin.Instance.TouReLogin.
        if (preLoginType == LoginType.QQLogin) {
           QQLogin();
        }
        else
        {
            ReLogin.Instance.TouReLogin();
        }
    }
    /// <summary>
    /// 以游客身份登录
    /// </summary>
    public void TouristLogin() {
        // Offline: opens the previous save under the previous id and type and enters the menu
        // without sending anything.
        if(NetworkReachability.NotReachable == JMFUtils.internetstat){
            JMFUtils.ahiveMgr.SetCurSaveData(preUserId);
            curUserID = preUserId;
            curLoginType = preLoginType;
            EnterMenuScene();
            return;
        }
        
        curLoginType = LoginType.tourist;
        // Assigning null drops every earlier subscriber, so NetErrorBack is subscribed exactly
        // once for this chain even if TouristLogin is called again.
        JMFUtils.transAtionBack = null;
        JMFUtils.transAtionBack += NetErrorBack;
        // A guest registers only once; after that the stored pid and password log in with 1004.
        if (loginInfo.touristPid == null)
        {
            Net.Instance.Send(1002, RegistCallback, null);
        }
        else
        {
            GameSetting.Instance.Pid = loginInfo.touristPid;
            GameSetting.Instance.Password = loginInfo.touristPwd;
            Net.Instance.Send(1004, LoginCallback, null);
        }
    }
    /// <summary>
    /// Unsubscribes itself first, so it reacts to one error only. The id and type are restored for
    /// any error code, but only connection and timeout errors reopen the previous save and enter
    /// the menu; other codes leave the scene unchanged.
    /// </summary>
    private void NetErrorBack(int errorNum) {
        JMFUtils.transAtionBack -= NetErrorBack;
        curUserID = preUserId;
        curLoginType = preLoginType;
        if (errorNum == (int)ErrorCode.ConnectError || errorNum == (int)ErrorCode.TimeOutError)
        {
            JMFUtils.ahiveMgr.SetCurSaveData(preUserId);
            EnterMenuScene();
        }
    }

    /// <summary>
    /// QQ登录
    /// </summary>
    public void QQLogin() {
        Qhlogin = true;
        if (NetworkReachability.NotReachable == JMFUtils.internetstat)
        {
            JMFUtils.ahiveMgr.SetCurSaveData(preUserId);
            curUserID = preUserId;
            curLoginType = preLoginType;
            EnterMenuScene();
            return;
        }

        // Online, login is handed to QHSDK.Instance.QHLogin. This method sets no current id or
        // type on this path.
        QHSDK.Instance.QHLogin();
        return;
    }
    public void RegistClick() { 
    }
    /// <summary>
    /// 注册回调
    /// </summary>
    /// <param name="actionResult"></param>
    private void RegistCallback(ActionResult actionResult) {
        // Drops the handler that TouristLogin subscribed, once the 1002 reply has arrived.
        JMFUtils.transAtionBack -= NetErrorBack;
        if (actionResult != null)
        {
            // A non-null reply stores the new pid and password both in GameSetting and in
            // loginInfo. GetSaveData then persists them, and later tourist logins skip 1002.
            GameSetting.Instance.Pid = actionResult.Get<string>("passportID");
            GameSetting.Instance.Password = actionResult.Get<string>("password");
            //保存账号
            loginInfo.touristPid = GameSetting.Instance.Pid;
            loginInfo.touristPwd = GameSetting.Instance.Password;
        }
        
		// After a null reply, GameSetting.Pid still holds its earlier value; only a null Pid leads
		// to the offline fallback.
		if (GameSetting.Instance.Pid != null){
			Net.Instance.Send(1004, LoginCallback,null);
		}
		else{
            Debug.Log("connect to server failed!");
            JMFUtils.ahiveMgr.SetCurSaveData(preUserId);
            curUserID = preUserId;
            curLoginType = preLoginType;
            EnterMenuScene();
		}
    }
    /// <summary>
    /// 登录回调
    /// </summary>
    /// <param name="actionResult"></param>
    private void LoginCallback(ActionResult actionResult) {
        if (actionResult != null) {
            // A GuideID of 1005 leads to a new-role request. It carries the device name, Sex "0"
            // and a HeadID from Random.Range(1, 5); the int overload excludes the upper bound, so
            // HeadID is 1 to 4.
            if (actionResult.Get<int>("GuideID") == 1005)
            {
                ActionParam actionParam = new ActionParam();
                actionParam["roleName"] = SystemInfo.deviceName;
                actionParam["Sex"] = "0";
                int portrait = UnityEngine.Random.Range(1, 5);
                actionParam["HeadID"] = portrait.ToString();

                // The id and session are stored before the role request, so RoteCallback and
                // InitClient act on the new account.
                curUserID = actionResult.Get<string>("UserID");
                SessionId = actionResult.Get<string>("SessionID");
				Net.Instance.Send(1005, RoteCallback,actionParam);
            }
            else {
                // Example: stored info with preUserId "A" and a reply UserID of "A" leads to an
                // upload. A reply of "B", or no stored info at all, leads to a download.
                curUserID = actionResult.Get<string>("UserID");
                SessionId = actionResult.Get<string>("SessionID");
                // The login's error handler goes with its reply; InitClient adds one for the sync.
                JMFUtils.transAtionBack -= NetErrorBack;

                // Stored login info on this device (saveDataF) for this same account means local
                // progress is pushed to the server. Otherwise the server copy is downloaded.
                InitClient(saveDataF && preUserId == curUserID ? ServerSyc.Send : ServerSyc.Load);
            }
        }
        else {
            // A null login reply restores the previous save, id and type.
            JMFUtils.ahiveMgr.SetCurSaveData(preUserId);
            curUserID = preUserId;
            curLoginType = preLoginType;
            EnterMenuScene();
        }
    }

	/// <summary>
	/// 获取角色回调
	/// </summary>
	public void RoteCallback(ActionResult actionResult){
        // Removes the handler that TouristLogin added. A null reply does nothing more.
        JMFUtils.transAtionBack -= NetErrorBack;
        if (actionResult != null)
        {
            // On success, firstLoginF is set, the new account's save is opened and the menu is
            // entered. Only after that, and only when the previous id was the default local one
            // from stored info, is local data merged into the account and uploaded.
            JMFUtils.firstLoginF = 1;
            JMFUtils.ahiveMgr.SetCurSaveData(curUserID);
            EnterMenuScene();
            if (preUserId == ArchiveManager.LocalUserId && saveDataF)
            { //将本机数据与账号数据合并
                JMFUtils.ahiveMgr.mergeSaveData(curUserID);
                InitClient(ServerSyc.Send);
            }
        }
	}
    /// <summary>
    /// 初始化客户端数据
    /// </summary>
	public void InitClient(ServerSyc Syc){
        // Load: requests the account data with 8050. NetErrorBack guards the request, and
        // SycCallback removes it.
        if (Syc == ServerSyc.Load)
        {
            weiyunSDK.temp = 102;
            JMFUtils.transAtionBack += NetErrorBack;
            Net.Instance.Send(8050, SycCallback);
        }
        else
        {
            weiyunSDK.temp = 103;
            // Send: the save for curUserID is made current before the UserMgr values are read.
            // Viplvl is always sent as 1.
            JMFUtils.ahiveMgr.SetCurSaveData(curUserID);
            ActionParam actionParam = new ActionParam();
            actionParam["Gold"] = JMFUtils.UserMgr.goldCoin;
            actionParam["silver"] = JMFUtils.UserMgr.silverCoin;
            actionParam["reachLvl"] = JMFUtils.UserMgr.curLevelId;
            actionParam["Viplvl"] = 1;
            actionParam["energyNum"] = JMFUtils.UserMgr.vigorNum;
            actionParam["totalScore"] = JMFUtils.UserMgr.totalstarNum;
            actionParam["nickName"] = JMFUtils.UserMgr.name;
            // Subscribed once for both upload requests. Only Cli1Callback removes it.
            JMFUtils.transAtionBack += NetErrorBack;
            Net.Instance.Send(8057, Cli1Callback, actionParam);

            //打包道具
            System.IO.StringWriter strWrite = new System.IO.StringWriter();
            // Builds a JSON array with one object per prop. Example: props (3, 5) and (7, 1) give
            // [{"PropsEquipName":3,"PropsEquipNum":5},{"PropsEquipName":7,"PropsEquipNum":1}].
            JsonWriter jsonWrite = new JsonWriter(strWrite);
            //数组  
            jsonWrite.WriteArrayStart();
            foreach (userProp item in JMFUtils.propDataMgr.GetSaveData())
            {
                jsonWrite.WriteObjectStart();
                jsonWrite.WritePropertyName("PropsEquipName");
                jsonWrite.Write(item.propID);

                jsonWrite.WritePropertyName("PropsEquipNum");
                jsonWrite.Write(item.propCnt);

                jsonWrite.WriteObjectEnd();
            }
            jsonWrite.WriteArrayEnd();
            // The same ActionParam instance, now also carrying propPack, goes with the 8055
            // request.
            actionParam["propPack"] = strWrite.GetStringBuilder().ToString();
            Net.Instance.Send(8055, Cli2Callback, actionParam);
        }
        // Mail is requested after either branch, with no error handler of its own.
        Net.Instance.Send(8501, getMailcallback);
    }
    /// <summary>
    /// 同步服务器数据到本地
    /// </summary>
    /// <param name="actionResult"></param>
    private void SycCallback(ActionResult actionResult)
    {
        // Removes the handler that InitClient added for the download.
        JMFUtils.transAtionBack -= NetErrorBack;
        if (actionResult != null)
        {
            userInfo userData = new userInfo();
            userData.id = curUserID;
            userData.goldCoin = actionResult.Get<int>("Gold");
            userData.silverCoin = actionResult.Get<int>("silver");
            userData.curLevelId = actionResult.Get<int>("reachLvl");
            userData.vigorNum = actionResult.Get<int>("energyNum");
            userData.totalStartNum = actionResult.Get<int>("totalScore");

            // The loops run up to the reply's proplength, cardlength and scorelength fields, so
            // each pack array must hold at least that many entries.
            int proplength = actionResult.Get<int>("proplength");
            System.Collections.Generic.List<userProp> userPropLst = new System.Collections.Generic.List<userProp>();
            ActionResult[] m_reader;
            m_reader = actionResult.Get<ActionResult[]>("PropPack");
            for (int i = 0; i < proplength; i++)
            { //同步道具
                userProp userProp = new userProp();
                userProp.propID = m_reader[i].Get<int>("PropsEquipName");
                userProp.propCnt = m_reader[i].Get<int>("PropsEquipNum");
                userPropLst.Add(userProp);
            }

            int cardLength = actionResult.Get<int>("cardlength");
            System.Collections.Generic.List<userCard> userCardLst = new System.Collections.Generic.List<userCard>();
            m_reader = actionResult.Get<ActionResult[]>("cardPack");
            for (int i = 0; i < cardLength; i++)
            { //同步卡牌
                userCard userCard = new userCard();
                userCard.cardID = m_reader[i].Get<int>("cardName");
                userCard.cardCnt = m_reader[i].Get<int>("cardNum");
                userCardLst.Add(userCard);
            }

            int scorelength = actionResult.Get<int>("scorelength");
            System.Collections.Generic.List<userScore> userScoreLst = new System.Collections.Generic.List<userScore>();
            m_reader = actionResult.Get<ActionResult[]>("ScorePack");
            for (int i = 0; i < scorelength; i++)
            { //同步分数
                userScore userScore = new userScore();
                userScore.LevelID = m_reader[i].Get<int>("StageNum");
                userScore.starNum = m_reader[i].Get<int>("StageScoreStar");
                userScore.scoreNum = m_reader[i].Get<int>("StageScoreDetail");
                // Downloaded scores are marked sycFlag = 1. ScoreCallback does not set this flag.
                userScore.sycFlag = 1;
                userScoreLst.Add(userScore);
            }
            // All parts are written under curUserID in one call, before the menu is entered.
            JMFUtils.ahiveMgr.SaveServerData(curUserID, userData, userPropLst, userCardLst, userScoreLst);
            EnterMenuScene();
        }
        else {
            // On failure the previous local save is opened, with the previous id and type.
            Debug.Log("download server data failed!");
            JMFUtils.ahiveMgr.SetCurSaveData(preUserId);
            curUserID = preUserId;
            curLoginType = preLoginType;
            EnterMenuScene();
        }
    }

    /// <summary>
    /// 修改用户信息回调
    /// </summary>
    /// <param name="actionResult"></param>
    private void Cli1Callback(ActionResult actionResult) {
        // Removes the handler added in InitClient's Send branch. A non-null reply's values go to
        // UserMgr.SendDataBack, and the menu is entered in either case.
        JMFUtils.transAtionBack -= NetErrorBack;
        if (actionResult != null)
        {
            userInfo userData = new userInfo();
            userData.id = curUserID;
            userData.goldCoin = actionResult.Get<int>("Gold");
            userData.silverCoin = actionResult.Get<int>("silver");
            userData.curLevelId = actionResult.Get<int>("reachLvl");
            userData.vigorNum = actionResult.Get<int>("energyNum");
            userData.totalStartNum = actionResult.Get<int>("totalScore");
            JMFUtils.UserMgr.SendDataBack(userData, curUserID);
        }
        else {
            Debug.Log("update success！");
        }
        EnterMenuScene();
    }
    /// <summary>
    /// 修改道具回调
    /// </summary>
    /// <param name="actionResult"></param>
    private void Cli2Callback(ActionResult actionResult) {
        if (actionResult != null)
        {
            // Local props are replaced by the server list only when updateflag and feedbackFlag
            // are both 0.
            if (actionResult.Get<int>("updateflag") == 0 && actionResult.Get<int>("feedbackFlag") == 0)
            {
                System.Collections.Generic.List<userProp> propData = new System.Collections.Generic.List<userProp>();
                int proplength = actionResult.Get<int>("proplength");
                ActionResult[] m_reader;
                m_reader = actionResult.Get<ActionResult[]>("PropPack");
                for (int i = 0; i < proplength; i++)
                {
                    userProp userProp = new userProp();
                    userProp.propID = m_reader[i].Get<int>("PropsEquipName");
                    userProp.propCnt = m_reader[i].Get<int>("PropsEquipNum");
                    propData.Add(userProp);
                }
                JMFUtils.propDataMgr.SetSaveData(propData);
            }
        }
        else
        {

        }
    }

    /// <summary>
    /// 获取好友列表回调
    /// </summary>
    /// <param name="actionResult"></param>
    private void PQCallback(ActionResult actionResult) {
        if (actionResult != null)
        {
            // Reads Friendlength entries from Friendpack into RelatInfo records.
            System.Collections.Generic.List<RelatInfo> relatlst = new System.Collections.Generic.List<RelatInfo>();
            int Friendlength = actionResult.Get<int>("Friendlength");
            ActionResult[] m_reader;
            m_reader = actionResult.Get<ActionResult[]>("Friendpack");

            for (int i = 0; i < Friendlength; i++)
            {
                RelatInfo fit = new RelatInfo();
                fit.userId = m_reader[i].Get<string>("userId");
                fit.nickname = m_reader[i].Get<string>("nickname");
                fit.headImg = m_reader[i].Get<string>("headImg");
                fit.starNum = m_reader[i].Get<int>("starNum");
                fit.scoreNum = m_reader[i].Get<int>("scoreNum");
                fit.userSource = m_reader[i].Get<string>("userSource");
                relatlst.Add(fit);
            }
        }
        else
        {

        }
    }
    /// <summary>
    /// 修改分数回调
    /// </summary>
    /// <param name="actionResult"></param>
    private void ScoreCallback(ActionResult actionResult) {
        // Level scores are replaced only when a reply exists and its updateflag is 0.
        if (actionResult != null && actionResult.Get<int>("updateflag") == 0)
        {
            System.Collections.Generic.List<userScore> scoreData = new System.Collections.Generic.List<userScore>();
            int scorelength = actionResult.Get<int>("scorelength");
            ActionResult[] m_reader;
            m_reader = actionResult.Get<ActionResult[]>("ScorePack");
            for (int i = 0; i < scorelength; i++)
            { //同步分数
                userScore userScore = new userScore();
                userScore.LevelID = m_reader[i].Get<int>("StageNum");
                userScore.starNum = m_reader[i].Get<int>("StageScoreStar");
                userScore.scoreNum = m_reader[i].Get<int>("StageScoreDetail");
                scoreData.Add(userScore);
            }
            JMFUtils.LeveDataMgr.setScoreSaveData(scoreData);
        }
        else
        {
            Debug.Log("update score success!");
        }
    }
    /// <summary>
    /// 获取邮箱
    /// </summary>
    /// <param name="actionResult"></param>
    public void getMailcallback(ActionResult actionResult)
    {
        if (actionResult != null)
        {
            // The list is rebuilt from the reply, as the mail window does. The badge is refreshed
            // after each mail with the running total.
            int mailLength = actionResult.Get<int>("MailLength");
            JMFUtils.UserMgr.MessageInfoLst.Clear();

            ActionResult[] m_reader;
            m_reader = actionResult.Get<ActionResult[]>("MailPack");
            for (int i = 0; i < mailLength; i++)
            {

                MessageInfo MessageInfo = new MessageInfo();
                MessageInfo.MessageID = m_reader[i].Get<string>("MailID");
                MessageInfo.MessageType = m_reader[i].Get<string>("MailType");
                MessageInfo.MessageTitle = m_reader[i].Get<string>("Title");
                MessageInfo.MessageContent = m_reader[i].Get<string>("Content");
                MessageInfo.FromUserID = m_reader[i].Get<string>("FromUserID");
                MessageInfo.FromUserName = m_reader[i].Get<string>("FromUserName");
                MessageInfo.SendDate = m_reader[i].Get<System.DateTime>("SendDate");
                MessageInfo.headImg = m_reader[i].Get<string>("headImg");
                MessageInfo.curLevel = m_reader[i].Get<int>("ReachLvl");
                JMFUtils.UserMgr.MessageInfoLst.Add(MessageInfo);
                // Example: three mails call setMessageTips with 1, 2, then 3. Zero mails clear the
                // list without calling it.
                JMFUtils.userUI.setMessageTips(JMFUtils.UserMgr.MessageInfoLst.Count);
            }
        }
        else
        {

        }
    }
    /// <summary>
    /// 进入菜单场景
    /// </summary>
    public void EnterMenuScene() {
        // All menu entries in this class go through this call to LeveDataMgr.BackMenu.
        JMFUtils.LeveDataMgr.BackMenu();
    }
    /// <summary>
    /// The direction of the sync that InitClient performs.
    /// </summary>
    public enum ServerSyc {
        /// <summary>
        /// 从账号读取
        /// </summary>
        Load,
        /// <summary>
        /// 写入账号
        /// </summary>
        Send
    }
}
