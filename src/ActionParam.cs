using System.Collections.Generic;

/// <summary>
/// 请求参数: the named fields of one request, sent with the action's standard fields.
/// </summary>
public class ActionParam : Dictionary<string, object>
{
}
