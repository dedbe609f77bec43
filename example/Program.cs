// Does Unity's part and no more: places the entry scene's objects, runs the frame loop, and places the
// login scene's objects; the player's only act is pressing the login button
// (wired as the scene wires it: its target is the StartMain object, its method GameStartMainUI.LoginClick).
using System;
using UnityEngine;

static class Program
{
    static void Main()
    {
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_SERVER")))
        {
            Environment.SetEnvironmentVariable("GAME_SERVER", "127.0.0.1:10002");
        }
        tk2dUIItem loginButton = null;
        Player.SceneLoader = scene =>
        {
            Console.WriteLine("[host] scene " + scene);
            if (scene == "GameLoad")
            {
                new GameObject("Login1");
                GameObject login2 = new GameObject("Login2");
                GameObject login = new GameObject("Login");
                login.transform.parent = login2.transform;
                login.AddComponent<tk2dSprite>();
                loginButton = login.AddComponent<tk2dUIItem>();
                loginButton.SendMessageTarget = new GameObject("StartMain");
                loginButton.SendMessageOnClickMethodName = "LoginClick";
                loginButton.SendMessageTarget.AddComponent<GameStartMainUI>();
            }
        };

        GameObject entry = new GameObject("AssetsDataLoad");
        entry.AddComponent<AssetsDataLoad>();
        entry.AddComponent<AudioScript>();
        Player.RunUntil(() => Application.loadedLevelName == "GameLoad");
        Console.WriteLine("[host] tables loaded: " + JMFUtils.shopDataMgr.GetShopData(1).Count + " shop items in the prop tab");
        Console.WriteLine("[host] save opened for user " + JMFUtils.ahiveMgr.curUserId + " (last login: " + JMFUtils.loginMgr.preLoginType + ")");

        Player.RunFrames(2);
        Console.WriteLine("[host] pressing the login button");
        loginButton.Click();
        string menu = JMFUtils.LeveDataMgr.menuLevelName;
        bool entered = Player.RunUntil(() => Application.loadedLevelName == menu, 20000);
        Console.WriteLine(entered ? "[host] in the menu as user " + JMFUtils.loginMgr.curUserID + ", save kept under " + JMFUtils.ahiveMgr.curUserId
                                  : "[host] login did not reach the menu");
        Player.RunFrames(50);
        Application.Quit();
    }
}
