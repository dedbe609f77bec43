using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using JalriRo.Network;

/// <summary>
/// 网络请求: posts each action to the game server over HTTP and hands the reply, read into an
/// ActionResult, to the caller's callback a few frames later. One request is on the wire at a time;
/// the others wait their turn, so replies come back in the order sent. On a failure the callback gets null
/// after JMFUtils.transAtionBack got the code: -1 no connection, -2 no reply within TimeOut seconds,
/// else the server's status (10001: session lost).
/// </summary>
public class Net : MonoBehaviour, IHttpCallback
{
    private static Net s_instance;

    public float TimeOut = 30f;

    private IHeadFormater headFormater = new DefaultHeadFormater();

    private readonly Queue<IEnumerator> waiting = new Queue<IEnumerator>();

    public static Net Instance
    {
        get
        {
            if (s_instance == null)
            {
                GameObject go = new GameObject("Net");
                DontDestroyOnLoad(go);
                s_instance = go.AddComponent<Net>();
            }
            return s_instance;
        }
    }

    /// <summary>
    /// showLoading: the game has no loading view to show.
    /// </summary>
    public void Send(int actionId, Action<ActionResult> callback, ActionParam param = null, bool showLoading = false)
    {
        Debug.Log("Net.Send " + actionId);
        HttpPackage package = new HttpPackage();
        package.ActionId = actionId;
        package.Action = new GameAction(actionId, callback);
        waiting.Enqueue(Request(package, package.Action.Send(param)));
        if (waiting.Count == 1) StartCoroutine(waiting.Peek());
    }

    private IEnumerator Request(HttpPackage package, byte[] data)
    {
        float start = Time.realtimeSinceStartup;
        WWW www = new WWW(NetWriter.GetUrl(), data);
        while (!www.isDone)
        {
            if (Time.realtimeSinceStartup - start > TimeOut)
            {
                package.IsOverTime = true;
                package.ErrorCode = (int)ErrorCode.TimeOutError;
                www.Dispose();
                break;
            }
            yield return null;
        }
        if (!package.IsOverTime)
        {
            PackageHead head;
            byte[] body;
            if (!string.IsNullOrEmpty(www.error) || !headFormater.TryParse(www.bytes, out head, out body))
            {
                package.ErrorCode = (int)ErrorCode.ConnectError;
                package.ErrorMsg = www.error;
            }
            else if (head.StatusCode != (int)ErrorCode.Success)
            {
                package.ErrorCode = head.StatusCode;
                package.ErrorMsg = head.Description;
            }
            else
            {
                package.Reader = new NetReader(body);
            }
        }
        waiting.Dequeue();
        if (waiting.Count > 0) StartCoroutine(waiting.Peek());
        OnHttpRespond(package);
    }

    public void OnHttpRespond(HttpPackage package)
    {
        ActionResult result = null;
        if (package.ErrorCode == (int)ErrorCode.Success)
        {
            result = package.Action.Decode(package.Reader);
        }
        else
        {
            Debug.Log("action " + package.ActionId + " failed: " + package.ErrorCode + " " + package.ErrorMsg);
            if (JMFUtils.transAtionBack != null)
            {
                JMFUtils.transAtionBack(package.ErrorCode);
            }
        }
        package.Action.Callback(result);
    }
}
