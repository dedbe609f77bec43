using System.Collections.Generic;

/// <summary>
/// 返回结果: the named values of one reply (int, string, DateTime, ActionResult[] for a list of records).
/// </summary>
public class ActionResult : Dictionary<string, object>
{
    /// <summary>
    /// The value under name, or the type's default when the reply has no such value.
    /// </summary>
    public T Get<T>(string name)
    {
        object value;
        if (!TryGetValue(name, out value))
        {
            return default(T);
        }
        return (T)value;
    }
}
