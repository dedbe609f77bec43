using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Starts the game as the example does: a clean engine, a fresh save folder, the game server stand-in on
/// loopback, the entry scene (AssetsDataLoad and the sound player), frames until "GameLoad" is asked for.
/// </summary>
public static class TestGame
{
    public static GameServer.Server Server;
    /// <summary>Objects a scene holds, placed when the game loads that scene.</summary>
    public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
    static int dirCount;

    public static void Boot()
    {
        string dir = Path.Combine(Path.GetTempPath(), "match3-tests-" + Environment.ProcessId, (++dirCount).ToString());
        Directory.CreateDirectory(dir);
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", dir);
        Restart();
    }

    /// <summary>Starts the game again on the save folder of the last Boot, as a second run would.</summary>
    public static void Restart()
    {
        Player.Reset();
        Scenes.Clear();
        if (Server == null)
        {
            Server = new GameServer.Server();
            Environment.SetEnvironmentVariable("GAME_SERVER", "127.0.0.1:" + Server.Start(0));
        }
        foreach (FieldInfo f in typeof(JMFUtils).GetFields(BindingFlags.Public | BindingFlags.Static))
        {
            f.SetValue(null, f.FieldType == typeof(ArchiveManager) ? new ArchiveManager()
                : f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
        }
        typeof(GameSetting).GetField("s_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        typeof(SettingDataManager).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        NetWriter.setSessionID(string.Empty);
        NetWriter.setUserID(string.Empty);
        GameStateManager.curGameState = GameState.None;
        ShopDataManager.inpurchase = false;
        Player.SceneLoader = name =>
        {
            Action place;
            if (Scenes.TryGetValue(name, out place)) place();
        };
        Scenes["GameLoad"] = () =>
        {
            Obj("Login1");
            Add<tk2dSprite>(Obj("Login2", null, "Login"), "Login");
            tk2dUIItem button = GameObject.Find("Login").AddComponent<tk2dUIItem>();
            button.SendMessageTarget = new GameObject("StartMain");
            button.SendMessageOnClickMethodName = "LoginClick";
            button.SendMessageTarget.AddComponent<GameStartMainUI>();
        };
        // The start scene the pool and the platform's failed login go to holds the same login choice.
        Scenes["StartGame"] = Scenes["GameLoad"];
        Scenes["0 - main menu"] = () => UserUI();
        GameObject entry = new GameObject("AssetsDataLoad");
        entry.AddComponent<AssetsDataLoad>();
        entry.AddComponent<AudioScript>();
        Run(() => Application.loadedLevelName == "GameLoad");
    }

    /// <summary>Presses the GameLoad scene's login button (a tourist login unless the last login was QQLogin).</summary>
    public static void PressLogin()
    {
        GameObject.Find("Login").GetComponent<tk2dUIItem>().Click();
    }

    /// <summary>The tourist login through the login button, until the menu scene is asked for.</summary>
    public static string Login()
    {
        PressLogin();
        Run(() => Application.loadedLevelName == JMFUtils.LeveDataMgr.menuLevelName);
        return JMFUtils.loginMgr.curUserID;
    }

    /// <summary>True once the server stand-in holds the order (its 9101 answered).</summary>
    public static bool OrderKnown(string id)
    {
        lock (Server.State) return Server.State.Orders.ContainsKey(id);
    }

    /// <summary>Orders are numbered by the second (MMddHHmmss): waits for a second no earlier order used.</summary>
    public static void NewOrderSecond()
    {
        ShopDataManager.inpurchase = false;
        while (OrderKnown(DateTime.Now.ToString("MMddHHmmss"))) System.Threading.Thread.Sleep(100);
    }

    /// <summary>The GameObject that holds an SDK wrapper, where the platform's replies go.</summary>
    public static GameObject Sdk(string wrapper)
    {
        GameObject go = GameObject.Find(wrapper);
        if (go != null) return go;
        go = new GameObject(wrapper, typeof(LTSDK).Assembly.GetType(wrapper));
        UnityEngine.Object.DontDestroyOnLoad(go);
        return go;
    }

    /// <summary>The platform's reply to LTSDK.pay, sent as UnitySendMessage does to the SDK's GameObject.</summary>
    public static void Platform(string method, string msg)
    {
        Sdk("LTSDK").SendMessage(method, msg);
    }

    /// <summary>Runs act with the server address on a closed port, as when the connection is lost.</summary>
    public static void NoServer(Action act)
    {
        string server = Environment.GetEnvironmentVariable("GAME_SERVER");
        try
        {
            Environment.SetEnvironmentVariable("GAME_SERVER", "127.0.0.1:1");
            NetWriter.SetUrl("unused");
            act();
        }
        finally
        {
            Environment.SetEnvironmentVariable("GAME_SERVER", server);
            NetWriter.SetUrl("unused");
        }
    }

    public static void Run(Func<bool> until, int max = 20000)
    {
        Assert.True(Player.RunUntil(until, max), "the game did not get there");
    }

    /// <summary>A GameObject with children made by path ("a/b"), as a scene would hold them.</summary>
    public static GameObject Obj(string name, Transform parent = null, params string[] children)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            go.transform.parent = parent;
        }
        foreach (string path in children)
        {
            Transform at = go.transform;
            foreach (string part in path.Split('/'))
            {
                Transform next = at.Find(part);
                at = next != null ? next : Obj(part, at).transform;
            }
        }
        return go;
    }

    /// <summary>Adds a T to each child at the given paths.</summary>
    public static void Add<T>(GameObject root, params string[] paths) where T : Component
    {
        foreach (string path in paths)
        {
            root.transform.Find(path).gameObject.AddComponent<T>();
        }
    }

    /// <summary>The profile bar every menu and level scene holds (gold, silver, lives, stars, mail badge).</summary>
    public static UserDataUI UserUI()
    {
        Add<tk2dSprite>(Obj("RightUI", null, "messageBtn/mailNbr"), "messageBtn/mailNbr");
        Add<tk2dTextMesh>(Obj("Left", null, "Star/LvTxt"), "Star/LvTxt");
        GameObject top = Obj("Top", null, "goldCoin/txtnum", "silverCoin/txtnum", "Lives/LvTxt", "Lives/txtCountDownTime");
        Add<tk2dTextMesh>(top, "goldCoin/txtnum", "silverCoin/txtnum", "Lives/LvTxt", "Lives/txtCountDownTime");
        Add<ShopEvent2>(top, "Lives");
        return new GameObject("UserUI").AddComponent<UserDataUI>();
    }

    /// <summary>The menu's map: level buttons named by their level, and the start window with its items and rankings.</summary>
    public static LevelUIControl Map()
    {
        Obj("Main Camera").AddComponent<Camera>().gameObject.tag = "MainCamera";
        string w = "GameStartWindow/";
        GameObject levels = Kids(Obj("Levels"), w + "LevelNum#", w + "startBtn", w + "Ranking/rankBtn/friendBtn/preImg",
            w + "Ranking/rankBtn/countryBtn/preImg", w + "Ranking/HeadLst", w + "StarLst/star1", w + "StarLst/star2", w + "StarLst/star3",
            "BgRoot/Bg1/levelBg", "BgRoot/Bg2/levelBg", "BgRoot/endPos", "InPos", "OutPos", "LvImg2");
        for (int i = 1; i <= 3; i++)
        {
            Kids(levels, w + "buyItemLst/OneTem" + i + "*", w + "buyItemLst/OneTem" + i + "/moneytxt#");
            Add<StartWindowItemEvent>(levels, w + "buyItemLst/OneTem" + i);
        }
        for (int i = 1; i <= 12; i++)
        {
            tk2dUIItem button = Obj(i.ToString(), levels.transform.Find("BgRoot/Bg1")).AddComponent<tk2dUIItem>();
            button.gameObject.AddComponent<LevelBtnEvent>();
            button.SendMessageTarget = button.gameObject;
            button.SendMessageOnClickMethodName = "OnClickLevel";
        }
        levels.transform.Find("BgRoot/endPos").localPosition = new Vector3(0, 30, 0);
        Add<BoxCollider>(levels, "BgRoot/Bg2/levelBg");
        Add<MapMoveControl1>(levels, "BgRoot");
        Add<DragMap1>(levels, "BgRoot");
        GameObject head = Kids(Player.CreatePrefab("head"), "icon*", "liveImg", "nametxt#", "scoretxt#", "rankNum#", "gou");
        Add<HeadEvent>(head, "liveImg");
        levels.transform.Find(w + "Ranking/HeadLst").gameObject.AddComponent<HeadLstMoveControl>().friendHead = head.transform;
        Add<RankBtnEvent>(levels, w + "Ranking/rankBtn");
        LevelUIControl control = levels.AddComponent<LevelUIControl>();
        control.canAutoDestroyEffect = Player.CreatePrefab("effect");
        levels.AddComponent<LevelsUI>();
        return control;
    }

    public static void PressLevel(int level)
    {
        GameObject.Find("Levels").transform.Find("BgRoot/Bg1/" + level).GetComponent<tk2dUIItem>().Click();
    }

    /// <summary>Children of go by path; a path ending in '#' gets a text mesh, in '*' a sprite.</summary>
    public static GameObject Kids(GameObject go, params string[] paths)
    {
        foreach (string spec in paths)
        {
            Transform at = go.transform;
            foreach (string part in spec.TrimEnd('#', '*').Split('/'))
            {
                at = at.Find(part) ?? Obj(part, at).transform;
            }
            if (spec.EndsWith("#")) at.gameObject.AddComponent<tk2dTextMesh>();
            if (spec.EndsWith("*")) at.gameObject.AddComponent<tk2dSprite>();
        }
        return go;
    }

    /// <summary>A piece or panel definition on go with n blank skins.</summary>
    public static T Def<T>(GameObject go, string skin, int n) where T : MonoBehaviour
    {
        T d = go.AddComponent<T>();
        GameObject[] skins = new GameObject[n];
        for (int i = 0; i < n; i++) skins[i] = Player.CreatePrefab(skin + i);
        if (d is PieceDefinition pd) pd.skin = skins; else (d as PanelDefinition).skin = skins;
        return d;
    }
}
