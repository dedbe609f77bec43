/*
 * Builds the menu's screens in code and drives them the way a player would, checking the screens,
 * the save file and the game server's accounts. Menu boots, logs in and calls Screens, which
 * places the pop-up block, the tip UI, the map and each window with its children and components,
 * then runs two frames for their Start. Tests add other accounts with NewPlayer and read and write
 * the shared server state under its lock. They read the save's JSON with Saved and count sent
 * requests by action id through the log with Sent. Some tests boot without Menu, so they can set
 * lives before Screens runs.
 */
using static TestGame;
using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using Xunit;

// The menu's screens built as "0 - main menu" holds them; each is driven through its Start and click
// handlers against the game server stand-in.
public class ScreenTests
{
    static GameServer.State State { get { return TestGame.Server.State; } }
    string uid;
    /// <summary>
    /// Valid only once Menu or the test has set uid.
    /// </summary>
    GameServer.State.Account Me { get { return State.Accounts[uid]; } }


    static T Add<T>(GameObject go, string path = null) where T : Component
    {
        // With no path the component goes on go itself; a path that finds no child throws.
        return (path == null ? go : go.transform.Find(path).gameObject).AddComponent<T>();
    }

    static void All<T>(GameObject go, params string[] paths) where T : Component
    {
        foreach (string path in paths) Add<T>(go, path);
    }

    static string Text(Transform t, string path) { return t.Find(path).GetComponent<tk2dTextMesh>().text; }
    static bool Shown(Transform t, string path) { return t.Find(path).gameObject.activeSelf; }

    static Transform Row(Transform list, string path, string text)
    {
        // Returns the first child whose text at path equals text, or null when no row has it.
        return list.Cast<Transform>().FirstOrDefault(t => Text(t, path) == text);
    }

    /// <summary>
    /// Counts the log lines that record a send with this action id; if two reads give the same
    /// count, nothing was sent between them.
    /// </summary>
    static int Sent(int actionId) { return Debug.Logs.Count(l => l.Contains("Net.Send " + actionId)); }

    /// <summary>Frames enough for a request whose reply changes nothing visible to come back.</summary>
    static void Settle() { Player.RunUntil(() => false, 300); }

    static JsonElement Saved(string part)
    {
        // The save is read from save/user_<id>.json under the persistent data path for the current
        // user; part names a top-level property such as user, sign or props.
        string file = Path.Combine(Application.persistentDataPath, "save", "user_" + JMFUtils.ahiveMgr.curUserId + ".json");
        return JsonDocument.Parse(File.ReadAllText(file)).RootElement.GetProperty(part);
    }

    /// <summary>
    /// Local time in seconds from the tick count, the scale the tests write into preUpdateTime and
    /// compare with the lives timers.
    /// </summary>
    static double Now() { return new TimeSpan(DateTime.Now.Ticks).TotalSeconds; }

    GameServer.State.Account NewPlayer(string name, bool friend = false)
    {
        lock (State)
        {
            // The account is made under the lock because the server reads and writes the same
            // state; the new id is added to the name, so names differ.
            GameServer.State.Account a = State.NewAccount("T" + State.NewId(), "pw", "tourist");
            a.Name = name + a.UserId;
            a.HasRole = true;
            // A friendship is recorded on both accounts.
            if (friend)
            {
                a.Friends.Add(uid);
                Me.Friends.Add(a.UserId);
            }
            return a;
        }
    }

    static void PopUpBlock()
    {
        // The overlay that sits behind windows, taken from the block prefab; PopUpBlock is given
        // it to place.
        GameObject block = Player.CreatePrefab("block");
        block.AddComponent<SpriteRenderer>();
        TestGame.Obj("PopUp").AddComponent<PopUpBlock>().block = block;
    }

    void Menu()
    {
        TestGame.Boot();
        uid = TestGame.Login();
        Screens();
    }

    /// <summary>Places the menu's screens and runs their Start.</summary>
    static void Screens()
    {
        PopUpBlock();

        GameTipUI tips = TestGame.Obj("GameTip").AddComponent<GameTipUI>();
        // The lives tip gets its text meshes and sprites here because its script reads them from
        // these children.
        GameObject vigor = Kids(Player.CreatePrefab("VigorPushTip"), "lefttime", "vigornum", "vigornumimg", "fullbuy/coinimg", "fullbuy/pricenum", "freeBtn");
        All<tk2dTextMesh>(vigor, "lefttime", "vigornum", "fullbuy/pricenum");
        All<tk2dSprite>(vigor, "vigornumimg", "fullbuy/coinimg");
        tips.VigorPushTip = vigor;
        vigor.AddComponent<VigorPushTip>();
        GameObject guide = Kids(Player.CreatePrefab("guideTip"), "nextBtn", "txt");
        Add<tk2dTextMesh>(guide, "txt");
        guide.AddComponent<GuideEvent>();
        tips.guideTip = guide;

        UserDataUI userUI = GameObject.Find("UserUI").GetComponent<UserDataUI>();
        // One life every 600 seconds, up to five; the lives tests work their times from these.
        userUI.timeGapVigor = 600;
        userUI.maxVigorNum = 5;

        TestGame.Map();
        TestGame.Obj("Shop");
        TestGame.Obj("Shopping");

        GameObject friends = TestGame.Obj("Friends", null, "friendRankWindow/FriendLst", "friendRankWindow/rankBtn/friendBtn/preImg",
            "friendRankWindow/rankBtn/countryBtn/preImg", "friendRankWindow/addFriendbtn", "friendRankWindow/delFriendbtn", "OutPos", "IntPos");
        All<BoxCollider>(friends, "friendRankWindow/addFriendbtn", "friendRankWindow/delFriendbtn");
        // Each friend row is a prefab with a draggable background, number, score, name, head,
        // level, gift button and tick.
        GameObject row = Kids(Player.CreatePrefab("OneFriend"), "bg2", "NumImg", "Num", "scoreText", "nametext", "headImg", "curLvl", "btn", "gou");
        Add<MeshRenderer>(row, "bg2");
        Add<DragFriendRank>(row, "bg2");
        All<tk2dSprite>(row, "NumImg", "headImg");
        All<tk2dTextMesh>(row, "Num", "scoreText", "nametext", "curLvl");
        Add<FriendEvent>(row, "btn");
        friends.AddComponent<FriendControlUI>().OneFriend = row.transform;

        GameObject messages = TestGame.Obj("Messages", null, "MessageWindow/MessageLst", "OutPos", "IntPos");
        GameObject mail = Kids(Player.CreatePrefab("OneMessage"), "bg2", "Num", "MessageText", "nametext", "headImg", "curLvl", "agreebtn", "gou");
        Add<MeshRenderer>(mail, "bg2");
        Add<DragMessageLst>(mail, "bg2");
        All<tk2dTextMesh>(mail, "Num", "MessageText", "nametext", "curLvl");
        Add<tk2dSprite>(mail, "headImg");
        Add<MessageEvent>(mail, "agreebtn");
        messages.AddComponent<MessageControlUI>().oneMessage = mail.transform;

        GameObject sign = TestGame.Obj("Sign", null, "OutPos", "InPos");
        // Nine sign-in days, OneSign0 to OneSign8, each with its picture, amount and two state
        // images.
        for (int i = 0; i < 9; i++)
        {
            string day = "SignPanel/BtnLst/OneSign" + i;
            Kids(sign, day + "/FrontPic", day + "/Numtxt", day + "/haveSignPic", day + "/blackPic");
            Add<BoxCollider>(sign, day);
            Add<OneDaySignEvent>(sign, day);
            Add<tk2dSlicedSprite>(sign, day + "/FrontPic");
            Add<tk2dTextMesh>(sign, day + "/Numtxt");
        }
        sign.AddComponent<SignUIControl>().SignEffect = Player.CreatePrefab("signEffect");

        string p = "SettingPanel/";
        GameObject setting = TestGame.Obj("Setting", null, "InPos", "OutPos", p + "LowerLeft/soundbtn", p + "LowerLeft/musicbtn", p + "LowerLeft/tipbtn",
            p + "nameLabel/nickname/TextInput", p + "IDLabel/userID", p + "headIcon/headImg");
        // The toggle buttons start on these sprites before any switch.
        Add<tk2dSprite>(setting, p + "LowerLeft/soundbtn").SetSprite("fish_iconSound");
        Add<tk2dSprite>(setting, p + "LowerLeft/musicbtn").SetSprite("fish_iconMusic");
        Add<tk2dSprite>(setting, p + "LowerLeft/tipbtn").SetSprite("fish_icon032");
        Add<tk2dSprite>(setting, p + "headIcon/headImg");
        Add<tk2dTextMesh>(setting, p + "IDLabel/userID");
        Add<tk2dUITextInput>(setting, p + "nameLabel/nickname/TextInput").inputLabel = Add<tk2dTextMesh>(setting, p + "nameLabel/nickname");
        Add<LowerLeftBtn>(setting, p + "LowerLeft");
        setting.AddComponent<SettingUIControl>();
        setting.AddComponent<SoundSettingEvent>();
        GameObject about = TestGame.Obj("About", null, "txt");
        Add<tk2dTextMesh>(about, "txt");
        about.AddComponent<AboutUI>();
        TestGame.Obj("Service").AddComponent<ServiceUI>();
        // Two frames let each screen's Start run before a test touches it.
        Player.RunFrames(2);
    }

    /// <summary>A finger down on the map at screen y from, moved to y to for some frames, then lifted; the map's y as it lifts.</summary>
    static float Swipe(tk2dUIItem map, float from, float to, int frames)
    {
        // The mouse position and the touch position are both moved, so code reading either one
        // sees the finger.
        Input.mousePosition = new Vector3(320, from, 0);
        map.Press(new Vector2(320, from));
        map.Touch.position = new Vector2(320, to);
        Player.RunFrames(frames);
        Input.mousePosition = new Vector3(320, to, 0);
        // The map's y is read before Release, so the returned value leaves out any slide after the
        // lift.
        float y = map.transform.position.y;
        map.Release();
        return y;
    }

    [Fact]
    public void TheMapScrollsAndALevelIsChosenWithItsRankingsPaidWithALifeAndLoaded()
    {
        Menu();
        GameServer.State.Account bob = NewPlayer("Bob", true), zed = NewPlayer("Zed");
        lock (State)
        {
            // Stars and score per player on level 11: Zed has the highest score but is not a
            // friend.
            Me.Scores[11] = (3, 5000);
            bob.Scores[11] = (2, 3000);
            zed.Scores[11] = (1, 9000);
        }
        // The local save gives level 11 two stars, which the window's stars then show.
        JMFUtils.LeveDataMgr.scoreLst.Add(new userScore { LevelID = 11, starNum = 2 });
        bool loader = false;
        // Replaces the loader scene builder so the test can tell that the level went through the
        // loader.
        TestGame.Scenes["SceneLoad"] = () =>
        {
            loader = true;
            TestGame.Obj("SceneLoad", null, "loadImgPre").AddComponent<LevelAsyncLoad>();
        };

        // A fling down the map scrolls it; a short swipe while it still slides takes over from it, and the map
        // stops where that swipe alone takes it (4 pixels: 20 units a second, slowing by 50, 4.2 units); where it
        // stops is kept.
        tk2dUIItem map = GameObject.Find("BgRoot").GetComponent<tk2dUIItem>();
        Swipe(map, 480, 300, 5);
        Player.RunFrames(5);
        float swiped = Swipe(map, 300, 296, 2);
        Player.RunFrames(100);
        float mapY = JMFUtils.UserMgr.mapPos.y;
        // The map ends between -30 and -5, and the position kept for it equals where it is drawn.
        Assert.InRange(mapY, -30f, -5f);
        Assert.Equal(swiped - 4.2f, mapY, 2);
        Assert.Equal(mapY, map.transform.position.y);

        // Level 11 is locked in the table: its button opens its window only once the player has reached it.
        LevelUIControl control = JMFUtils.levelUI.levelUIControl;
        Transform window = control.transform.Find("GameStartWindow");
        // Pressed while curLevelId is still below 11, the level's window stays closed.
        TestGame.PressLevel(11);
        Assert.False(window.gameObject.activeSelf);
        JMFUtils.UserMgr.curLevelId = 11;
        TestGame.PressLevel(11);
        Transform heads = window.Find("Ranking/HeadLst");
        // The friends ranking has two heads, the player and Bob; the country list fills with all
        // three players.
        TestGame.Run(() => heads.childCount == 2 && control.lvlCountryList.Count >= 3);
        Assert.Equal("11", Text(window, "LevelNum"));
        Assert.Equal("41", Text(window, "buyItemLst/OneTem2/moneytxt"));
        Assert.True(Shown(window, "StarLst/star2"));
        Assert.False(Shown(window, "StarLst/star3"));
        // The friends' ranking of this level: me first, the friend with the gift button.
        Transform bobHead = heads.GetChild(1);
        Assert.Equal("Me", Text(heads.GetChild(0), "nametxt"));
        // The player's own head has no gift button.
        Assert.False(Shown(heads.GetChild(0), "liveImg"));
        Assert.Equal(bob.Name, Text(bobHead, "nametxt"));
        // Sending energy puts an Energy mail from this player in Bob's box and ticks his head.
        bobHead.Find("liveImg").GetComponent<HeadEvent>().MessageClick();
        TestGame.Run(() => Shown(bobHead, "gou"));
        Assert.Contains(bob.Mails, m => m.Type == "Energy" && m.FromUserId == uid);

        // In a window away from the world origin the head row moves with a drag past its end and springs back to it.
        HeadLstMoveControl headRow = heads.GetComponent<HeadLstMoveControl>();
        // With the window off the origin, a drag of -1 still moves the row by 1 in world x, so the
        // drag works in world space.
        heads.parent.position = new Vector3(20, -5, 0);
        float headX = heads.localPosition.x, worldX = heads.position.x;
        headRow.DrapHand(new Vector3(-1, 0, 0));
        Assert.Equal(worldX - 1, heads.position.x, 3);
        headRow.StartCoroutine(headRow.MoveBack());
        Player.RunFrames(20);
        // MoveBack brings the row back to its local start within 20 frames.
        Assert.Equal(headX, heads.localPosition.x, 3);

        RankBtnEvent rank = window.Find("Ranking/rankBtn").GetComponent<RankBtnEvent>();
        rank.CountryBtnDown();
        Player.RunFrames(1);
        // The country ranking lists every entry, led by Zed's 9000, with no gift buttons.
        Assert.Equal(control.lvlCountryList.Count, heads.childCount);
        Assert.Equal(zed.Name, Text(heads.GetChild(0), "nametxt"));
        Assert.All(heads.Cast<Transform>(), h => Assert.False(Shown(h, "liveImg")));
        Assert.True(Shown(window, "Ranking/rankBtn/friendBtn/preImg"));
        Assert.False(Shown(window, "Ranking/rankBtn/countryBtn/preImg"));

        control.EnterLevelGame();
        // Entering the level pays one life, leaving 4; the save holds that count and the map's y.
        Assert.Equal(4, JMFUtils.UserMgr.vigorNum);
        TestGame.Run(() => Application.loadedLevelName == "11");
        Assert.True(loader);
        Assert.Equal(4, Saved("user").GetProperty("vigorNum").GetInt32());
        Assert.Equal(mapY, Saved("user").GetProperty("mapPos")[1].GetSingle());
    }

    [Fact]
    public void ALaterLaunchWithNoNetworkAndNoLevelQueuedOpensTheMapWithItsStartWindowClosed()
    {
        Menu();
        // A restart and a second login with the network off, before the screens are built again.
        TestGame.Restart();
        uid = TestGame.Login();
        Application.internetReachability = NetworkReachability.NotReachable;
        Screens();
        Assert.False(Shown(JMFUtils.levelUI.levelUIControl.transform, "GameStartWindow"));
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void DailySignInPaysTheDayOnceAndTheServerCountsIt()
    {
        Menu();
        int hammers = JMFUtils.propDataMgr.GetPropNumFromID(5);
        GameObject.Find("Sign").GetComponent<SignUIControl>().SignBtnClick();
        Settle();
        Transform days = GameObject.Find("SignPanel").transform.Find("BtnLst");
        Transform day0 = days.Find("OneSign0");
        // Day 0 can be claimed; its picture is prop 5, the prop whose count the test checks.
        Assert.True(day0.GetComponent<BoxCollider>().enabled);
        Assert.Equal("prop_5", day0.Find("FrontPic").GetComponent<tk2dSlicedSprite>().CurrentSprite.name);
        // Silver and gold days show their coin and amount.
        Assert.Equal(new[] { "prop_998", "200", "prop_999", "50" }, new[] { days.Find("OneSign2/FrontPic").GetComponent<tk2dSlicedSprite>().CurrentSprite.name,
            Text(days, "OneSign2/Numtxt"), days.Find("OneSign6/FrontPic").GetComponent<tk2dSlicedSprite>().CurrentSprite.name, Text(days, "OneSign6/Numtxt") });
        // Day 1's image is shown while that day is not yet claimable.
        Assert.True(Shown(days, "OneSign1/blackPic"));

        day0.GetComponent<OneDaySignEvent>().OnClickSign();
        TestGame.Run(() => JMFUtils.signInMgr.GetSignNum() == 1);
        Assert.True(Shown(day0, "haveSignPic"));
        Assert.False(day0.GetComponent<BoxCollider>().enabled);
        // The claim adds one of prop 5, and the server counts one sign-in dated today.
        Assert.Equal(hammers + 1, JMFUtils.propDataMgr.GetPropNumFromID(5));
        Assert.Equal(1, Me.SignInNum);
        Assert.Equal(DateTime.Today, Me.LastSignIn.Date);
        Assert.Equal(1, Saved("sign").GetProperty("SignSts").GetInt32());
        Assert.Contains(Saved("props").EnumerateArray(), e => e.GetProperty("propID").GetInt32() == 5 && e.GetProperty("propCnt").GetInt32() == hammers + 1);

        // A second click on the claimed day sends no request with action id 8002.
        int sent = Sent(8002);
        day0.GetComponent<OneDaySignEvent>().OnClickSign();
        Assert.Equal(sent, Sent(8002));
    }

    [Fact]
    public void SignInDaysCountOnFromYesterdayAndStartOverAfterAGapOrAFullRound()
    {
        Menu();
        SignInManager sign = JMFUtils.signInMgr;
        double today = new TimeSpan(DateTime.Now.Ticks).TotalDays;
        // Eight days in a row on the server, but the save lost yesterday's claim (its last is two days old): the
        // sign-in button reads the server's count, so today pays the ninth day, a gold gift, not the first again.
        sign.InitSign(new SignInfo { SignInCnt = 7, preSignTotalDay = today - 2 });
        lock (State)
        {
            Me.SignInNum = 8;
            Me.LastSignIn = DateTime.Now.AddDays(-1);
        }
        int gold = Me.Gold;
        SignUIControl signUI = GameObject.Find("Sign").GetComponent<SignUIControl>();
        signUI.SignBtnClick();
        Settle();
        Transform btns = GameObject.Find("SignPanel").transform.Find("BtnLst");
        btns.Find("OneSign8").GetComponent<OneDaySignEvent>().OnClickSign();
        // The ninth day's reward, for OneSign8, is read from the sign table rather than fixed
        // here.
        int award = sign.GetSignData(8).awardLst[0].num;
        TestGame.Run(() => JMFUtils.UserMgr.goldCoin == gold + award);
        Assert.Equal(9, sign.GetSignNum());
        Assert.Equal(9, Me.SignInNum);
        Assert.Equal(gold + award, Me.Gold);
        // The top bar shows the new balance from the server.
        Assert.Equal(Me.Gold.ToString(), Text(GameObject.Find("Top").transform, "goldCoin/txtnum"));

        // The next day the server starts a new round too: day 0 is paid again.
        sign.InitSign(new SignInfo { SignInCnt = 9, preSignTotalDay = today - 1 });
        lock (State) Me.LastSignIn = DateTime.Now.AddDays(-1);
        signUI.SignBtnClick();
        Settle();
        btns.Find("OneSign0").GetComponent<OneDaySignEvent>().OnClickSign();
        TestGame.Run(() => sign.GetSignNum() == 1);
        Assert.Equal(1, Me.SignInNum);

        // A loaded save alone: its count goes on from yesterday and starts over after a gap or a full round.
        sign.InitSign(new SignInfo { SignInCnt = 4, preSignTotalDay = today - 1 });
        // A save with 4 days and its last claim yesterday goes on at 4, with today not yet
        // claimed.
        Assert.Equal(4, sign.GetSignNum());
        Assert.False(sign.todaySign);
        sign.InitSign(new SignInfo { SignInCnt = 4, preSignTotalDay = today - 2 });
        // A last claim two days ago is a gap, and the count resets to 0.
        Assert.Equal(0, sign.GetSignNum());
        sign.InitSign(new SignInfo { SignInCnt = 9, preSignTotalDay = today - 1 });
        // Nine days claimed, the full round from OneSign0 to OneSign8, starts over at 0.
        Assert.Equal(0, sign.GetSignNum());
        sign.InitSign(new SignInfo { SignInCnt = 4, preSignTotalDay = today });
        // A last claim today counts as signed today, and SignSts reads 1.
        Assert.True(sign.todaySign);
        Assert.Equal(1, sign.SignSts);
    }

    [Fact]
    public void LivesCountDownAndTheOutOfLivesTipRefillsFromLifeProps()
    {
        TestGame.Boot();
        TestGame.Login();
        // No lives, the last refill five seconds ago, and five life props of id 10 in the pack.
        JMFUtils.UserMgr.vigorNum = 0;
        JMFUtils.UserMgr.preUpdateTime = Now() - 5;
        JMFUtils.propDataMgr.SetProp(10, 5, false);
        Screens();
        Transform top = GameObject.Find("Top").transform;
        Assert.Equal("0", Text(top, "Lives/LvTxt"));
        // With a 600 second interval, the countdown starts at 09:55.
        Assert.StartsWith("09:5", Text(top, "Lives/txtCountDownTime"));

        JMFUtils.levelUI.levelUIControl.EnterLevelGame();
        Player.RunFrames(2);
        Transform tip = GameObject.Find("VigorPushTip(Clone)").transform;
        Assert.Equal("0/5", Text(tip, "vigornum"));
        // Five lives at 600 seconds each is 3000 seconds; less the 5 already run, the full refill
        // shows 00:49:55.
        Assert.StartsWith("00:49:5", Text(tip, "lefttime"));
        Assert.Equal("storeNum01", tip.Find("vigornumimg").GetComponent<tk2dSprite>().CurrentSprite.name);

        // Using the life props fills lives to 5 and takes all five props.
        tip.GetComponent<VigorPushTip>().UseClick();
        Assert.Equal(5, JMFUtils.UserMgr.vigorNum);
        Assert.Equal(0, JMFUtils.propDataMgr.GetPropNumFromID(10));
        Assert.Equal("5", Text(top, "Lives/LvTxt"));
        Assert.Equal(5, Saved("user").GetProperty("vigorNum").GetInt32());
        // The open tip shows the lives it now has.
        Player.RunFrames(55);
        Assert.Equal("5/5", Text(tip, "vigornum"));
        // The back key closes the tip and puts the overlay back behind the start window, as its close button does.
        Input.SetKey(KeyCode.Escape, true);
        Player.RunFrames(2);
        Assert.Null(GameObject.Find("VigorPushTip(Clone)"));
        Assert.Equal(10, GameObject.Find("block(Clone)").transform.position.z);
    }

    [Fact]
    public void TheOutOfLivesTipFillsTheLivesForTheMoneyItShows()
    {
        TestGame.Boot();
        TestGame.Login();
        JMFUtils.UserMgr.vigorNum = 0;
        Screens();
        JMFUtils.levelUI.levelUIControl.EnterLevelGame();
        Player.RunFrames(2);
        Transform tip = GameObject.Find("VigorPushTip(Clone)").transform;
        // The tip shows its price with a money sprite and the amount 10.
        Assert.Equal("fish_rmb", tip.Find("fullbuy/coinimg").GetComponent<tk2dSprite>().CurrentSprite.name);
        Assert.Equal("10", Text(tip, "fullbuy/pricenum"));

        TestGame.NewOrderSecond();
        tip.GetComponent<VigorPushTip>().FullBuyClick();
        AndroidCall pay;
        lock (AndroidJavaObject.Calls) pay = AndroidJavaObject.Calls.FindLast(c => c.Method == "pay");
        // The pay call's second and third arguments both carry 104; the fourth is the order id.
        Assert.Equal(new object[] { "104", "104" }, new[] { pay.Args[1], pay.Args[2] });
        string order = (string)pay.Args[3];
        TestGame.Run(() => TestGame.OrderKnown(order));
        // The server marks the order paid before the platform callback, which then fills lives to
        // 5.
        Assert.True(TestGame.Server.MarkOrderPaid(order));
        TestGame.Platform("LTpayonSuccess", "0|104|" + order);
        TestGame.Run(() => JMFUtils.UserMgr.vigorNum == 5);
        Assert.Equal("5", Text(GameObject.Find("Top").transform, "Lives/LvTxt"));
    }

    [Fact]
    public void LivesRefillByWholeIntervalsUpToTheMaximumAndCannotGoBelowZero()
    {
        TestGame.Boot();
        UserBaseDataManager user = JMFUtils.UserMgr;
        // A refill every 10 seconds, up to 5 lives.
        user.SetTimeConfig(10, 5);
        double now = Now();
        user.vigorNum = 1;
        // 25 seconds since the last refill are two whole intervals, so 1 + 2 = 3 lives, and the 5
        // seconds left over put the clock at about now - 5.
        user.preUpdateTime = now - 25;
        user.UpdateVigor(false);
        Assert.Equal(3, user.vigorNum);
        Assert.InRange(user.preUpdateTime, now - 5.5, now - 4.5);
        user.preUpdateTime = now - 100;
        user.UpdateVigor(false);
        // 100 seconds would be 10 intervals, but the count stops at 5, and once full the time read
        // back is -100.
        Assert.Equal(5, user.vigorNum);
        Assert.Equal(-100, user.GetVigorTime());

        // Spending from full starts the refill clock at the spend.
        user.preUpdateTime = now - 1000;
        // With 5 lives, spending 5 succeeds; spending 1 more at 0 is refused, and the count stays
        // 0.
        Assert.True(user.UpdateVigorNum(-5, false));
        Assert.False(user.UpdateVigorNum(-1, false));
        Assert.Equal(0, user.vigorNum);
        // The clock started at the spend, so 8 to 10 seconds of the 10 second interval remain.
        Assert.InRange(user.GetVigorTime(), 8, 10);
        Assert.Equal(0, Saved("user").GetProperty("vigorNum").GetInt32());
    }

    [Fact]
    public void FriendsRankingSendsEnergyDeletesAFriendAndAsksAPlayerToBeOne()
    {
        Menu();
        GameServer.State.Account bob = NewPlayer("Bob", true), zed = NewPlayer("Zed");
        FriendControlUI friends = JMFUtils.friendControlUI;
        friends.SwitchFriendRank();
        Transform list = GameObject.Find("FriendLst").transform;
        // The friends ranking holds two rows: the player and Bob.
        TestGame.Run(() => list.childCount == 2);
        Player.Frame();
        Transform bobRow = Row(list, "nametext", bob.Name);
        Assert.NotNull(Row(list, "nametext", "我"));
        bobRow.Find("btn").GetComponent<FriendEvent>().MessageClick();
        TestGame.Run(() => Shown(bobRow, "gou"));
        Assert.Contains(bob.Mails, m => m.Type == "Energy" && m.FromUserId == uid);

        // Clicking a row's background selects that player for the next delete or add.
        bobRow.Find("bg2").GetComponent<tk2dUIItem>().Click();
        Assert.Equal(bob.UserId, friends.curSelectUserID);
        friends.DelFriend();
        TestGame.Run(() => list.childCount == 1);
        // The delete removes the friendship from both accounts.
        Assert.DoesNotContain(bob.UserId, Me.Friends);
        Assert.DoesNotContain(uid, bob.Friends);

        // From the country ranking, Zed, who is not a friend, can be asked, and a Friend mail from
        // this player reaches his box.
        friends.CountryBtnDown();
        TestGame.Run(() => friends.CountryInfoLst.Count > 0);
        Player.RunFrames(1);
        Row(list, "nametext", zed.Name).Find("bg2").GetComponent<tk2dUIItem>().Click();
        friends.AddFriend();
        TestGame.Run(() => zed.Mails.Any(m => m.Type == "Friend" && m.FromUserId == uid));
    }

    [Fact]
    public void TheFriendsListScrollsInAWindowAwayFromTheOriginAndShowsItsTopAgainAfterADelete()
    {
        Menu();
        // Eight friends plus the player make nine rows.
        GameServer.State.Account[] mates = Enumerable.Range(0, 8).Select(i => NewPlayer("Mate" + i, true)).ToArray();
        FriendControlUI friends = JMFUtils.friendControlUI;
        // The window slides in to a place above the world origin, as inside a UI panel.
        GameObject.Find("Friends").transform.Find("IntPos").position = new Vector3(0, 20, 0);
        friends.SwitchFriendRank();
        Transform list = GameObject.Find("FriendLst").transform;
        TestGame.Run(() => list.childCount == 9);
        Player.RunFrames(30);
        // Nine rows scroll up from the top: a drag of 3 units moves the list with the finger.
        friends.HandDrag(list.position + new Vector3(0, 3, 0));
        Assert.Equal(3f, list.localPosition.y, 3);

        // After a delete the rows are built again from the top, which a drag back down still reaches.
        Row(list, "nametext", mates[0].Name).Find("bg2").GetComponent<tk2dUIItem>().Click();
        friends.DelFriend();
        // Eight rows are left after the delete.
        TestGame.Run(() => list.childCount == 8);
        friends.HandDrag(list.position - new Vector3(0, 3, 0));
        Assert.Equal(0f, list.localPosition.y, 3);
    }

    [Fact]
    public void FriendsAreAskedOnlyFromTheWorldRankingNotTwiceAndDeletedOnlyOnce()
    {
        Menu();
        GameServer.State.Account bob = NewPlayer("Bob", true);
        FriendControlUI friends = JMFUtils.friendControlUI;
        friends.SwitchFriendRank();
        Transform list = GameObject.Find("FriendLst").transform;
        TestGame.Run(() => list.childCount == 2);
        Player.RunFrames(1);
        Row(list, "nametext", bob.Name).Find("bg2").GetComponent<tk2dUIItem>().Click();
        // Asking from the friends ranking sends no request with action id 8603.
        int asked = Sent(8603);
        friends.AddFriend();
        Assert.Equal(asked, Sent(8603));

        // A friend already is not asked again.
        friends.CountryBtnDown();
        TestGame.Run(() => friends.CountryInfoLst.Count > 0);
        Player.RunFrames(1);
        Row(list, "nametext", bob.Name).Find("bg2").GetComponent<tk2dUIItem>().Click();
        friends.AddFriend();
        Settle();
        // Bob is already a friend, so no Friend mail reaches him.
        Assert.Empty(bob.Mails);

        friends.FriendBtnDown();
        TestGame.Run(() => friends.FriendsInfoLst.Count == 2 && list.childCount == 2);
        Player.RunFrames(1);
        Row(list, "nametext", bob.Name).Find("bg2").GetComponent<tk2dUIItem>().Click();
        friends.DelFriend();
        TestGame.Run(() => list.childCount == 1);
        friends.DelFriend();
        // A second delete with the same selection is refused with a log line and leaves one row.
        TestGame.Run(() => Debug.Logs.Contains("cannot delete selected frineds;"));
        Assert.Equal(1, list.childCount);
    }

    [Fact]
    public void MailIsListedThenAcceptedOneAndAllAndTheBadgeClears()
    {
        Menu();
        GameServer.State.Account bob = NewPlayer("Bob", true), zed = NewPlayer("Zed");
        lock (State)
        {
            // One energy gift, one friend request and one system mail, all for this player.
            State.PutMail(Me, "Energy", "energy", "", bob.UserId);
            State.PutMail(Me, "Friend", "apply", "", zed.UserId);
            State.PutMail(Me, "System", "news", "hello", null);
        }
        JMFUtils.UserMgr.vigorNum = 3;
        MessageControlUI messages = JMFUtils.messageControlUI;
        messages.SwitchMessageRank();
        Transform list = GameObject.Find("MessageLst").transform;
        Transform badge = GameObject.Find("RightUI").transform.Find("messageBtn/mailNbr");
        TestGame.Run(() => list.childCount == 3);
        Assert.Equal("storeNum03", badge.GetComponent<tk2dSprite>().CurrentSprite.name);
        Assert.Equal(zed.Name, Text(Row(list, "MessageText", "好友申请"), "nametext"));

        Transform energy = Row(list, "MessageText", "体力赠送");
        // Accepting the energy mail adds a life, from 3 to 4, and marks one mail handled.
        energy.Find("agreebtn").GetComponent<MessageEvent>().agreeClick();
        TestGame.Run(() => Shown(energy, "gou"));
        Assert.Equal(4, JMFUtils.UserMgr.vigorNum);
        Assert.Equal(1, Me.Mails.Count(m => m.Handled));

        // Accept-all handles the rest: Zed becomes a friend on both accounts, and lives stay at 4,
        // so the energy mail is not paid twice.
        messages.AcceptBtnDown();
        TestGame.Run(() => list.Cast<Transform>().All(r => Shown(r, "gou")));
        Assert.All(Me.Mails, m => Assert.True(m.Handled));
        Assert.Contains(zed.UserId, Me.Friends);
        Assert.Contains(uid, zed.Friends);
        Assert.Equal(4, JMFUtils.UserMgr.vigorNum);

        // Opening the box again lists nothing and hides the badge.
        messages.SwitchMessageRank();
        TestGame.Run(() => list.childCount == 0 && !badge.gameObject.activeSelf);
        Assert.Empty(JMFUtils.UserMgr.MessageInfoLst);
    }

    [Fact]
    public void IgnoredMailIsHandledWithoutItsGiftAndHandledMailIsNotSentAgain()
    {
        Menu();
        GameServer.State.Account zed = NewPlayer("Zed");
        lock (State)
        {
            State.PutMail(Me, "Energy", "energy", "", zed.UserId);
            State.PutMail(Me, "Friend", "apply", "", zed.UserId);
        }
        int lives = JMFUtils.UserMgr.vigorNum;
        MessageControlUI messages = JMFUtils.messageControlUI;
        messages.SwitchMessageRank();
        Transform list = GameObject.Find("MessageLst").transform;
        TestGame.Run(() => list.childCount == 2);
        // Ignoring all marks each mail handled, without adding a friend or a life.
        messages.ignoreBtnDown();
        TestGame.Run(() => list.Cast<Transform>().All(r => Shown(r, "gou")));
        Assert.All(Me.Mails, m => Assert.True(m.Handled));
        Assert.DoesNotContain(zed.UserId, Me.Friends);
        Assert.Equal(lives, JMFUtils.UserMgr.vigorNum);

        // After that, neither agreeing to one mail nor accepting all sends a request with action
        // id 8502.
        int sent = Sent(8502);
        Row(list, "MessageText", "体力赠送").Find("agreebtn").GetComponent<MessageEvent>().agreeClick();
        messages.AcceptBtnDown();
        Assert.Equal(sent, Sent(8502));
    }

    static void SoundButtons()
    {
        // One FXTracker per soundButtonType value, each named after its value, under an object
        // holding FXToggle.
        GameObject sound = TestGame.Obj("Sound Buttons");
        sound.AddComponent<FXToggle>();
        foreach (soundButtonType type in Enum.GetValues(typeof(soundButtonType)))
        {
            TestGame.Obj(type.ToString(), sound.transform).AddComponent<FXTracker>().IamA = type;
        }
    }

    [Fact]
    public void SettingsAndSoundTogglesAreSavedAndAppliedAtTheNextStartAndAboutShowsThePlatformsText()
    {
        Menu();
        SoundSettingEvent buttons = GameObject.Find("Setting").GetComponent<SoundSettingEvent>();
        buttons.SettingClick();
        Transform panel = GameObject.Find("SettingPanel").transform;
        Assert.Equal(uid, Text(panel, "IDLabel/userID"));
        LowerLeftBtn lower = panel.Find("LowerLeft").GetComponent<LowerLeftBtn>();
        // Sound, music and tips are switched off here; music is turned back on nowhere in this
        // test.
        lower.switchSound();
        lower.switchMusic();
        lower.switchTip();
        Assert.False(JMFUtils.audioScript.enableSoundFX);
        Assert.False(JMFUtils.audioScript.bgPlaying);
        // The typed name is stored when the panel closes.
        panel.Find("nameLabel/nickname/TextInput").GetComponent<tk2dUITextInput>().Text = "Neo";
        buttons.SettingPanelClose();
        TestGame.Run(() => !panel.gameObject.activeSelf);
        Assert.Equal("Neo", JMFUtils.UserMgr.name);
        Assert.False(SettingDataManager.GetInstance().GetSettingData().tipstate);

        // About asks the platform for its statement; the text is the platform's answer to the SDK's object.
        GameObject sdk = TestGame.Sdk("weiyunSDK");
        JMFUtils.settingUI.aboutClick();
        Assert.Equal("sendstatment", AndroidJavaObject.Calls.Last().Method);
        sdk.SendMessage("getstatment", "v1.0");
        Assert.Equal("v1.0", Text(GameObject.Find("About").transform, "txt"));
        JMFUtils.settingUI.moregameClick();
        Assert.NotNull(GameObject.Find("Service"));

        // In a level the sound buttons show the one that switches the current state; FX_ON turns sound back on.
        TestGame.Scenes["4"] = SoundButtons;
        JMFUtils.LeveDataMgr.LoadScene("4");
        Player.RunFrames(2);
        Transform fx = GameObject.Find("Sound Buttons").transform;
        Assert.True(Shown(fx, "FX_ON"));
        Assert.False(Shown(fx, "FX_OFF"));
        Assert.True(Shown(fx, "MUSIC_ON"));
        // Sound was off, so FX_ON shows; clicking it turns sound on and swaps which button shows.
        fx.Find("FX_ON").gameObject.SendMessage("OnClick");
        Assert.True(JMFUtils.audioScript.enableSoundFX);
        Assert.True(Shown(fx, "FX_OFF"));
        Assert.False(Shown(fx, "FX_ON"));

        // Quit and restart reload the settings: sound is on because it was turned back on in the
        // level, and music stays off.
        Application.Quit();
        TestGame.Restart();
        SettingInfo saved = SettingDataManager.GetInstance().GetSettingData();
        Assert.True(saved.soundstate);
        Assert.False(saved.musicstate);
        Assert.False(JMFUtils.audioScript.enableBGM);
        Assert.Equal("Neo", JMFUtils.UserMgr.name);
    }

    static void GuideLevel(params int[] words)
    {
        PopUpBlock();
        // A guide in the level scene that steps through the given tip ids.
        TestGame.Obj("Guide", null, "InPos", "OutPos").AddComponent<NewBieGuide>().wordIds = words;
    }

    [Fact]
    public void TheOverlayShownAgainWhileItFadesOutStaysShown()
    {
        TestGame.Boot();
        PopUpBlock();
        Player.RunFrames(1);
        // The overlay is shown, hidden, then shown again one frame into its fade-out; ten frames
        // later the block still exists.
        JMFUtils.PopUpControl.PopUp(PopBlockType.normalWindow, true);
        Player.RunFrames(10);
        JMFUtils.PopUpControl.PopUp(PopBlockType.normalWindow, false);
        Player.RunFrames(1);
        JMFUtils.PopUpControl.PopUp(PopBlockType.normalWindow, true);
        Player.RunFrames(10);
        Assert.NotNull(GameObject.Find("block(Clone)"));
    }

    [Fact]
    public void TheNewPlayerGuideStepsThroughItsTipsOnceAndCanBeSkipped()
    {
        Menu();
        // Scene 5 has two tips and scene 6 one.
        TestGame.Scenes["5"] = () => GuideLevel(10300, 10301);
        TestGame.Scenes["6"] = () => GuideLevel(10302);
        JMFUtils.LeveDataMgr.LoadScene("5");
        TestGame.Run(() => JMFUtils.isGuide);
        Transform tip = GameObject.Find("guideTip(Clone)").transform;
        Assert.Equal("交换相邻的两个棋子，让三个相同的棋子连成一线就能消除", Text(tip, "txt"));
        Assert.True(Shown(tip, "nextBtn"));
        // Next moves to the second tip; after the last one the guide ends, and the tip is gone a
        // frame later.
        tip.GetComponent<GuideEvent>().SureClick();
        Assert.Equal(TxTFiles.GetChineseString("10301"), Text(tip, "txt"));
        tip.GetComponent<GuideEvent>().SureClick();
        Assert.False(JMFUtils.isGuide);
        Player.RunFrames(1);
        Assert.Null(GameObject.Find("guideTip(Clone)"));

        JMFUtils.LeveDataMgr.LoadScene("6");
        TestGame.Run(() => JMFUtils.isGuide);
        // Skip ends the guide at once.
        GameObject.Find("guideTip(Clone)").GetComponent<GuideEvent>().BreakClick();
        Assert.False(JMFUtils.isGuide);
        // Both levels are stored as finished, in the order played.
        Assert.Equal(new[] { "5", "6" }, Saved("user").GetProperty("finishGuide").EnumerateArray().Select(e => e.GetString()));

        // The guide of a finished level does not start again.
        JMFUtils.LeveDataMgr.LoadScene("5");
        Player.RunFrames(3);
        Assert.False(JMFUtils.isGuide);
        Assert.Null(GameObject.Find("guideTip(Clone)"));
    }
}
