using static TestGame;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// A level scene built as it would hold its objects, played through the cells' tk2dUIItem clicks.
public class CoreTests
{
    GameManager gm;
    WinningConditions wc;
    /// <summary>
    /// Each test sets layout and setup before Play. BuildLevel reads them only when scene "1" loads
    /// inside Play, so changing them afterwards has no effect on the board.
    /// </summary>
    string[] layout = new string[0];
    Action<GameManager, WinningConditions> setup;

    static GameObject Prefab(string name, GameObject parent = null)
    {
        GameObject go = Player.CreatePrefab(name);
        if (parent != null) go.transform.parent = parent.transform;
        return go;
    }

    /// <summary>
    /// Walks a slash-separated path under parent and creates any level that is missing. Repeated
    /// calls share their prefixes, so "WinWindow/starLst/star1" and ".../star2" end up under one
    /// starLst.
    /// </summary>
    static GameObject Child(GameObject parent, string path)
    {
        GameObject go = parent;
        foreach (string name in path.Split('/'))
        {
            Transform t = go.transform.Find(name);
            if (t == null) { GameObject c = new GameObject(name); c.transform.parent = go.transform; go = c; }
            else go = t.gameObject;
        }
        return go;
    }


    /// <summary>
    /// Runs as the scene loader for "1", so it builds the level inside LoadScene. OwnsGameManager
    /// and its sizes go on before GameManager is added.
    /// </summary>
    void BuildLevel()
    {
        GameObject go = new GameObject("GameManager");
        OwnsGameManager owns = go.AddComponent<OwnsGameManager>();
        owns.boardWidth = 5;
        owns.boardHeight = 5;
        owns.NumOfActiveType = 3;
        // Star thresholds. In LevelIsWonByClicks a winning score below 400 earns one star and 400
        // or more earns two. 100000 is never reached here.
        owns.StarScore = new List<int> { 50, 400, 100000 };
        // BoardLayout is not added here. It must already be on the object once OwnsGameManager is,
        // or this line throws.
        go.GetComponent<BoardLayout>().rows = layout;
        gm = go.AddComponent<GameManager>();
        // WinningConditions is likewise fetched, not added, once GameManager is on the object.
        wc = go.GetComponent<WinningConditions>();
        gm.normalPiece = Def<NormalPiece>(go, "piece", 6);
        gm.verticalPiece = Def<VerticalPiece>(go, "vertical", 6);
        gm.horizontalPiece = Def<HorizontalPiece>(go, "horizontal", 6);
        gm.broomPiece = Def<BroomPiece>(go, "broom", 6);
        gm.treasurePiece = Def<TreasurePiece>(go, "treasure", 1);
        gm.junkPiece = Def<JunkPiece>(go, "junk", 1);
        gm.basicPanel = Def<PanelDefinition>(go, "panel", 1);
        gm.frostPanel = Def<BubblePanel>(go, "frost", 2);
        gm.oilPanel = Def<OilPanel>(go, "oil", 1);
        gm.shadedPanel = Def<ShadedPanel>(go, "shaded", 1);
        gm.enginePanel = Def<EnginePanel>(go, "engine", 1);
        gm.animScript = go.AddComponent<AnimScript>();
        // The vertical-piece test expects a "remove4Ani_v(Clone)" holding a PieceTracker under the
        // new piece, so this prefab is registered for remove4Ani_v.
        GameObject overlay = Prefab("remove4Ani_v");
        overlay.AddComponent<PieceTracker>();
        gm.animScript.animTypes.Add(animType.remove4Ani_v);
        gm.animScript.animPrefabs.Add(overlay);

        GameObject ui = new GameObject("WinFailWindow");
        // These children exist before WinFailUIControl is added. The tests read ScoreTxt and
        // tipTXT back as text meshes.
        foreach (string p in new[] { "InPos", "OutPos", "WinImg", "FailImg", "WinWindow/starLst/star1", "WinWindow/starLst/star2", "WinWindow/starLst/star3" })
            Child(ui, p);
        foreach (string p in new[] { "WinWindow/ScoreTxt", "WinWindow/moneyImg/txt", "FailWindow/tipTXT" })
            Child(ui, p).AddComponent<tk2dTextMesh>();
        ui.AddComponent<WinFailUIControl>();
        new GameObject("Background").AddComponent<LoadLevelBg>();
        // Score-game defaults. The test's setup runs last and overrides them.
        wc.isScoreGame = true;
        wc.scoreToReach = 100000;
        setup?.Invoke(gm, wc);
    }

    /// <summary>
    /// The seed fixes the random draws, so the board and the first matching swap PlayAMove finds
    /// are the same on every run.
    /// </summary>
    void Play(int seed = 7)
    {
        // Static game managers are replaced so no state carries over between tests.
        Player.Reset();
        UnityEngine.Random.InitState(seed);
        JMFUtils.LeveDataMgr = new LevelDataManager();
        JMFUtils.LoadData = new AssetsDataLoad();
        JMFUtils.lsMgr = new LevelStatManager();
        JMFUtils.UserMgr = new UserBaseDataManager();
        JMFUtils.UserMgr.InitSaveData(null, "");
        GameObject boot = new GameObject("Boot");
        // The boot object has to outlive the LoadScene below.
        Object.DontDestroyOnLoad(boot);
        boot.AddComponent<AudioScript>();
        boot.AddComponent<GameTipUI>();
        GameObject num = Prefab("num");
        for (int i = 0; i < 6; i++) Prefab("digit" + i, num).AddComponent<tk2dSprite>();
        num.AddComponent<GameNumer>();
        GamePool pool = boot.AddComponent<GamePool>();
        // One number prefab with six digit sprites serves every digit count.
        pool.OneNumObj = pool.TwoNumObj = pool.ThreeNumObj = pool.FourNumObj = pool.FiveNumObj = pool.SixNumObj = num;
        pool.link_one = Prefab("link4");
        GameObject block = Prefab("block");
        block.AddComponent<SpriteRenderer>();
        boot.AddComponent<PopUpBlock>().block = block;
        // Only "1" builds anything. Any other scene name loads empty.
        Player.SceneLoader = name => { if (name == "1") BuildLevel(); };
        // One frame passes so the boot components start before the level is loaded.
        Player.Frame();
        // These tests watch broken pieces go; the pool the game turns on is played in LevelEndTests.
        JMFUtils.isPooling = false;
        JMFUtils.LeveDataMgr.LoadScene("1");
        Player.RunFrames(2);
    }

    // Colours by digit, the top row first.
    void Paint(params string[] rows)
    {
        // The first string is the top row. With five rows, rows[0] paints y = 4 and rows[4] paints
        // y = 0. Cells without a piece are skipped, and the digit '2' becomes slotNum 2.
        for (int r = 0; r < rows.Length; r++)
            for (int x = 0; x < rows[r].Length; x++)
                if (gm.board[x, rows.Length - 1 - r].piece != null)
                    gm.board[x, rows.Length - 1 - r].piece.slotNum = rows[r][x] - '0';
    }

    tk2dUIItem Cell(int x, int y) { return gm.board[x, y].panel.cellObj.GetComponent<tk2dUIItem>(); }

    void Settle()
    {
        // Waits up to 5000 frames for the board to stop, then 50 more for the animations to end.
        Assert.True(Player.RunUntil(() => !gm.CheckBoardActive(), 5000));
        Player.RunFrames(50);
    }

    void Swap(int x1, int y1, int x2, int y2)
    {
        Cell(x1, y1).Click();
        Cell(x2, y2).Click();
        Settle();
    }

    List<Board> Cells() { return gm.board.Cast<Board>().ToList(); }

    void AssertRested()
    {
        // A rested board has every holdable cell filled, no match standing and each piece drawn at
        // its cell's y to three decimals, so nothing is still falling. No errors may have been
        // logged.
        Assert.All(Cells().Where(b => b.canHold), b => Assert.NotNull(b.piece));
        Assert.Empty(gm.FindMatches());
        foreach (Board b in Cells().Where(b => b.piece != null))
            Assert.Equal(b.position.y, b.piece.thisPiece.transform.position.y, 3);
        Assert.Empty(Debug.Errors);
    }

    // Plays the first swap that makes a match, as a player would, by two clicks.
    void PlayAMove()
    {
        // Only the right and upper neighbours are tried, so each pair is tested once. GetBoard
        // gives null past the edge.
        foreach (Board a in Cells())
            foreach (Board b in new[] { gm.GetBoard(a.arrayRef[0] + 1, a.arrayRef[1]), gm.GetBoard(a.arrayRef[0], a.arrayRef[1] + 1) })
            {
                if (b == null || !a.Switchable() || !b.Switchable()) continue;
                (a.piece.slotNum, b.piece.slotNum) = (b.piece.slotNum, a.piece.slotNum);
                bool match = gm.FindMatches().Count > 0;
                (a.piece.slotNum, b.piece.slotNum) = (b.piece.slotNum, a.piece.slotNum);
                if (match) { Swap(a.arrayRef[0], a.arrayRef[1], b.arrayRef[0], b.arrayRef[1]); return; }
            }
        throw new Exception("no move on the board");
    }

    /// <summary>
    /// Each row is the one above it shifted by one place, so no three of a colour line up in any
    /// row or column.
    /// </summary>
    static string[] Base = { "01201", "12012", "20120", "01201", "12012" };

    // No server here: the level end's stats upload gets a null reply, on which the game's callback fails.
    static void OnlyTheOfflineStatsUploadFailed()
    {
        // Every logged error must come from the stats callback. An empty error list also passes.
        Assert.All(Debug.Errors, e => Assert.Contains("LevelStatManager.statCallback", e));
    }

    [Fact]
    public void LevelIsWonByClicks()
    {
        // Three moves to reach only 100 points, so the level is won within its moves.
        setup = (g, w) => { w.isScoreGame = true; w.scoreToReach = 100; w.allowedMoves = 3; };
        Play();
        Assert.Equal(GameState.OnGame, GameStateManager.curGameState);
        Assert.Same(gm, JMFUtils.gm);
        Assert.Same(wc, JMFUtils.wc);
        Assert.True(GameObject.Find("LevelBg1(Clone)"));
        Assert.Empty(gm.FindMatches());
        for (int i = 0; i < 3; i++) PlayAMove();
        Assert.True(Player.RunUntil(() => GameStateManager.curGameState == GameState.GameOver, 2000));
        Player.RunFrames(300);
        Assert.True(gm.isGameOver);
        Assert.True(GameObject.Find("WinWindow").activeSelf);
        int stars = gm.score >= 400 ? 2 : 1;
        Assert.Equal(stars, wc.topUI.GetStarNum());
        Assert.Equal(gm.score.ToString(), GameObject.Find("WinWindow").transform.FindChild("ScoreTxt").GetComponent<tk2dTextMesh>().text);
        Assert.Equal(gm.score, JMFUtils.LeveDataMgr.GetScoreInfoFromId(1).scoreNum);
        Assert.Equal(stars, JMFUtils.LeveDataMgr.GetScoreInfoFromId(1).starNum);
        // Winning level 1 moves the player on to level 2.
        Assert.Equal(2, JMFUtils.UserMgr.curLevelId);
        // Clicks after the game is over are not counted as moves.
        Cell(0, 0).Click();
        Assert.Equal(3, wc.moveNum);
        OnlyTheOfflineStatsUploadFailed();
    }

    [Fact]
    public void LevelIsLostWhenMovesRunOut()
    {
        // 500 pieces of colour 0 cannot be collected in two moves, so the level is lost.
        setup = (g, w) => { w.isScoreGame = false; w.isGetTypesGame = true; w.numToGet = new[] { 500, 0, 0, 0, 0, 0 }; w.allowedMoves = 2; };
        Play(3);
        PlayAMove();
        Assert.Equal(1, wc.MovesLeft);
        Assert.False(gm.isGameOver);
        PlayAMove();
        Assert.True(Player.RunUntil(() => gm.isGameOver, 200));
        Player.RunFrames(100);
        GameObject fail = GameObject.Find("FailWindow");
        Assert.True(fail.activeSelf);
        Assert.Equal("还有" + (500 - wc.gotTypes[0]) + "个精灵没有收集", fail.transform.FindChild("tipTXT").GetComponent<tk2dTextMesh>().text);
        // A lost level stores no score.
        Assert.Null(JMFUtils.LeveDataMgr.GetScoreInfoFromId(1));
        OnlyTheOfflineStatsUploadFailed();
    }

    [Fact]
    public void RowOfThreeBreaksScoresAndTheColumnsFall()
    {
        Play();
        // Swapping (2,0) and (2,1) turns the bottom row from "11202" into "11102": three 1s at x 0
        // to 2.
        Paint("01201", "12012", "20120", "01101", "11202");
        // above must fall into (0,0). moved lands on (2,0) and breaks. With pooling off, its
        // GameObject is destroyed and tests false.
        GameObject above = gm.board[0, 1].piece.thisPiece, moved = gm.board[2, 1].piece.thisPiece;
        Swap(2, 0, 2, 1);
        Assert.Equal(1, wc.moveNum);
        Assert.True(gm.score >= 60);
        Assert.Same(above, gm.board[0, 0].piece.thisPiece);
        Assert.False(moved);
        Assert.True(wc.gotTypes[1] >= 3);
        Assert.Contains(JMFUtils.poolCs.transform.Cast<Transform>(), t => t.GetComponent<GameNumer>() != null);
        AssertRested();
    }

    [Fact]
    public void SwapWithoutMatchGoesBack()
    {
        Play();
        Paint(Base);
        GamePiece a = gm.board[0, 0].piece, b = gm.board[1, 0].piece;
        Vector3 pos = a.thisPiece.transform.position;
        Swap(0, 0, 1, 0);
        Assert.Same(a, gm.board[0, 0].piece);
        Assert.Same(b, gm.board[1, 0].piece);
        Assert.Equal(pos, a.thisPiece.transform.position);
        Assert.Equal(0, wc.moveNum);
        Assert.Equal(0, gm.score);
        // Two cells that are not neighbours: the second click moves nothing.
        Cell(0, 0).Click();
        Cell(2, 0).Click();
        Settle();
        Assert.Same(a, gm.board[0, 0].piece);
    }

    [Fact]
    public void FourInAColumnMakesAVerticalPieceThatClearsItsColumn()
    {
        Play();
        // Swapping (1,2) and (0,2) puts four 1s in column 0, from y = 0 to y = 3. The vertical
        // piece appears there in colour 1.
        Paint("01201", "12012", "01020", "12201", "10212");
        Swap(1, 2, 0, 2);
        Board v = Cells().Single(b => b.piece.pd is VerticalPiece);
        Assert.Equal(0, v.arrayRef[0]);
        Assert.Equal(1, v.piece.slotNum);
        Assert.NotNull(v.piece.thisPiece.transform.Find("remove4Ani_v(Clone)").GetComponent<PieceTracker>());
        GameObject[] column = Enumerable.Range(0, 5).Select(y => gm.board[0, y].piece.thisPiece).ToArray();
        GameObject other = gm.board[2, v.arrayRef[1]].piece.thisPiece;
        int score = gm.score;
        // One hammer is put in the pack, picked up, then pressed on the vertical piece, which
        // clears its whole column.
        JMFUtils.propDataMgr = new PropDataManager();
        JMFUtils.propDataMgr.InitData(new PropData { allPropDataLst = { new PropInfo { id = 5, type = PropType.hammer } } });
        JMFUtils.propDataMgr.SetProp(5, 1, false);
        OnGamePropEvent hammer = new GameObject("prop5").AddComponent<OnGamePropEvent>();
        hammer.propId = 5;
        hammer.OnClickProp();
        Cell(v.arrayRef[0], v.arrayRef[1]).Press(Vector2.zero);
        Cell(v.arrayRef[0], v.arrayRef[1]).Release();
        Settle();
        Assert.All(column, o => Assert.False(o));
        Assert.Equal(PropType.none, gm.PropMgr.curState);
        // Using the hammer costs no move.
        Assert.Equal(1, wc.moveNum);
        Assert.True(gm.score >= score + 20 + 4 * 50);
        AssertRested();
    }

    [Fact]
    public void FourInARowMakesAHorizontalPieceAndFiveABroom()
    {
        Play();
        // The swap turns the bottom row into "11112": four 1s give a horizontal piece of colour 1.
        Paint("01201", "12012", "20120", "20122", "11012");
        Swap(2, 0, 2, 1);
        Board h = Cells().Single(b => b.piece.pd is HorizontalPiece);
        Assert.Equal(1, h.piece.slotNum);

        // Play rebuilds the level from scratch within the same test.
        Play();
        // This time the bottom row becomes "11111". Five 1s give a broom on (2,0), where the
        // swapped piece landed.
        Paint("01201", "12012", "20120", "20122", "11011");
        Swap(2, 0, 2, 1);
        Board broom = Cells().Single(b => b.piece.pd is BroomPiece);
        Assert.Equal(new[] { 2, 0 }, broom.arrayRef);
        // Swapped with a neighbour, the broom sweeps the neighbour's colour.
        Board n = gm.board[2, 1];
        int colour = n.piece.slotNum;
        // The swept pieces are collected before the swap, while the colour is still on the board.
        List<GameObject> swept = Cells().Where(b => b.piece.slotNum == colour && b != broom).Select(b => b.piece.thisPiece).ToList();
        Swap(2, 0, 2, 1);
        Assert.All(swept, o => Assert.False(o));
        Assert.DoesNotContain(Cells(), b => b.piece.pd is BroomPiece);
        // One move made the broom and a second used it.
        Assert.Equal(2, wc.moveNum);
        AssertRested();
    }

    [Fact]
    public void TwoSpecialsSwappedTogetherClearACross()
    {
        Play();
        Paint("01201", "12012", "20120", "20122", "11012");
        Swap(2, 0, 2, 1);
        Board h = Cells().Single(b => b.piece.pd is HorizontalPiece);
        // The cell above the horizontal piece is turned into a vertical piece by hand. The lock
        // coroutine is given frames to run before the swap.
        int cx = h.arrayRef[0], cy = h.arrayRef[1] + 1;
        Board n = gm.board[cx, cy];
        n.convertToSpecial(gm.verticalPiece);
        gm.StartCoroutine(gm.lockJustCreated(n, .3f));
        Player.RunFrames(20);
        // The vertical piece moves onto the horizontal one: the cross is centred where the latter lands.
        GameObject[] cross = Cells().Where(b => b.arrayRef[0] == cx || b.arrayRef[1] == cy).Select(b => b.piece.thisPiece).Append(h.piece.thisPiece).ToArray();
        Swap(cx, cy, cx, cy - 1);
        Assert.All(cross, o => Assert.False(o));
        Assert.Equal(2, wc.moveNum);
        AssertRested();
    }

    [Fact]
    public void FrostOilAndEnginePanels()
    {
        // Layout rows are top first as well: the engine sits at (4,4) and frost at (0,0) and
        // (1,0).
        layout = new[] { "....e", ".....", ".....", ".....", "FF..." };
        // The engine acts on the second move.
        setup = (g, w) => { g.ownsGameMgrCs.EngineBreakMoveNum = 2; w.isClearAllIce = true; w.allowedMoves = 10; };
        Play();
        Assert.Null(gm.board[4, 4].piece);
        Assert.Same(gm.enginePanel, gm.board[4, 4].panel.pnd);
        Paint("01201", "12012", "20120", "01101", "11202");
        Swap(2, 0, 2, 1);
        Assert.Same(gm.frostPanel, gm.board[0, 0].panel.pnd);
        // The row break beside it takes the frost down to durability 1, and the panel stays frost.
        Assert.Equal(1, gm.board[0, 0].panel.durability);
        Assert.Same(gm.basicPanel, gm.board[2, 0].panel.pnd);
        Assert.False(gm.isGameOver);
        // Second move: the engine counts it and spreads oil to its nearest plain cell.
        PlayAMove();
        Player.RunFrames(30);
        Board oily = Cells().Single(b => b.panel != null && b.panel.pnd == gm.oilPanel);
        Assert.Contains(oily, gm.Neighbours(gm.board[4, 4]));
        // A piece broken beside oil cleans it.
        Board side = gm.Neighbours(oily).First(b => b.piece != null);
        // The piece is broken directly, not by a move. The refill is started by hand and the move
        // count stays 2.
        Assert.True(side.destroyPiece(0, true));
        Assert.Same(gm.basicPanel, oily.panel.pnd);
        gm.StartSettle();
        Settle();
        Assert.Equal(2, wc.moveNum);
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void StartTipsBlockMovesWhileShowing()
    {
        setup = (g, w) =>
        {
            GameObject tips = new GameObject("StartLevelTips");
            foreach (string p in new[] { "wordTipTop1", "wordTipTop0", "wordTip/wordTipimg0", "wordTip/wordTipimg1", "wordTip/wordTipimg2", "collectImg" })
                Child(tips, p);
            Child(tips, "ScoreText").AddComponent<tk2dTextMesh>();
            w.isScoreGame = true;
            w.scoreToReach = 1234;
            g.startLevelTips = tips.AddComponent<StartLevelTips>();
        };
        Play();
        // While the start tips show, onReset is set and swaps are ignored; the move count stays 0.
        Assert.True(gm.onReset);
        Paint("01201", "12012", "20120", "01101", "11202");
        Swap(2, 0, 2, 1);
        Assert.Equal(0, wc.moveNum);
        Assert.True(Player.RunUntil(() => !gm.onReset, 400));
        Assert.False(GameObject.Find("StartLevelTips"));
        Swap(2, 0, 2, 1);
        Assert.Equal(1, wc.moveNum);
    }
}
