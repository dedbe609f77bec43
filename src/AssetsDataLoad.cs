/*
 * Boots the game and keeps a persistent loader alive across scenes. On start, AssetsDataLoad
 * builds platform-specific bundle URLs and loads five data bundles in a fixed order, handing each
 * table to a new manager stored on JMFUtils. It then creates the remaining managers, loads the
 * save and opens the "GameLoad" scene. While running, it polls network reachability every 101
 * frames and calls reLogin once after a lost connection returns; it also saves on Escape, Home and
 * application quit. SceneConfit is a separate list of scene-to-background entries that supports
 * insert-or-update and lookup by scene name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;

public class activityMgr : MonoBehaviour
{
    public void OnClickActivity()
    {
        JMFUtils.PopUpControl.PopUp(PopBlockType.normalWindow,true,-10f);
        JMFUtils.AllGameTipUI.popfirstLoginPushTip();
    }
}

/// <summary>
/// 场景配置表
/// </summary>
[Serializable]
public class SceneConfit : ScriptableObject
{
    public List<SceneConfitInfo> allConfitData = new List<SceneConfitInfo>();

    
    /// <summary>
    /// Scans linearly for the first entry with the same sceneName. On a match, only Bg1Name and
    /// Bg2Name are copied into the existing entry, so the passed object itself is not stored.
    /// Without a match, the passed object is appended as a new entry.
    /// </summary>
    public void ReSetData(SceneConfitInfo info)
    {
        foreach (SceneConfitInfo s in allConfitData)
        {
            if (s.sceneName == info.sceneName)
            {
                s.Bg1Name = info.Bg1Name;
                s.Bg2Name = info.Bg2Name;
                return; 
            }
        }
        allConfitData.Add(info);
    }

    /// <summary>
    /// Returns the first entry whose sceneName equals levelname, or null when none matches or the
    /// list is empty.
    /// </summary>
    public SceneConfitInfo GetDataFromSceneName(string levelname)
    {        
        foreach (SceneConfitInfo s in allConfitData)
        {
            if (s.sceneName == levelname)
            {
                return s;
            }
        }
        return null;
    }


}
/// <summary>
/// 场景配置表单条数据
/// </summary>
[Serializable]
public class SceneConfitInfo
{
    public string sceneName;
    public string Bg1Name;
    public string Bg2Name;    
}

/// <summary>
/// 模板加载器
/// </summary>
public class AssetsDataLoad : MonoBehaviour
{
    
    //资源包的位置
    private string Path = string.Empty;
    private string levelPath = string.Empty;
    private string privatPath = string.Empty;
    //场景配置表Dic
    private Dictionary<string, SceneConfitInfo> sceneConfitDic = new Dictionary<string, SceneConfitInfo>();
    //部分资源
    public bool privateAssetLoading = false;
    List<UnityEngine.Object> privateAssetLst = new List<UnityEngine.Object>();
    private bool _lostConnecting = false;
    /// <summary>
    /// A value of 5000 means "check reachability on this frame". Trace: it starts at 5000, so frame
    /// 1 checks and sets it to 100. Frames 2 through 101 count it down to 0, and at 0 it is reset
    /// to 5000, so frame 102 checks again. The result is one check every 101 frames.
    /// </summary>
    private int internetcounter = 5000;

    //程序入口点
    IEnumerator Start()
    {
        // The object survives scene loads and is published as JMFUtils.LoadData, so other code can
        // reach this instance after the "GameLoad" scene is opened.
        UnityEngine.Object.DontDestroyOnLoad(this.gameObject);
        JMFUtils.LoadData = this;

        // Android reads from inside the APK through a jar:file URL and iOS reads from the Raw
        // folder. Every other platform, such as the editor, reads the AndroidAsset folders under
        // StreamingAssets.
        if (Application.platform == RuntimePlatform.Android)
        {
            Path = "jar:file://" + Application.dataPath + "!/assets/AndroidAsset/Excel";
            levelPath = "jar:file://" + Application.dataPath + "!/assets/AndroidAsset/Scene";
            privatPath = "jar:file://" + Application.dataPath + "!/assets/AndroidAsset/Private";
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Path = "file:///" + Application.dataPath + "/Raw/IphoneAsset/Excel";
            levelPath = "file:///" + Application.dataPath + "/Raw/IphoneAsset/Scene";
            privatPath = "file:///" + Application.dataPath + "/Raw/IphoneAsset/Private";
        }
        else
        {
            Path = "file://" + Application.streamingAssetsPath + "/AndroidAsset/Excel";
            levelPath = "file://" + Application.streamingAssetsPath + "/AndroidAsset/Scene";
            privatPath = "file://" + Application.streamingAssetsPath + "/AndroidAsset/Private";
        }

        
        WWW shop_www = new WWW(Path + "/Shopdata.Unity3d");
        yield return shop_www;
        ShopData shopdata = shop_www.assetBundle.mainAsset as ShopData;
        shop_www.assetBundle.Unload(false);
        shop_www.Dispose();
        JMFUtils.shopDataMgr = new ShopDataManager();
        JMFUtils.shopDataMgr.InitData(shopdata);

        WWW prop_www = new WWW(Path + "/PropData.Unity3d");
        yield return prop_www;
        PropData propdata = prop_www.assetBundle.mainAsset as PropData;
        prop_www.assetBundle.Unload(false);
        prop_www.Dispose();
        JMFUtils.propDataMgr = new PropDataManager();
        JMFUtils.propDataMgr.InitData(propdata);        

        //关卡数据表
        WWW leves_www = new WWW(Path + "/Levelsdata.Unity3d");
        yield return leves_www;
        LevelsData leveldata = leves_www.assetBundle.mainAsset as LevelsData;
        leves_www.assetBundle.Unload(false);
        leves_www.Dispose();
        JMFUtils.LeveDataMgr = new LevelDataManager();
        JMFUtils.LeveDataMgr.InitLevelsData(leveldata);

        //关卡目标数据表
        WWW levelTarget_www = new WWW(Path + "/condition.Unity3d");
        yield return levelTarget_www;
        LevelCondition levelCondtion = levelTarget_www.assetBundle.mainAsset as LevelCondition;
        levelTarget_www.assetBundle.Unload(false);
        levelTarget_www.Dispose();
        // Condition data is added to the LevelDataManager created in the levels step, so this load
        // must stay after that one.
        JMFUtils.LeveDataMgr.InitConditionData(levelCondtion);
   
        //登陆表
        WWW sign_www = new WWW(Path + "/SignData.Unity3d");
        yield return sign_www;
        SignData signdata = sign_www.assetBundle.mainAsset as SignData;
        sign_www.assetBundle.Unload(false);
        sign_www.Dispose();
        JMFUtils.signInMgr = new SignInManager();
        // Only the allSignDataLst list from the sign table is passed on, not the table object.
        JMFUtils.signInMgr.InitData(signdata.allSignDataLst);


        //玩家基础数据
        JMFUtils.UserMgr = new UserBaseDataManager();

        //内积
        JMFUtils.loginMgr = new LoginStateManager();
        JMFUtils.lsInfo = new LevelStatInfo();
        JMFUtils.lsMgr = new LevelStatManager();
        // The save is loaded and the first scene is opened only after every table and manager
        // above exists, so the scene starts with all data ready.
        JMFUtils.ahiveMgr.LoadSave();
        JMFUtils.LeveDataMgr.LoadScene("GameLoad");

    }

    //动态资源，在场景开始后加载
    public IEnumerator LoadPrivateAsset()
    {
        yield break;
    }

    //加载完毕后的方法
    public void InitPrivateObj()
    {
        // Instantiates a copy of each stored object. The list is left unchanged, so calling this
        // again creates more copies.
        foreach (UnityEngine.Object obj in privateAssetLst)
        {
            UnityEngine.Object.Instantiate(obj);
        }
    }

    //销毁时释放内存
    public void UnloadPrivateAsset()
    {
        // Walks backwards so RemoveAt never shifts an entry that has not been visited yet. Each
        // object is scheduled for destruction 0.1 seconds later but leaves the list at once.
        for (int i = privateAssetLst.Count - 1; i >= 0; i--)
        {
            Destroy(privateAssetLst[i], 0.1f);
            privateAssetLst.RemoveAt(i);
        }
    }

    void Update()
    {        
        if (this.internetcounter == 5000)
        {
            JMFUtils.internetstat = Application.internetReachability;
            // _lostConnecting latches when a check sees NotReachable. The next check that sees any
            // reachable state calls reLogin once and clears the latch. This relies on loginMgr,
            // which Start creates only after all bundles have loaded.
            if (!_lostConnecting && JMFUtils.internetstat == NetworkReachability.NotReachable)
            {
                _lostConnecting = true;
            }
            if (_lostConnecting && JMFUtils.internetstat != NetworkReachability.NotReachable)
            {
                JMFUtils.loginMgr.reLogin();
                _lostConnecting = false;
            }
            this.internetcounter = 100;
        }
        else
        {
            this.internetcounter--;
            if (this.internetcounter == 0)
            {
                this.internetcounter = 5000;
            }
        }

        //安卓机器Esc键回退
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // During a running game (gm exists and is not over), Escape opens the settings panel.
            // Otherwise it saves and calls the LTSDK exit.
            if((JMFUtils.gm != null && !JMFUtils.gm.isGameOver))
            {
                JMFUtils.settingUI.OpenPanel();
            }
            else
            {
                JMFUtils.ahiveMgr.SaveData();
                LTSDK.Instance.exit();
            }            
        }
        else if(Input.GetKeyDown(KeyCode.Home))
        {
            JMFUtils.ahiveMgr.SaveData();           
        }
    }

    void OnApplicationQuit()
    {   
        JMFUtils.ahiveMgr.SaveData();
       
    }


    void OnApplicationPause()
    {
    }
    static int confirmExit = 0;
}
