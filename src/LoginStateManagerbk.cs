/*
 * Runs the same login and sync chain as LoginStateManager. Init reads the previous login, tourist
 * or QQ login goes online, and LoginCallback leads either to a new-role request (1005) or to
 * InitClient. InitClient downloads (8050) or uploads (8057, 8055), then requests mail (8501). Most
 * fallback paths here reopen the save for preUserId without touching curUserID or curLoginType.
 * LoginCallback's upload rule also covers the default local id, and in that case it merges local
 * data into the account first. NetErrorBack is subscribed to JMFUtils.transAtionBack while
 * requests are pending.
 */
using UnityEngine;
 
/// <summary>
/// Same duty as LoginStateManager. Here tourist login reuses stored credentials, offline fallbacks
/// keep the current type (a failed download goes back to the stored id), and the upload choice is
/// made in LoginCallback.
/// </summary>
public class LoginStateManagerbk {
    //登录方式
    public LoginType preLoginType;
    /// <summary>
    /// Previous identity: from the stored LoginInfo, or ArchiveManager.LocalUserId with type none.
    /// Fallbacks reopen this id's save.
    /// </summary>
    public string preUserId;
    /// <summary>
    /// Tourist credentials. Init always leaves this non-null, so Init must precede TouristLogin and
    /// GetSaveData.
    /// </summary>
    public LoginInfo loginInfo;

    /// <summary>
    /// Set to tourist or QQLogin by the login methods. Most fallbacks here leave it unchanged.
    /// </summary>
    public LoginType curLoginType;
    public string curUserID;//当前登录的用户id
    /// <summary>
    /// Read from the SessionID field of the 1004 reply.
    /// </summary>
    public string SessionId;
	public NetworkReachability state;

    /// <summary>
    /// True only when Init got stored LoginInfo. It is required for every upload decision below.
    /// </summary>
    public bool saveDataF;
    /// <summary>
    /// Set by QQLogin on both its online and offline paths.
    /// </summary>
    public bool Qhlogin;
	public LoginStateManagerbk() {
	}
    /// <summary>
    /// 接收登录基本信息
    /// </summary>
    /// <param name="data">Data.</param>
    public void Init(LoginInfo data) {
        // A null argument is replaced with an empty LoginInfo whose null touristPid makes
        // TouristLogin register first.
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
        // Until a login reply sets it, the current id equals the previous one.
        curUserID = preUserId;
		// Sets the network endpoint before any request in this class is sent.
		NetWriter.SetUrl("203.0.113.10:10002");
    }
    public LoginInfo GetSaveData() {
        // Turns the current type and id into the next run's previous values and keeps the tourist
        // credentials.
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
        // Only the type is set here; curUserID keeps the value Init gave it.
        curLoginType = LoginType.QQLogin;
        EnterMenuScene();
        return;
    }
    /// <summary>
    /// 重新登录
    /// </summary>
    public void reLogin() {
        // A previous type of QQLogin goes through QQLogin; any other type, none included, goes
        // through ReLogin.Instance.TouReLogin.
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
        // Offline: opens the previous save and enters the menu. Current id and type stay as they
        // were.
        if(NetworkReachability.NotReachable == JMFUtils.internetstat){
            JMFUtils.ahiveMgr.SetCurSaveData(preUserId);
            EnterMenuScene();
            return;
        }
        
        curLoginType = LoginType.tourist;
        // Clearing the delegate leaves NetErrorBack as its only subscriber for this chain.
        JMFUtils.transAtionBack = null;
        JMFUtils.transAtionBack += NetErrorBack;
        // Registration (1002) runs only when no tourist pid is stored. Otherwise the stored pid
        // and password go into GameSetting for 1004.
        if (loginInfo.touristPid == null)
        {
            Net.Instance.Send(1002, RegistCallback, null);
        }
        else {
            GameSetting.Instance.Pid = loginInfo.touristPid;
            GameSetting.Instance.Password = loginInfo.touristPwd;
            Net.Instance.Send(1004, LoginCallback, null);
        }
    }
    /// <summary>
    /// Unsubscribes itself, then reopens the previous save only for connection or timeout errors.
    /// Current id and type are left as set, so curLoginType can remain tourist after such an error.
    /// </summary>
    private void NetErrorBack(int errorNum) {
        JMFUtils.transAtionBack -= NetErrorBack;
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
            EnterMenuScene();
            return;
        }

        // Online, the QH SDK takes over login.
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
        // Removes the handler once the registration reply arrives.
        JMFUtils.transAtionBack -= NetErrorBack;
        if (actionResult != null)
        {
            // The new pid and password are stored in GameSetting and in loginInfo, so GetSaveData
            // keeps them for later launches.
            GameSetting.Instance.Pid = actionResult.Get<string>("passportID");
            GameSetting.Instance.Password = actionResult.Get<string>("password");
            //保存账号
            loginInfo.touristPid = GameSetting.Instance.Pid;
            loginInfo.touristPwd = GameSetting.Instance.Password;
        }
        
		// A null reply leaves GameSetting.Pid at its earlier value. Only a null Pid ends in the
		// offline fallback.
		if (GameSetting.Instance.Pid != null){
			Net.Instance.Send(1004, LoginCallback,null);
		}
		else{
            Debug.Log("connect to server failed!");
            JMFUtils.ahiveMgr.SetCurSaveData(preUserId);
            EnterMenuScene();
		}
    }
    /// <summary>
    /// 登录回调
    /// </summary>
    /// <param name="actionResult"></param>
    private void LoginCallback(ActionResult actionResult) {
        if (actionResult != null) {
            // GuideID 1005 triggers a new-role request carrying the device name, Sex "0" and a
            // HeadID of 1 to 4, because Random.Range(int, int) excludes its upper bound.
            if (actionResult.Get<int>("GuideID") == 1005) {
                ActionParam actionParam = new ActionParam();
                actionParam["roleName"] = SystemInfo.deviceName;
                actionParam["Sex"] = "0";
                int portrait = UnityEngine.Random.Range(1, 5);
                actionParam["HeadID"] = portrait.ToString();

                // Stored first, so RoteCallback and InitClient use the new account's id.
                curUserID = actionResult.Get<string>("UserID");
                SessionId = actionResult.Get<string>("SessionID");
				Net.Instance.Send(1005, RoteCallback,actionParam);
            }
            else {
                curUserID = actionResult.Get<string>("UserID");
                SessionId = actionResult.Get<string>("SessionID");
                // The login's error handler goes with its reply; InitClient adds one for the sync.
                JMFUtils.transAtionBack -= NetErrorBack;
                // Upload when the stored id is this account's or the default "999999" and login info
                // was loaded. Otherwise download from the server.
                bool uploadLocal = (preUserId == curUserID || preUserId == ArchiveManager.LocalUserId) && saveDataF;
                if (uploadLocal)
                { //将本机数据与账号数据合并
                    // Only the default local id is merged. Example with saveDataF true: preUserId
                    // = LocalUserId and reply "B" merges into "B", then uploads; preUserId "B" and
                    // reply "B" uploads only; preUserId "A" and reply "B" downloads.
                    if (preUserId == ArchiveManager.LocalUserId && saveDataF)
                    {
                        JMFUtils.ahiveMgr.mergeSaveData(curUserID);
                    }
                    InitClient(ServerSyc.Send);
                }
                else
                {
                    InitClient(ServerSyc.Load);
                }
                
            }
        }
        else {
            // A null login reply reopens the previous save; id and type are not reset.
            JMFUtils.ahiveMgr.SetCurSaveData(preUserId);
            EnterMenuScene();
        }
    }

	/// <summary>
	/// 获取角色回调
	/// </summary>
	public void RoteCallback(ActionResult actionResult){
        // Removes the handler from the login chain. A null reply ends here without a scene change.
        JMFUtils.transAtionBack -= NetErrorBack;
        if (actionResult != null)
        {
            // The flag is set, the account save opened and the menu entered before any merge. A
            // merge and upload follow only for the default local id with stored info.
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
        // Load branch: 8050 fetches the account data, guarded by NetErrorBack until SycCallback
        // removes it.
        if (Syc == ServerSyc.Load)
        {
            weiyunSDK.temp = 102;
            JMFUtils.transAtionBack += NetErrorBack;
            Net.Instance.Send(8050, SycCallback);
        }
        else
        {
            weiyunSDK.temp = 103;
            // The account's save is made current before UserMgr is read. Viplvl is fixed at 1.
            JMFUtils.ahiveMgr.SetCurSaveData(curUserID);
            ActionParam actionParam = new ActionParam();
            actionParam["Gold"] = JMFUtils.UserMgr.goldCoin;
            actionParam["silver"] = JMFUtils.UserMgr.silverCoin;
            actionParam["reachLvl"] = JMFUtils.UserMgr.curLevelId;
            actionParam["Viplvl"] = 1;
            actionParam["energyNum"] = JMFUtils.UserMgr.vigorNum;
            actionParam["totalScore"] = JMFUtils.UserMgr.totalstarNum;
            actionParam["nickName"] = JMFUtils.UserMgr.name;
            // One subscription covers both upload requests. Cli1Callback is the one that removes
            // it.
            JMFUtils.transAtionBack += NetErrorBack;
            Net.Instance.Send(8057, Cli1Callback, actionParam);

            //打包道具
            System.IO.StringWriter strWrite = new System.IO.StringWriter();
            // Serialises props as an array of objects. Example: a single prop (4, 2) gives
            // [{"PropsEquipName":4,"PropsEquipNum":2}].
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
            // The same ActionParam instance, with propPack added, is sent as the 8055 request.
            actionParam["propPack"] = strWrite.GetStringBuilder().ToString();
            Net.Instance.Send(8055, Cli2Callback, actionParam);
        }
        // Mail is requested whichever branch ran.
        Net.Instance.Send(8501, getMailcallback);
    }
    /// <summary>
    /// 同步服务器数据到本地
    /// </summary>
    /// <param name="actionResult"></param>
    private void SycCallback(ActionResult actionResult)
    {
        // Removes the handler that guarded the download.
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

            // The loop counts come from proplength, cardlength and scorelength, not from the array
            // sizes, so each pack must hold at least that many entries.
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
                // Downloaded scores carry sycFlag = 1.
                userScore.sycFlag = 1;
                userScoreLst.Add(userScore);
            }
            JMFUtils.ahiveMgr.SaveServerData(curUserID, userData, userPropLst, userCardLst, userScoreLst);
            EnterMenuScene();
        }
        else {
            // On failure the previous local save is opened, with the previous id.
            Debug.Log("download server data failed!");
            // curLoginType keeps the value the login path set.
            JMFUtils.ahiveMgr.SetCurSaveData(preUserId);
            curUserID = preUserId;
            EnterMenuScene();
        }
    }

    /// <summary>
    /// 修改用户信息回调
    /// </summary>
    /// <param name="actionResult"></param>
    private void Cli1Callback(ActionResult actionResult) {
        // Removes the handler from the upload. A non-null reply's values are handed to
        // UserMgr.SendDataBack, and the menu is entered either way.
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
            // Server props replace local ones only when both updateflag and feedbackFlag are 0.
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
        // Scores go to LeveDataMgr only when a reply exists with updateflag 0.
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
            // The list is rebuilt from the reply. The badge count follows the list size.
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
                // Called once per mail. Example: two mails call setMessageTips with 1 and then 2;
                // an empty reply clears the list but makes no call.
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
        // Every menu entry in this class goes through LeveDataMgr.BackMenu here.
        JMFUtils.LeveDataMgr.BackMenu();
    }
    /// <summary>
    /// Picks whether InitClient downloads account data or uploads local data.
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
