using UnityEngine;
using System;
using JalriRo.Network;

/// <summary>
/// One HTTP request and its outcome: the action, and either the reply's reader or the error code.
/// </summary>
public class HttpPackage : NetPackage
{
}

internal enum ErrorCode
{
    /// <summary>
    /// Success is 0 and every failure is negative.
    /// </summary>
    Success = 0,
    ConnectError = -1,
    TimeOutError = -2,
}

public enum NetworkType
{
    Http,
    Socket,
}

[Serializable]
public enum LoginType
{
    none = 0,
    tourist = 1,
    QQLogin = 2,
}

public enum TipType
{
    normal,
    onlyString,
    autodispear,
}
