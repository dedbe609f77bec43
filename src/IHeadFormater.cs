/// <summary>
/// Splits a raw buffer into a PackageHead and the remaining body bytes, and builds heartbeat data.
/// </summary>
public interface IHeadFormater
{
    /// <summary>
    /// 解析二进制数据头
    /// </summary>
    /// <param name="data"></param>
    /// <param name="head"></param>
    /// <param name="bodyBytes"></param>
    /// <returns></returns>
    bool TryParse(byte[] data, out PackageHead head, out byte[] bodyBytes);

    /// <summary>
    /// 创建心跳包
    /// </summary>
    /// <returns></returns>
    byte[] BuildHearbeatPackage();
}
