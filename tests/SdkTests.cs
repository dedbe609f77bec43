/*
 * Tests the game's platform SDK wrappers against a simulated Android activity and an in-process
 * game server. Each test boots the game through TestGame and drives a wrapper from both sides.
 * Calls the wrapper makes are checked as the newest entry in AndroidJavaObject.Calls, and platform
 * replies are delivered with SendMessage to the wrapper's GameObject. Results are read from client
 * managers, from server state under its lock, from the common tip's text and from Debug logs and
 * errors. The Pays and Calls tables feed per-wrapper cases to the theories, and Menu and Order
 * build the logged-in tourist and the shop order that the payment tests start from.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Account = GameServer.State.Account;

// The SDK wrappers on the activity stand-in: what they ask the activity is read from AndroidJavaObject.Calls,
// and the platform's reply goes, as UnitySendMessage sends it, to the GameObject that holds the wrapper.
public class SdkTests
{
    /// <summary>
    /// Reads the newest recorded call under the list's own lock; Enumerable.Last throws if nothing
    /// has been recorded yet.
    /// </summary>
    static AndroidCall Last() { lock (AndroidJavaObject.Calls) return AndroidJavaObject.Calls.Last(); }

    static void Asked(params object[] methodAndArgs)
    {
        // The call must go to the current activity, and its method name followed by its arguments
        // must equal the expected sequence.
        AndroidCall c = Last();
        Assert.Equal("com.unity3d.player.UnityPlayer.currentActivity", c.Target);
        // Elements are compared with Equals, so types matter: 2 and 2L, or "2" and 2, do not
        // match.
        Assert.Equal(methodAndArgs, new object[] { c.Method }.Concat(c.Args));
    }

    /// <summary>
    /// Server state is read under the same lock the server holds, so a test never sees it
    /// half-updated.
    /// </summary>
    static Account ByPassport(string pid) { lock (TestGame.Server.State) return TestGame.Server.State.ByPassport(pid); }
    static int ServerGold(string uid) { lock (TestGame.Server.State) return TestGame.Server.State.Accounts[uid].Gold; }
    static bool InMenu() { return Application.loadedLevelName == JMFUtils.LeveDataMgr.menuLevelName; }

    static CommonTip Tip()
    {
        // Unity names an instantiated prefab with "(Clone)"; null once the tip is destroyed, which
        // tests poll for to know it has closed.
        GameObject tip = GameObject.Find("commonTip(Clone)");
        return tip == null ? null : tip.GetComponent<CommonTip>();
    }

    /// <summary>
    /// Throws a NullReferenceException when no tip is showing, so call it only after a tip is known
    /// to be up.
    /// </summary>
    static string TipText() { return Tip().transform.Find("TipsTxt").GetComponent<tk2dTextMesh>().text; }

    /// <summary>After the tourist login, the tip layer with the common tip, as the menu scene holds it.</summary>
    static string Menu()
    {
        TestGame.Boot();
        string uid = TestGame.Login();
        GameTipUI tips = TestGame.Obj("GameTipUI").AddComponent<GameTipUI>();
        // The prefab gets the children that TipText and the tip's buttons look up by name: TipsTxt
        // with its text mesh, sureBtn and cancelBtn.
        tips.comconTip = Player.CreatePrefab("commonTip");
        TestGame.Obj("TipsTxt", tips.comconTip.transform).AddComponent<tk2dTextMesh>();
        TestGame.Obj("sureBtn", tips.comconTip.transform);
        TestGame.Obj("cancelBtn", tips.comconTip.transform);
        tips.comconTip.AddComponent<CommonTip>();
        // One frame runs so the new objects are live before the test uses them.
        Player.RunFrames(1);
        return uid;
    }

    /// <summary>
    /// The shop's money purchase of the 100-gold pack as the game makes it: an order (9101) and
    /// GmccBillBack waiting on payBackResult. A channel build's wrapper takes the payment in LTSDK's place.
    /// Orders are numbered by the second, so an order whose id must match starts in a second of its own.
    /// </summary>
    static string Order(bool matching)
    {
        // A matching order gets a fresh second so its id is unique; otherwise the shop's
        // in-purchase flag is cleared instead.
        if (matching) TestGame.NewOrderSecond(); else ShopDataManager.inpurchase = false;
        JMFUtils.shopDataMgr.BuyItem(100);
        // The order id is the fourth argument of the payment call BuyItem records.
        string order = (string)Last().Args[3];
        // Waits until the server knows the order, so MarkOrderPaid can find it.
        if (matching) TestGame.Run(() => TestGame.OrderKnown(order));
        return order;
    }

    // Each pay wrapper: its pay for the order, the call it makes, its success and failure callbacks, and
    // whether it writes the result message itself (else the platform's "code|goodsId|orderId" goes on).
    static readonly Dictionary<string, (Action<string> Pay, Func<string, object[]> Call, string Ok, string Fail, bool OwnMsg)> Pays = new()
    {
        ["MiSDK"] = (o => MiSDK.Instance.pay("100", o, "100"), o => new object[] { "pay", "kx100", "100", o }, "MipayonSuccess", "MipayonFailed", false),
        ["MMYSDK"] = (o => MMYSDK.Instance.pay("100金币", "2", "100"), o => new object[] { "pay", GameSetting.Instance.Pid, "100金币", "2", "100" }, "MMYpayonSuccess", "MMYpayonFailed", false),
        ["QQSDK"] = (o => QQSDK.Instance.pay("100金币", 2, 100, o), o => new object[] { "pay", "100金币", 2, 100, o }, "QQpayonSuccess", "QQpayonFailed", true),
        ["UCSDK"] = (o => UCSDK.Instance.pay("100金币", "2", "100"), o => new object[] { "pay", GameSetting.Instance.Pid, "100金币", "2", "100" }, "UCpayonSuccess", "UCpayonFailed", false),
        ["UnicomSDK"] = (o => UnicomSDK.Instance.pay("100", o, "100"), o => new object[] { "pay", "100", o, "100" }, "onUnicomPaySuccess", "onUnicomPayFailed", true),
        ["WDJSDK"] = (o => WDJSDK.Instance.pay("100金币", 2L, "100"), o => new object[] { "pay", "100金币", 2L, "100" }, "WdjpayonSuccess", "WdjpayonFailed", false),
        ["YDMMSDK"] = (o => YDMMSDK.Instance.pay("2", o, "100"), o => new object[] { "pay", GameSetting.Instance.Pid, "2", "100" }, "MMpayonSuccess", "MMpayonFailed", true),
        ["ZCSDK"] = (o => ZCSDK.Instance.pay("100", o, "100"), o => new object[] { "callRequest", "100", "100", o }, "ZCpayonSuccess", "ZCpayonFailed", false),
        ["LJSDK"] = (o => LJSDK.Instance.pay(200, "100金币", "100", o, "cb"), o => new object[] { "pay", 200, "100金币", 1, "100|" + o, "cb" }, "payonSuccess", "payonFail", false),
        ["weiyunSDK"] = (o => weiyunSDK.Instance.Pay(200, "100金币", 1, o, "100", "u"), o => new object[] { "pay", 200, "100金币", 1, o, "100", "u" }, "efidaFeeSucceed", "efidaFeeFailed", false),
    };

    /// <summary>
    /// Each wrapper name becomes one theory case.
    /// </summary>
    public static IEnumerable<object[]> PayWrappers() { return Pays.Keys.Select(k => new object[] { k }); }

    [Theory]
    [MemberData(nameof(PayWrappers))]
    public void APaymentBringsTheGoodsOnceTheOrderIsPaidAndAFailedOneShowsItsTip(string wrapper)
    {
        var w = Pays[wrapper];
        string uid = Menu();
        GameObject sdk = TestGame.Sdk(wrapper);

        string order = Order(true);
        w.Pay(order);
        Asked(w.Call(order));
        // The order is marked paid before the success reply, so the client's confirmation finds a
        // paid order.
        Assert.True(TestGame.Server.MarkOrderPaid(order));
        // In the platform format the leading code is 0 for success and 1 for failure, followed by
        // goods id 100 and the order id.
        sdk.SendMessage(w.Ok, w.OwnMsg ? "ok" : "0|100|" + order);
        TestGame.Run(() => JMFUtils.UserMgr.goldCoin == 100);
        Assert.Equal(100, ServerGold(uid));
        // Reloading the save proves the 100 gold was written to local storage, not only held in
        // memory.
        JMFUtils.ahiveMgr.SetCurSaveData(uid);
        Assert.Equal(100, JMFUtils.UserMgr.goldCoin);

        order = Order(false);
        w.Pay(order);
        // The failure path sends no MarkOrderPaid, so the server must keep its earlier 100 gold.
        sdk.SendMessage(w.Fail, w.OwnMsg ? "fail" : "1|100|" + order);
        Assert.Equal("支付失败", TipText());
        // The failure tip closes by itself; the test waits for it to be destroyed.
        TestGame.Run(() => Tip() == null);
        Assert.Equal(100, ServerGold(uid));
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void WithoutAQQLoginThe360SignInOnlyFetchesTheIdThatItsPaymentsCarry()
    {
        string uid = Menu();
        GameObject sdk = TestGame.Sdk("QHSDK");
        // A failed 360 login only shows a tip; BgClick dismisses it.
        sdk.SendMessage("QHLoginFailed", "cancelled");
        Assert.Equal("您的360账户登录失败！", TipText());
        Tip().BgClick();
        TestGame.Run(() => Tip() == null);

        string qihoo = "q" + Guid.NewGuid().ToString("N");
        // With no QQ login in progress, a 360 success creates no 360 account and keeps the tourist
        // as the current user.
        sdk.SendMessage("QHLoginSuccess", qihoo);
        TestGame.Run(() => Tip() != null);
        Assert.Equal("您已成功登陆360账户，可放心购买道具！", TipText());
        Assert.Null(ByPassport("360_" + qihoo));
        Assert.Equal(uid, JMFUtils.loginMgr.curUserID);
        Tip().BgClick();

        string order = Order(true);
        QHSDK.Instance.pay("2", order, "100", "100金币", "100", "1");
        Assert.Equal("doSdkPay", Last().Method);
        // The stored 360 id comes first and the tourist uid is inserted after the goods name. For
        // example, pay("2", order, "100", "100金币", "100", "1") gives [qihoo, "2", "100", "100金币",
        // uid, "100", order, "1"].
        Assert.Equal(new object[] { qihoo, "2", "100", "100金币", uid, "100", order, "1" }, Last().Args.Take(8));
        Assert.True(TestGame.Server.MarkOrderPaid(order));
        sdk.SendMessage("QHpayonSuccess", "ok");
        TestGame.Run(() => JMFUtils.UserMgr.goldCoin == 100 && Tip() == null);
        Assert.Equal(100, ServerGold(uid));

        QHSDK.Instance.pay("2", Order(false), "100", "100金币", "100", "1");
        sdk.SendMessage("QHpayonFailed", "fail");
        Assert.Equal("支付失败", TipText());
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void A360LoginMakesTheRoleThenThisDeviceKeepsAndUploadsTheProgressAndAFreshDeviceDownloadsIt()
    {
        TestGame.Boot();
        GameObject sdk = TestGame.Sdk("QHSDK");
        // QQLogin on this build asks the activity for doSdkLogin(false), and the reply creates the
        // account under the passport "360_" plus the platform id.
        JMFUtils.loginMgr.QQLogin();
        Asked("doSdkLogin", false);
        string qihoo = "q" + Guid.NewGuid().ToString("N");
        sdk.SendMessage("QHLoginSuccess", qihoo);
        TestGame.Run(InMenu);
        Account a = ByPassport("360_" + qihoo);
        Assert.True(a.HasRole);
        Assert.Equal(a.UserId, JMFUtils.ahiveMgr.curUserId);
        Assert.Equal(a.PassportId, GameSetting.Instance.Pid);
        Assert.Equal(LoginType.QQLogin, JMFUtils.loginMgr.GetSaveData().preLoginType);
        QHSDK.Instance.setUserId();
        // setUserId passes the platform id received at login back to the activity.
        Asked("getUserId", qihoo);

        // The device that made the role has logged the account in: its progress is kept and uploaded.
        JMFUtils.UserMgr.goldCoin = 88;
        JMFUtils.UserMgr.curLevelId = 3;
        // Spending one vigor makes the later comparison of lives meaningful.
        Assert.True(JMFUtils.UserMgr.UpdateVigorNum(-1, false));
        int lives = JMFUtils.UserMgr.vigorNum;
        Application.Quit();
        // On restart, the same login on the same device uploads the local progress with message
        // 8055 and does not download with 8050.
        TestGame.Restart();
        sdk = TestGame.Sdk("QHSDK");
        TestGame.PressLogin();
        Asked("doSdkLogin", false);
        sdk.SendMessage("QHLoginSuccess", qihoo);
        TestGame.Run(() => InMenu() && ServerGold(a.UserId) == 88);
        Assert.Equal((88, 3), (JMFUtils.UserMgr.goldCoin, JMFUtils.UserMgr.curLevelId));
        Assert.Contains("Net.Send 8055", Debug.Logs);
        Assert.DoesNotContain("Net.Send 8050", Debug.Logs);
        Assert.Empty(Debug.Errors);

        // A fresh device downloads the server copy.
        TestGame.Boot();
        sdk = TestGame.Sdk("QHSDK");
        JMFUtils.loginMgr.QQLogin();
        sdk.SendMessage("QHLoginSuccess", qihoo);
        TestGame.Run(() => InMenu() && JMFUtils.UserMgr.goldCoin == 88);
        Player.RunFrames(1);
        Assert.Equal((a.UserId, 3), (JMFUtils.ahiveMgr.curUserId, JMFUtils.UserMgr.curLevelId));
        Assert.Equal(lives, JMFUtils.UserMgr.GetVigorNum());
        Assert.Equal(new Vector3(9999f, 9999f, 9999f), JMFUtils.UserMgr.mapPos);
        Assert.Contains("Net.Send 8050", Debug.Logs);
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void AChannelLoginMakesTheRoleTheFirstTimeAndUploadsTheProgressTheNextRun()
    {
        TestGame.Boot();
        string id = "u" + Guid.NewGuid().ToString("N");
        // The passport is built from channelid and uid ("7_" + id here), the name from username,
        // and RetailID from channellabel.
        string msg = "{\"username\":\"Lee\",\"uid\":\"" + id + "\",\"channelid\":\"7\",\"productcode\":\"p\",\"token\":\"t\","
            + "\"channeluid\":\"c\",\"customparams\":\"2048\",\"channellabel\":\"store\"}";
        TestGame.Sdk("LJSDK").SendMessage("onLoginSuccess", msg);
        TestGame.Run(InMenu);
        Account a = ByPassport("7_" + id);
        Assert.True(a.HasRole);
        Assert.Equal("Lee", a.Name);
        Assert.Equal(a.UserId, JMFUtils.ahiveMgr.curUserId);
        Assert.Equal("store", GameSetting.Instance.RetailID);

        JMFUtils.UserMgr.goldCoin = 77;
        Application.Quit();
        TestGame.Restart();
        // The second run of the same login uploads the local 77 gold instead of creating a new
        // role.
        TestGame.Sdk("LJSDK").SendMessage("onLoginSuccess", msg);
        TestGame.Run(() => ServerGold(a.UserId) == 77 && InMenu());
        Assert.Equal(a.UserId, JMFUtils.ahiveMgr.curUserId);
        Assert.Empty(Debug.Errors);

        // The platform's report after the login carries the player's role, level and gold.
        TestGame.Sdk("LJSDK").SendMessage("afterSuccess", "");
        // The levelUp report carries user id, name and 1 as its first four arguments, with the
        // gold at index six.
        Assert.Equal(new object[] { "levelUp", a.UserId, JMFUtils.UserMgr.name, 1 }, Last().Args.Take(4));
        Assert.Equal(77, Last().Args[6]);

        // A fresh device downloads the account's progress.
        TestGame.Boot();
        TestGame.Sdk("LJSDK").SendMessage("onLoginSuccess", msg);
        // This wait passes 2000 as an explicit limit to TestGame.Run.
        TestGame.Run(() => InMenu() && JMFUtils.UserMgr.goldCoin == 77, 2000);
        Assert.Equal(77, ServerGold(a.UserId));
    }

    [Theory]
    [InlineData("LJSDK", "{\"failtips\":\"no\",\"customparams\":\"2048\"}")]
    [InlineData("weiyunSDK", "no")]
    public void AFailedPlatformLoginGoesToTheStartSceneOrAfterAnEarlierOneOfflineIntoTheMenu(string wrapper, string msg)
    {
        TestGame.Boot();
        GameObject sdk = TestGame.Sdk(wrapper);
        // With no earlier login recorded, a failed platform login lands on the StartGame scene.
        sdk.SendMessage("onLoginFailed", msg);
        Assert.Equal("StartGame", Application.loadedLevelName);

        // Once an earlier QQ login is recorded, the same failure enters the menu offline as the
        // previous user.
        JMFUtils.loginMgr.preLoginType = LoginType.QQLogin;
        sdk.SendMessage("onLoginFailed", msg);
        TestGame.Run(InMenu);
        Assert.Equal(JMFUtils.loginMgr.preUserId, JMFUtils.ahiveMgr.curUserId);
        Assert.Empty(Debug.Errors);
    }

    [Theory]
    [InlineData("LTSDK", "LTReLogin")]
    [InlineData("MMYSDK", "MMYReLogin")]
    [InlineData("UCSDK", "UCReLogin")]
    [InlineData("YDMMSDK", "MMReLogin")]
    public void ThePlatformsReLoginCallLogsTheTouristInAgain(string wrapper, string callback)
    {
        TestGame.Boot();
        string uid = TestGame.Login();
        string session = JMFUtils.loginMgr.SessionId;
        TestGame.Sdk(wrapper).SendMessage(callback, "");
        // ReLogin starts a new session; the server must map it to the same tourist uid.
        TestGame.Run(() => JMFUtils.loginMgr.SessionId != session);
        lock (TestGame.Server.State) Assert.Equal(uid, TestGame.Server.State.Sessions[JMFUtils.loginMgr.SessionId]);
    }

    [Fact]
    public void ThePlatformsExitDialogGoesBackToTheMenuOnCancelAndQuitsOnSure()
    {
        Menu();
        GameObject sdk = TestGame.Sdk("weiyunSDK");
        // The scene is left first, so returning to the menu on cancel can be observed.
        JMFUtils.LeveDataMgr.LoadScene("SceneLoad");
        weiyunSDK.Instance.Exit();
        Asked("exit");
        sdk.SendMessage("onCancelExit", "");
        Assert.True(InMenu());

        weiyunSDK.Instance.Exit();
        sdk.SendMessage("onCustomerExit", "");
        Assert.Equal("确定要退出游戏吗？", TipText());
        JMFUtils.UserMgr.goldCoin = 42;
        // Confirming the exit saves before quitting, so the 42 gold set just before it is found
        // again after reloading the save.
        Tip().SureClick();
        Assert.True(Application.HasQuit);
        JMFUtils.ahiveMgr.SetCurSaveData(JMFUtils.ahiveMgr.curUserId);
        Assert.Equal(42, JMFUtils.UserMgr.goldCoin);
    }

    // The wrappers' exits and the logins the platform completes on its side: the call each makes.
    static readonly Dictionary<string, (Action Do, object[] Asks)> Calls = new()
    {
        ["MiSDK.exit"] = (() => MiSDK.Instance.exit(), new object[] { "Exit" }),
        ["QQSDK.exit"] = (() => QQSDK.Instance.exit(), new object[] { "Exit" }),
        ["QHSDK.exit"] = (() => QHSDK.Instance.exit(), new object[] { "doSdkQuit", false }),
        ["LJSDK.exit"] = (() => LJSDK.Instance.exit(), new object[] { "exit" }),
        ["MMYSDK.MMYexit"] = (() => MMYSDK.Instance.MMYexit(), new object[] { "finish" }),
        ["MMYSDK.Login"] = (() => MMYSDK.Instance.Login("2048"), new object[] { "Login", "2048" }),
        ["weiyunSDK.Login"] = (() => weiyunSDK.Instance.Login("2048"), new object[] { "login", "2048" }),
    };

    public static IEnumerable<object[]> CallNames() { return Calls.Keys.Select(k => new object[] { k }); }

    [Theory]
    [MemberData(nameof(CallNames))]
    public void ExitAndPlatformLoginAskTheActivity(string call)
    {
        // These cases run without Boot and only inspect the single call each wrapper records.
        Calls[call].Do();
        Asked(Calls[call].Asks);
    }
}
