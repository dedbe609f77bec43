using UnityEngine;
using System;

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
