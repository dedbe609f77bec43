/*
 * Drives level "1" from the map to its end through the objects its scene holds, and checks the
 * results in the client's managers, the save and the server account. StartLevel boots the game and
 * logs in. It registers builders for the loader scene and for level "1", picks the level on the
 * map, and stores the level's GameManager, its WinningConditions and the win/fail window in
 * fields. Each test passes a setup delegate that shapes the level's goal before play. It then
 * plays swaps with PlayAMove, presses buttons wired by Button, and reads the server account under
 * the server state's lock. Gold sets the server and client balances together, so a purchase starts
 * from the same sum on both sides.
 */
using static TestGame;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// A level chosen on the map after the tourist login and played on the objects its scene holds: the prop
// buttons, the win and fail windows and their buttons, the fail tips and their purchases, read back from the
// save and the server.
public class LevelEndTests
{
    /// <summary>
    /// Set by StartLevel from the login; every server lookup in these tests finds the account by
    /// this id.
    /// </summary>
    string uid;
    /// <summary>
    /// Assigned only inside the level "1" scene builder, so it stays null until that scene loads;
    /// StartLevel's last wait depends on that.
    /// </summary>
    GameManager gm;
    WinningConditions wc;
    /// <summary>
    /// The win/fail window built in the level scene; Shown looks up its children by name under it.
    /// </summary>
    GameObject window;

    /// <summary>
    /// A goal one move cannot meet: 500 pieces of the first type with a single allowed move, so the
    /// first move ends the level unwon and the fail offers come up.
    /// </summary>
    static readonly Action<GameManager, WinningConditions> OutOfMoves = (g, w) =>
    {
        w.isGetTypesGame = true;
        w.numToGet = new[] { 500, 0, 0, 0, 0, 0 };
        w.allowedMoves = 1;
    };


    // A tk2d button that sends its click to the root, as the windows' buttons are wired.
    static void Button(GameObject root, string path, string method)
    {
        // Find throws if the path is missing, so each path has to match a child the scene built;
        // the item sends the named method to root on click, which is how the window scripts
        // receive their presses.
        tk2dUIItem item = root.transform.Find(path).gameObject.AddComponent<tk2dUIItem>();
        item.SendMessageTarget = root;
        item.SendMessageOnClickMethodName = method;
    }

    static void Click(GameObject root, string path) { root.transform.Find(path).GetComponent<tk2dUIItem>().Click(); }


    GameServer.State.Account Account { get { return TestGame.Server.State.Accounts[uid]; } }

    /// <summary>
    /// The play reports are copied under the server state's lock, so a test can read them while the
    /// server may still be adding one.
    /// </summary>
    List<Dictionary<string, string>> Plays() { lock (TestGame.Server.State) return Account.Plays.ToList(); }

    int ServerGold { get { lock (TestGame.Server.State) return Account.Gold; } }

    void Gold(int n)
    {
        // Both balances are set to n, so the client's check and the server's charge start from the
        // same sum and both can be compared after a purchase.
        lock (TestGame.Server.State) Account.Gold = n;
        JMFUtils.UserMgr.goldCoin = n;
    }

    bool Shown(string name) { return window.transform.Find(name).gameObject.activeSelf; }

    /// <summary>
    /// StartLevel creates buttons only for ids 3, 5 and 7; any other id finds no child and fails
    /// with a null reference.
    /// </summary>
    static OnGamePropEvent Prop(int id) { return GameObject.Find("PropBar").transform.Find("prop" + id).GetComponent<OnGamePropEvent>(); }

    /// <summary>
    /// The score goal equals the top star threshold of 100000 with five moves, so a level with this
    /// setup stays in play while tests use props and shuffles.
    /// </summary>
    static readonly Action<GameManager, WinningConditions> FiveMoves = (g, w) => { w.isScoreGame = true; w.scoreToReach = 100000; w.allowedMoves = 5; };

    /// <summary>The score pop-ups, the pop-up block and the tip layer with the fail tips and the in-level offer;
    /// after the login, level "1" as its scene holds it (with the prop buttons), chosen on the map and started.</summary>
    void StartLevel(Action<GameManager, WinningConditions> setup)
    {
        TestGame.Boot();
        GameObject boot = new GameObject("LevelBoot");
        Object.DontDestroyOnLoad(boot);
        // One score pop-up prefab with six digit sprites serves the pool for every digit count.
        GameObject num = Player.CreatePrefab("num");
        for (int i = 0; i < 6; i++) TestGame.Obj("digit" + i, num.transform).AddComponent<tk2dSprite>();
        num.AddComponent<GameNumer>();
        GamePool pool = boot.AddComponent<GamePool>();
        pool.OneNumObj = pool.TwoNumObj = pool.ThreeNumObj = pool.FourNumObj = pool.FiveNumObj = pool.SixNumObj = num;
        pool.link_one = Player.CreatePrefab("link4");
        GameObject block = Player.CreatePrefab("block");
        block.AddComponent<SpriteRenderer>();
        boot.AddComponent<PopUpBlock>().block = block;
        GameTipUI tips = boot.AddComponent<GameTipUI>();
        // The steps tip carries both the add-steps and the pass scripts, so its buy button buys
        // steps and its pass button buys the pass.
        tips.add5StepTip = Kids(Player.CreatePrefab("add5StepTip"), "countTimeDown#", "buyBtn", "passBtn", "closeBtn");
        tips.add5StepTip.AddComponent<Add5StepsTip>();
        tips.add5StepTip.AddComponent<PassLevTip>();
        Button(tips.add5StepTip, "buyBtn", "BuyClick");
        Button(tips.add5StepTip, "passBtn", "passLevelClick");
        Button(tips.add5StepTip, "closeBtn", "CloseClick");
        tips.FindImgTip = Kids(Player.CreatePrefab("findImgTip"), "buyBtn", "closeBtn");
        tips.FindImgTip.AddComponent<FindImgTip>();
        Button(tips.FindImgTip, "buyBtn", "BuyClick");
        Button(tips.FindImgTip, "closeBtn", "CloseClick");
        tips.onGameShopTipUI = Kids(Player.CreatePrefab("onGameTip"), "propImg*", "propNameTxt#", "describeTxt#", "surebtn/coinTxt#", "myGold/goldNumTxt#");
        tips.onGameShopTipUI.AddComponent<onGameShopingTip>();
        tips.resetWordObj = Player.CreatePrefab("resetWord");
        // The pool, as in the loading scene, first asks for the start scene, where the player logs in.
        TestGame.Run(() => Application.loadedLevelName == "StartGame");
        uid = TestGame.Login();

        // Builders the game calls when it loads these scenes by name; level "1" builds its board,
        // window and prop bar afresh on each load.
        TestGame.Scenes["SceneLoad"] = () => TestGame.Obj("SceneLoad", null, "loadImgPre").AddComponent<LevelAsyncLoad>();
        TestGame.Scenes["1"] = () =>
        {
            // Seeding Unity's random generator before the board is built gives the same pieces on
            // each run, which PlayAMove and the layout tests rely on.
            UnityEngine.Random.InitState(7);
            TestGame.UserUI();
            GameObject go = new GameObject("GameManager");
            OwnsGameManager owns = go.AddComponent<OwnsGameManager>();
            owns.boardWidth = owns.boardHeight = 5;
            // Star thresholds are 50, 400 and 100000: the won-level test scores at least 50 in one
            // move and gets one or two stars, and the third star is out of reach by playing.
            owns.StarScore = new List<int> { 50, 400, 100000 };
            gm = go.AddComponent<GameManager>();
            wc = go.GetComponent<WinningConditions>();
            gm.normalPiece = Def<NormalPiece>(go, "piece", 6);
            gm.verticalPiece = Def<VerticalPiece>(go, "vertical", 6);
            gm.horizontalPiece = Def<HorizontalPiece>(go, "horizontal", 6);
            gm.broomPiece = Def<BroomPiece>(go, "broom", 6);
            gm.basicPanel = Def<PanelDefinition>(go, "panel", 1);
            gm.shadedPanel = Def<ShadedPanel>(go, "shaded", 1);
            gm.animScript = go.AddComponent<AnimScript>();
            window = Kids(TestGame.Obj("WinFailWindow"), "InPos", "OutPos", "WinImg", "FailImg", "WinWindow/starLst/star1",
                "WinWindow/starLst/star2", "WinWindow/starLst/star3", "WinWindow/ScoreTxt#", "WinWindow/moneyImg/txt#",
                "WinWindow/nextBtn", "FailWindow/tipTXT#", "FailWindow/closeBtn");
            Button(window, "WinWindow/nextBtn", "NextLevelClick");
            Button(window, "FailWindow/closeBtn", "FailWindowSwitch");
            window.AddComponent<WinFailUIControl>();
            // The prop bar holds the pop-up tip with one child per prop tip; the prop buttons
            // below are placed under it and share that tip.
            PopUpTips tip = Kids(TestGame.Obj("PropBar"), "propPopUpTip/propTip/addMoves", "propPopUpTip/propTip/addTime", "propPopUpTip/propTip/fishReset").AddComponent<PopUpTips>();
            foreach (int id in new[] { 3, 5, 7 })
            {
                OnGamePropEvent prop = TestGame.Obj("prop" + id, tip.transform).AddComponent<OnGamePropEvent>();
                prop.propId = id;
                prop.popUpTips = tip;
            }
            // The test's setup runs last, so it can override anything built above, such as board
            // size, layout or goal.
            setup(gm, wc);
        };
        LevelUIControl map = TestGame.Map();
        Player.Frame();
        TestGame.PressLevel(1);
        map.EnterLevelGame();
        // Waits until the level's GameManager exists, has built its board and has no pieces
        // moving, so the tests start on a still board.
        TestGame.Run(() => gm != null && gm.board != null && !gm.CheckBoardActive());
    }

    // Plays the first swap that makes a match, by two clicks on the cells.
    void PlayAMove()
    {
        // Tries each cell with its neighbour one step along each axis; GetBoard gives null past
        // the edge, and that pair is skipped.
        foreach (Board a in gm.board)
            foreach (Board b in new[] { gm.GetBoard(a.arrayRef[0] + 1, a.arrayRef[1]), gm.GetBoard(a.arrayRef[0], a.arrayRef[1] + 1) })
            {
                if (b == null || !a.Switchable() || !b.Switchable()) continue;
                (a.piece.slotNum, b.piece.slotNum) = (b.piece.slotNum, a.piece.slotNum);
                // The swap is only a trial on the piece types: they are exchanged, matched and put
                // back before any click, so the real swap begins from the true board.
                bool match = gm.FindMatches().Count > 0;
                (a.piece.slotNum, b.piece.slotNum) = (b.piece.slotNum, a.piece.slotNum);
                if (!match) continue;
                // Two clicks, the cell and then its neighbour, make the swap the game plays; the
                // wait after them lets the matches, falls and refills finish.
                a.panel.cellObj.GetComponent<tk2dUIItem>().Click();
                b.panel.cellObj.GetComponent<tk2dUIItem>().Click();
                TestGame.Run(() => !gm.CheckBoardActive());
                return;
            }
        // A board with no matching swap fails the test here instead of letting it go on with
        // nothing played.
        throw new Exception("no move on the board");
    }

    // Buys the pass on the tip; orders are numbered by the second, so each starts in a second of its own.
    string BuyPass(GameObject tip)
    {
        TestGame.NewOrderSecond();
        Click(tip, "passBtn");
        AndroidCall pay;
        // Takes the latest pay call sent to the Android bridge; its fourth argument is the order
        // id that the platform callback has to name.
        lock (AndroidJavaObject.Calls) pay = AndroidJavaObject.Calls.FindLast(c => c.Method == "pay");
        Assert.Equal("108", pay.Args[2]);
        string order = (string)pay.Args[3];
        // Waits until the server has recorded the order, so a later callback or mark-paid call
        // finds it.
        TestGame.Run(() => TestGame.OrderKnown(order));
        return order;
    }

    [Fact]
    public void AWonLevelKeepsTheBestScoreStarsAndNextLevelAndReportsThePlay()
    {
        // A goal of 50 points in one move, so any scoring match wins.
        StartLevel((g, w) => { w.isScoreGame = true; w.scoreToReach = 50; w.allowedMoves = 1; });
        PlayAMove();
        TestGame.Run(() => Plays().Count == 1);
        int score = gm.score, stars = wc.topUI.GetStarNum();
        Assert.True(Shown("WinWindow"));
        // The score passes the first threshold of 50 but not 100000, so one or two stars.
        Assert.InRange(stars, 1, 2);
        Dictionary<string, string> play = Plays()[0];
        // The play report holds level, win flag, score, stars and steps used, all as strings.
        Assert.Equal(new[] { "1", "1", score.ToString(), stars.ToString(), "1" },
            new[] { play["stageNum"], play["winFlag"], play["score"], play["starNum"], play["stepUsed"] });
        lock (TestGame.Server.State)
        {
            // The server keeps (stars, score) for level 1 and raises the reached level to 2.
            Assert.Equal((stars, score), Account.Scores[1]);
            Assert.Equal(2, Account.ReachLvl);
        }

        Click(window, "WinWindow/nextBtn");
        TestGame.Run(() => Application.loadedLevelName == JMFUtils.LeveDataMgr.menuLevelName);
        Assert.Equal("2", JMFUtils.LeveDataMgr.StartLevel);
        Assert.Empty(Debug.Errors);
        // Reads this user's save back, so the checks below see what was stored rather than what
        // was only held in memory.
        JMFUtils.ahiveMgr.SetCurSaveData(uid);
        Assert.Equal(score, JMFUtils.LeveDataMgr.GetScoreInfoFromId(1).scoreNum);
        Assert.Equal(stars, JMFUtils.LeveDataMgr.GetScoreInfoFromId(1).starNum);
        Assert.Equal(stars, JMFUtils.UserMgr.GetStarNum());
        Assert.Equal(2, JMFUtils.UserMgr.curLevelId);
    }

    [Fact]
    public void AFailedLevelGoesOnWithFiveMoreStepsBoughtWithGold()
    {
        StartLevel(OutOfMoves);
        Gold(100);
        PlayAMove();
        TestGame.Run(() => JMFUtils.add5Steps != null);
        // GameOvering: the level is over, but the steps offer holds back the fail window.
        Assert.Equal(GameState.GameOvering, GameStateManager.curGameState);
        Assert.True(gm.isGameOver);
        Assert.False(Shown("FailWindow"));

        Click(JMFUtils.add5Steps.gameObject, "buyBtn");
        TestGame.Run(() => GameStateManager.curGameState == GameState.OnGame && JMFUtils.add5Steps == null);
        Assert.False(gm.isGameOver);
        // Five steps are added and cost 40 gold: 100 before, 60 afterwards on both the server and
        // the client.
        Assert.Equal(5, wc.MovesLeft);
        Assert.Equal(60, ServerGold);
        Assert.Equal(60, JMFUtils.UserMgr.goldCoin);
        PlayAMove();
        Player.RunFrames(100);
        Assert.Equal(4, wc.MovesLeft);
        Assert.False(Shown("FailWindow"));
        // Nothing is reported while the level goes on.
        Assert.Empty(Plays());
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void WhenThePassOfferRunsOutTheLevelFailsIsReportedAndTheWindowGoesBackToTheMenu()
    {
        StartLevel(OutOfMoves);
        PlayAMove();
        // With no gold set, the pass offer comes up; left alone it closes, and only then does the
        // fail window show and the loss get reported.
        TestGame.Run(() => JMFUtils.passLev != null);
        TestGame.Run(() => Shown("FailWindow") && Plays().Count == 1);
        Assert.True(JMFUtils.passLev == null);
        Assert.Equal(GameState.GameOver, GameStateManager.curGameState);
        // The fail text counts the first-type pieces still missing: 500 minus those collected in
        // the one move.
        Assert.Equal("还有" + (500 - wc.gotTypes[0]) + "个精灵没有收集", window.transform.Find("FailWindow/tipTXT").GetComponent<tk2dTextMesh>().text);
        Assert.Equal(new[] { "0", "0" }, new[] { Plays()[0]["winFlag"], Plays()[0]["starNum"] });

        Click(window, "FailWindow/closeBtn");
        TestGame.Run(() => Application.loadedLevelName == JMFUtils.LeveDataMgr.menuLevelName);
        // A loss stores no score for level 1 and leaves the current level at 1.
        Assert.Null(JMFUtils.LeveDataMgr.GetScoreInfoFromId(1));
        Assert.Equal(1, JMFUtils.UserMgr.curLevelId);
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void APassForMoneyWinsOnlyOnceThePlatformPaidAndTheOrderIsMarkedPaid()
    {
        StartLevel(OutOfMoves);
        PlayAMove();
        TestGame.Run(() => JMFUtils.passLev != null);
        GameObject tip = JMFUtils.passLev.gameObject;

        // The platform never answers by itself; its success on an order the server has not seen paid is refused.
        string order = BuyPass(tip);
        Player.RunFrames(100);
        // The callback string ends with the order id; for an order the server has not marked paid,
        // the purchase is refused and the refusal text is logged.
        TestGame.Platform("LTpayonSuccess", "0|108|" + order);
        TestGame.Run(() => Debug.Logs.Contains("购买失败"));
        Player.RunFrames(100);
        Assert.Equal(GameState.GameOvering, GameStateManager.curGameState);
        Assert.False(Shown("WinWindow"));
        Assert.Empty(Plays());

        // A second order, in a second of its own, is marked paid on the server first; the same
        // callback then wins the level with three stars.
        order = BuyPass(tip);
        Assert.True(TestGame.Server.MarkOrderPaid(order));
        TestGame.Platform("LTpayonSuccess", "0|108|" + order);
        TestGame.Run(() => Shown("WinWindow") && Plays().Count == 1);
        Assert.Equal(new[] { "1", "3" }, new[] { Plays()[0]["winFlag"], Plays()[0]["starNum"] });
        Assert.Equal(3, JMFUtils.LeveDataMgr.GetScoreInfoFromId(1).starNum);
        Assert.Equal(2, JMFUtils.UserMgr.curLevelId);
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void AHiddenPictureLevelOutOfMovesIsWonWithTheHintBoughtWithGold()
    {
        StartLevel((g, w) =>
        {
            // One layout row with two marked cells; the board holds its first row at y 4, so these
            // are the cells [0,4] and [1,4] checked below.
            g.GetComponent<BoardLayout>().rows = new[] { "hh..." };
            // After the single move the marked cells are still there, and they read as basic
            // panels only once the hint is bought.
            g.shadedPanel.durability = 5;
            w.isFindImgGame = true;
            w.allowedMoves = 1;
        });
        Gold(100);
        PlayAMove();
        TestGame.Run(() => JMFUtils.findImg != null);
        // In this kind of level the hint offer comes up instead of the steps offer.
        Assert.Null(JMFUtils.add5Steps);

        Click(JMFUtils.findImg.gameObject, "buyBtn");
        TestGame.Run(() => Shown("WinWindow") && Plays().Count == 1);
        Assert.Same(gm.basicPanel, gm.board[0, 4].panel.pnd);
        Assert.Same(gm.basicPanel, gm.board[1, 4].panel.pnd);
        // The hint costs 20 gold, taking the balance from 100 to 80.
        Assert.Equal(80, ServerGold);
        Assert.Equal("1", Plays()[0]["winFlag"]);
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void WithNoHammerTheOfferSellsOneForGoldAndAHammerFromThePackBreaksTheClickedPiece()
    {
        StartLevel(FiveMoves);
        Gold(100);
        // No hammer is in the pack, so clicking its button opens the purchase offer instead of
        // picking one up.
        Assert.Equal(0, JMFUtils.propDataMgr.GetPropNumFromID(5));
        Prop(5).OnClickProp();
        GameObject offer = GameObject.Find("onGameTip(Clone)");
        Assert.Equal("锤子", offer.transform.Find("propNameTxt").GetComponent<tk2dTextMesh>().text);
        int price = int.Parse(offer.transform.Find("surebtn/coinTxt").GetComponent<tk2dTextMesh>().text);
        // The offer alone arms nothing: the prop state is none before the purchase.
        Assert.Equal(PropType.none, gm.PropMgr.curState);
        offer.GetComponent<onGameShopingTip>().SureClick();
        TestGame.Run(() => JMFUtils.propDataMgr.GetPropNumFromID(5) == 1 && GameObject.Find("onGameTip(Clone)") == null);
        Assert.InRange(price, 1, 99);
        // Gold falls by exactly the price shown on the offer's button.
        Assert.Equal(100 - price, ServerGold);

        // Taken from the pack when picked up, put back when pressed again.
        Prop(5).OnClickProp();
        Assert.Equal(0, JMFUtils.propDataMgr.GetPropNumFromID(5));
        Prop(5).OnClickProp();
        Assert.Equal((PropType.none, 1), (gm.PropMgr.curState, JMFUtils.propDataMgr.GetPropNumFromID(5)));
        // The third click picks the hammer up again, taking it from the pack and arming it.
        Prop(5).OnClickProp();
        Assert.Equal((PropType.hammer, 0), (gm.PropMgr.curState, JMFUtils.propDataMgr.GetPropNumFromID(5)));
        Board cell = gm.board[2, 2];
        GamePiece hit = cell.piece;
        int score = gm.score;
        // Clicking a cell while the hammer is armed breaks its piece, and a new piece takes the
        // cell.
        cell.panel.cellObj.GetComponent<tk2dUIItem>().Click();
        TestGame.Run(() => !gm.CheckBoardActive());
        Assert.True(hit.destroying);
        Assert.NotSame(hit, cell.piece);
        Assert.True(gm.score >= score + gm.matchScore);
        // The hammer counts no move, is used up, and the prop state goes back to none.
        Assert.Equal((PropType.none, 0, 0), (gm.PropMgr.curState, wc.moveNum, JMFUtils.propDataMgr.GetPropNumFromID(5)));
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void AMoveThatLeavesNoMoveShufflesWhileThePiecesLandAndDrawsEachOnItsCell()
    {
        // Column 2 has a gap: the pieces that fill it after its three break fall a long way and still bounce
        // when the shuffle starts. Their new colours (0-2) match only each other, so no move is left.
        StartLevel((g, w) =>
        {
            FiveMoves(g, w);
            // Both the owner's and the manager's heights are set to 8, to match the eight layout
            // rows.
            g.ownsGameMgrCs.boardHeight = g.boardHeight = 8;
            g.GetComponent<BoardLayout>().rows = new[] { ".....", ".. ..", ".. ..", ".. ..", ".. ..", ".....", ".....", "....." };
        });
        string[] rows = { "65879", "33 66", "83 59", "74 35", "44 63", "83858", "43357", "97339" };
        foreach (Board b in gm.board)
            if (b.piece != null) b.piece.slotNum = rows[7 - b.arrayRef[1]][b.arrayRef[0]] - '0';
        // The one move played is the swap of cells (1,2) and (2,2), which leaves moveNum at 1.
        gm.board[1, 2].panel.cellObj.GetComponent<tk2dUIItem>().Click();
        gm.board[2, 2].panel.cellObj.GetComponent<tk2dUIItem>().Click();
        // The reset word appearing and then going marks the start and end of the shuffle.
        TestGame.Run(() => GameObject.Find("resetWord(Clone)") != null);
        TestGame.Run(() => GameObject.Find("resetWord(Clone)") == null);
        Assert.Equal(1, wc.moveNum);
        // Each piece's drawn y equals its cell's to three places, so no piece is left mid-bounce
        // once the shuffle ends.
        Assert.All(gm.board.Cast<Board>().Where(b => b.piece != null), b => Assert.Equal(b.position.y, b.piece.thisPiece.transform.position.y, 3));
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void TheShufflePropShowsItsTipAndTheResetWordAndEveryShuffleLeavesNoMatchAndAMove()
    {
        StartLevel((g, w) =>
        {
            FiveMoves(g, w);
            // A 7 by 7 board with four active types, on both the manager and its owner.
            g.boardWidth = g.boardHeight = g.ownsGameMgrCs.boardWidth = g.ownsGameMgrCs.boardHeight = 7;
            g.ownsGameMgrCs.NumOfActiveType = 4;
        });
        // One shuffle prop in the pack; its button takes it before shuffling.
        JMFUtils.propDataMgr.SetProp(7, 1, false);
        Transform tip = GameObject.Find("PropBar").transform.Find("propPopUpTip");
        Assert.False(tip.gameObject.activeSelf);
        Prop(7).OnClickProp();
        Assert.Equal(0, JMFUtils.propDataMgr.GetPropNumFromID(7));
        Assert.True(tip.Find("propTip/fishReset").gameObject.activeSelf && tip.gameObject.activeSelf);
        Assert.False(tip.Find("propTip/addMoves").gameObject.activeSelf);
        // The board refuses input while the tip is shown and accepts it again once the tip hides.
        Assert.False(gm.CanAct());
        Assert.NotNull(GameObject.Find("resetWord(Clone)"));
        TestGame.Run(() => !tip.gameObject.activeSelf);
        Assert.True(gm.CanAct());
        TestGame.Run(() => GameObject.Find("resetWord(Clone)") == null);

        // Every shuffle, whatever the layout it draws, leaves no match standing and a move to play.
        for (int seed = 0; seed < 60; seed++)
        {
            // Each seed draws a different shuffle; the prop is refilled first because each use
            // takes one.
            UnityEngine.Random.InitState(seed);
            JMFUtils.propDataMgr.SetProp(7, 1, false);
            Prop(7).OnClickProp();
            Assert.Empty(gm.FindMatches());
            Assert.True(gm.HasPossibleMove());
            // Waits for the board to accept input before the next shuffle.
            TestGame.Run(() => gm.CanAct());
        }
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void TheAddTimePropAddsTheMovesItsRowNames()
    {
        StartLevel(FiveMoves);
        PropInfo row = JMFUtils.propDataMgr.GetPropInfoFromID(3);
        // The row's description names its own move count; setting the count to 2 next shows that
        // the prop adds what the row says.
        Assert.Equal("增加" + row.addMove + "步", row.describe);
        row.addMove = 2;
        JMFUtils.propDataMgr.SetProp(3, 1, false);
        Prop(3).OnClickProp();
        // Five moves plus two gives 7, and the single prop is used up.
        Assert.Equal((7, 0), (wc.MovesLeft, JMFUtils.propDataMgr.GetPropNumFromID(3)));
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void BrokenPiecesGoToThePoolAndComeBackAsNewPieces()
    {
        StartLevel(FiveMoves);
        // Maps each piece's GameObject to the GamePiece that holds it before the move.
        Dictionary<GameObject, GamePiece> before = gm.board.Cast<Board>().ToDictionary(b => b.piece.thisPiece, b => b.piece);
        PlayAMove();
        // Unity's bool test on an Object turns false once it is destroyed, so every original piece
        // object still exists.
        Assert.All(before.Keys, o => Assert.True(o));
        // An object now held by a different GamePiece was taken back from the pool for a new
        // piece.
        List<Board> reused = gm.board.Cast<Board>().Where(b => before.TryGetValue(b.piece.thisPiece, out GamePiece old) && old != b.piece).ToList();
        Assert.NotEmpty(reused);
        foreach (Board b in reused)
        {
            // A reused object has to be active, at scale one and tracked again.
            Assert.True(b.piece.thisPiece.activeSelf);
            Assert.Equal(Vector3.one, b.piece.thisPiece.transform.localScale);
            Assert.True(b.piece.thisPiece.GetComponent<PieceTracker>().enabled);
        }
        Assert.Empty(Debug.Errors);
    }
}
