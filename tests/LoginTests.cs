using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class LoginTests
{
    static GameServer.State.Account Account(string userId)
    {
        return TestGame.Server.State.Accounts[userId];
    }

    [Fact]
    public void FirstTouristRunRegistersLogsInMakesARoleAndEntersTheMenu()
    {
        TestGame.Boot();
        Player.Frame();
        // Unity's implicit bool conversion makes a missing object false, so this asserts that no
        // Login1 exists.
        Assert.False(GameObject.Find("Login1"));
        Assert.Equal("fish_login03", GameObject.Find("Login2").transform.Find("Login").GetComponent<tk2dSprite>().CurrentSprite.name);
        // Login returns the user id of the account it ends up in.
        string uid = TestGame.Login();

        Assert.True(Account(uid).HasRole);
        Assert.Equal(uid, JMFUtils.ahiveMgr.curUserId);
        Assert.Equal(1, JMFUtils.firstLoginF);
        Assert.Equal(LoginType.tourist, JMFUtils.loginMgr.GetSaveData().preLoginType);
        Assert.Equal(Account(uid).PassportId, JMFUtils.loginMgr.loginInfo.touristPid);
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void ReturningPlayerUploadsProgressAndGetsMail()
    {
        TestGame.Boot();
        string uid = TestGame.Login();
        // These are set on the client only. The server values asserted after the restart show that
        // quitting uploaded them.
        JMFUtils.UserMgr.goldCoin = 77;
        JMFUtils.UserMgr.curLevelId = 4;
        JMFUtils.propDataMgr.SetProp(5, 3, false);
        Application.Quit();
        // The mails are put while the client is closed. The order of the titles is asserted below,
        // so the list keeps the server's order.
        foreach (string title in new[] { "hello", "news", "gift" })
        {
            TestGame.Server.State.PutMail(Account(uid), "Energy", title, "a gift", null);
        }

        TestGame.Restart();
        Assert.Equal(uid, TestGame.Login());
        Transform badge = GameObject.Find("RightUI").transform.Find("messageBtn/mailNbr");
        // Mail arrives in frames after the login returns, so wait for it before reading the list.
        TestGame.Run(() => JMFUtils.UserMgr.MessageInfoLst.Count > 0);

        Assert.Equal(77, Account(uid).Gold);
        Assert.Equal(4, Account(uid).ReachLvl);
        Assert.Equal(3, Account(uid).Props[5]);
        Assert.Equal(new[] { "hello", "news", "gift" }, JMFUtils.UserMgr.MessageInfoLst.Select(m => m.MessageTitle));
        // Three unread mails give the badge sprite "storeNum03".
        Assert.Equal("storeNum03", badge.GetComponent<tk2dSprite>().CurrentSprite.name);
        Assert.Equal(DateTime.Today, JMFUtils.UserMgr.MessageInfoLst[0].SendDate.Date);
        Assert.Empty(Debug.Errors);

        // A connection lost later in the game leaves the player where they are.
        JMFUtils.LeveDataMgr.LoadScene("SceneLoad");
        // The reply starts non-null, so the wait below ends only when the callback passes null.
        ActionResult reply = new ActionResult();
        TestGame.NoServer(() =>
        {
            Net.Instance.Send(8001, r => reply = r);
            TestGame.Run(() => reply == null);
        });
        Assert.Equal("SceneLoad", Application.loadedLevelName);
    }

    [Fact]
    public void ANewDeviceDownloadsTheAccount()
    {
        TestGame.Boot();
        string uid = TestGame.Login();
        // These values are changed on the server alone, so a fresh boot can show them only by
        // downloading.
        Account(uid).Gold = 500;
        Account(uid).Props[7] = 2;
        // This is a tuple; its second item comes back as scoreNum.
        Account(uid).Scores[3] = (2, 4200);
        // The old credentials are kept before the next Boot replaces the login info.
        LoginInfo old = JMFUtils.loginMgr.loginInfo;

        TestGame.Boot();
        JMFUtils.loginMgr.loginInfo.touristPid = old.touristPid;
        JMFUtils.loginMgr.loginInfo.touristPwd = old.touristPwd;
        TestGame.Login();

        Assert.Equal(uid, JMFUtils.ahiveMgr.curUserId);
        Assert.Equal(500, JMFUtils.UserMgr.goldCoin);
        Assert.Equal(2, JMFUtils.propDataMgr.GetPropNumFromID(7));
        Assert.Equal(4200, JMFUtils.LeveDataMgr.GetScoreInfoFromId(3).scoreNum);

        // So does a device where another account logged in before; the account's progress stays.
        TestGame.Boot();
        TestGame.Login();
        Application.Quit();
        TestGame.Restart();
        JMFUtils.loginMgr.loginInfo.touristPid = old.touristPid;
        JMFUtils.loginMgr.loginInfo.touristPwd = old.touristPwd;
        TestGame.Login();
        Assert.Equal((uid, 500), (JMFUtils.ahiveMgr.curUserId, JMFUtils.UserMgr.goldCoin));
        // The other account's session must not overwrite this account's progress on the server.
        Assert.Equal(500, Account(uid).Gold);
    }

    [Fact]
    public void ADownloadReplacesTheServersValuesAndKeepsTheSavedName()
    {
        TestGame.Boot();
        string uid = TestGame.Login();
        // The name goes only into the local save, while the gold changes only on the server. The
        // download is expected to take one from each.
        JMFUtils.UserMgr.name = "Una_Mar";
        JMFUtils.ahiveMgr.SaveData();
        Account(uid).Gold = 500;

        // As from the pool: the start scene, the login button again; a first run downloads.
        JMFUtils.LeveDataMgr.LoadScene("StartGame");
        Assert.Equal(uid, TestGame.Login());
        // Each request is logged as "Net.Send <action id>".
        Assert.Contains("Net.Send 8050", Debug.Logs);
        Assert.Equal((500, "Una_Mar"), (JMFUtils.UserMgr.goldCoin, JMFUtils.UserMgr.name));
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void UnreachableServerFallsBackToTheLocalSave()
    {
        TestGame.Boot();
        JMFUtils.UserMgr.goldCoin = 9;
        JMFUtils.ahiveMgr.SaveData();
        int codes = 0;
        TestGame.NoServer(() =>
        {
            TestGame.PressLogin();
            // Subscribing after the press still catches the failure, because it reaches the
            // handler only in the frames that Run plays.
            JMFUtils.transAtionBack += code => codes = code;
            TestGame.Run(() => Application.loadedLevelName == JMFUtils.LeveDataMgr.menuLevelName);
        });
        Assert.Equal(-1, codes);
        Assert.Equal("999999", JMFUtils.loginMgr.curUserID);
        Assert.Equal(9, JMFUtils.UserMgr.goldCoin);
    }

    [Fact]
    public void WithoutNetworkTheLoginOpensTheLocalSaveAndReLogsInWhenItComesBack()
    {
        TestGame.Boot();
        string uid = TestGame.Login();
        Application.Quit();
        TestGame.Restart();
        // The internetstat value follows the reachability only after frames run, so wait for it to
        // change.
        Application.internetReachability = NetworkReachability.NotReachable;
        TestGame.Run(() => JMFUtils.internetstat == NetworkReachability.NotReachable, 200);
        // The count is taken before the offline login, to show that this login opens no session.
        int sessions = TestGame.Server.State.Sessions.Count;

        TestGame.Login();
        Assert.Equal(uid, JMFUtils.ahiveMgr.curUserId);
        Assert.Equal(sessions, TestGame.Server.State.Sessions.Count);

        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        // Once the network is back, the game logs in again without a button press.
        TestGame.Run(() => JMFUtils.loginMgr.SessionId != null);
        Assert.Equal(uid, TestGame.Server.State.Sessions[JMFUtils.loginMgr.SessionId]);
    }

    [Fact]
    public void ServerStatusesReachTheErrorHandlerAndTheCallbackGetsNull()
    {
        TestGame.Boot();
        int code = 0;
        ActionResult reply = new ActionResult();
        JMFUtils.transAtionBack += c => code = c;
        Net.Instance.Send(8001, r => reply = r);
        TestGame.Run(() => reply == null);
        Assert.Equal(10001, code);

        // A short timeout keeps the silent listener's wait brief.
        Net.Instance.TimeOut = 0.5f;
        GameSetting.Instance.Pid = "nobody";
        // Assigning with = replaces the earlier handler instead of adding a second one.
        JMFUtils.transAtionBack = c => code = c;
        reply = new ActionResult();
        // Port 0 lets the OS pick a free port. The listener accepts connections but never answers,
        // so the request can only time out.
        using (var silent = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0))
        {
            silent.Start();
            Environment.SetEnvironmentVariable("GAME_SERVER", "127.0.0.1:" + ((System.Net.IPEndPoint)silent.LocalEndpoint).Port);
            NetWriter.SetUrl("unused");
            Net.Instance.Send(1004, r => reply = r);
            TestGame.Run(() => reply == null);
        }
        // The address is restored before asserting, so a failing assert cannot leave it pointing
        // at the closed listener.
        Environment.SetEnvironmentVariable("GAME_SERVER", "127.0.0.1:" + TestGame.Server.Port);
        Assert.Equal(-2, code);
    }
}
