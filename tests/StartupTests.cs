/*
 * Checks start-up and saving. Boot runs the entry scene until GameLoad, with the tables loaded,
 * the managers made and the local user's save open. Quit followed by Restart on the same folder
 * restores that save, SetCurSaveData switches between per-user saves, and mergeSaveData folds the
 * local user into an account once. Escape outside a level saves and calls the platform's exit.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class StartupTests
{
    [Fact]
    public void EntryPointLoadsTablesMakesManagersAndOpensTheSave()
    {
        TestGame.Boot();

        Assert.Equal("GameLoad", Application.loadedLevelName);
        Assert.Equal("锤子", JMFUtils.propDataMgr.GetPropInfoFromID(5).name);
        Assert.Equal(PropType.hammer, JMFUtils.propDataMgr.GetPropInfoFromID(5).type);
        Assert.Equal(3, JMFUtils.LeveDataMgr.GetLevelInfoFromID(2).canbuyItemLst.Count);
        Assert.Equal("2", JMFUtils.LeveDataMgr.GetConditionFromID("2").levelID);
        Assert.Equal(111, JMFUtils.shopDataMgr.GetShopInfoFromID(111).id);
        Assert.Equal("4", JMFUtils.signInMgr.GetSignData(6).type);
        // No save yet: the local user "999999" with a new profile.
        Assert.Equal("999999", JMFUtils.loginMgr.preUserId);
        // A new profile starts at level 1 with 5 vigor.
        Assert.Equal(1, JMFUtils.UserMgr.curLevelId);
        Assert.Equal(5, JMFUtils.UserMgr.vigorNum);
        Assert.True(SettingDataManager.GetInstance().GetSettingData().soundstate);
        Assert.NotNull(JMFUtils.audioScript);
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void QuittingSavesAndTheNextRunRestoresTheUser()
    {
        TestGame.Boot();
        JMFUtils.UserMgr.goldCoin = 321;
        JMFUtils.propDataMgr.SetProp(5, 2, false);
        JMFUtils.LeveDataMgr.setScoreSaveData(new System.Collections.Generic.List<userScore> { new userScore { LevelID = 1, scoreNum = 900, starNum = 2 } });
        // Quit writes the save; Restart then begins a second run on the same folder.
        Application.Quit();

        TestGame.Restart();

        Assert.Equal(321, JMFUtils.UserMgr.goldCoin);
        Assert.Equal(2, JMFUtils.propDataMgr.GetPropNumFromID(5));
        Assert.Equal(900, JMFUtils.LeveDataMgr.GetScoreInfoFromId(1).scoreNum);
    }

    [Fact]
    public void EachUserHasItsOwnSave()
    {
        TestGame.Boot();
        // 20001 is saved before switching, 20002 starts empty under its own id, and switching back
        // restores 50 gold.
        JMFUtils.ahiveMgr.SetCurSaveData("20001");
        JMFUtils.UserMgr.goldCoin = 50;
        JMFUtils.ahiveMgr.SaveData();

        JMFUtils.ahiveMgr.SetCurSaveData("20002");
        Assert.Equal(0, JMFUtils.UserMgr.goldCoin);
        Assert.Equal("20002", JMFUtils.UserMgr.id);

        JMFUtils.ahiveMgr.SetCurSaveData("20001");
        Assert.Equal(50, JMFUtils.UserMgr.goldCoin);
    }

    [Fact]
    public void TheLocalUsersProgressMergesIntoTheAccountOnce()
    {
        TestGame.Boot();
        JMFUtils.UserMgr.curLevelId = 6;
        JMFUtils.UserMgr.goldCoin = 40;
        JMFUtils.propDataMgr.SetProp(7, 3, false);
        JMFUtils.ahiveMgr.SaveData();
        JMFUtils.ahiveMgr.SetCurSaveData("30001");
        JMFUtils.UserMgr.curLevelId = 3;
        JMFUtils.UserMgr.goldCoin = 10;
        JMFUtils.propDataMgr.SetProp(7, 1, false);
        JMFUtils.ahiveMgr.SaveData();

        // Merging twice still counts once: level 6 from the local save, gold 40 + 10 = 50, prop 7
        // at 3 + 1 = 4, and the local user's save file is gone.
        JMFUtils.ahiveMgr.mergeSaveData("30001");
        JMFUtils.ahiveMgr.mergeSaveData("30001");

        JMFUtils.ahiveMgr.SetCurSaveData("30001");
        Assert.Equal(6, JMFUtils.UserMgr.curLevelId);
        Assert.Equal(50, JMFUtils.UserMgr.goldCoin);
        Assert.Equal(4, JMFUtils.propDataMgr.GetPropNumFromID(7));
        Assert.False(File.Exists(Path.Combine(Application.persistentDataPath, "save", "user_999999.json")));
    }

    [Fact]
    public void EscapeOutsideALevelSavesAndAsksTheActivityToExit()
    {
        TestGame.Boot();
        JMFUtils.UserMgr.goldCoin = 12;
        // With Escape held outside a level, the first recorded platform call is exitGame and the
        // local save file holds the new gold.
        Input.SetKey(KeyCode.Escape, true);
        Player.RunFrames(2);

        Assert.Equal("exitGame", AndroidJavaObject.Calls[0].Method);
        Assert.Contains("\"goldCoin\": 12", File.ReadAllText(Path.Combine(Application.persistentDataPath, "save", "user_999999.json")));
    }
}
