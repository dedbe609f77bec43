/// <summary>
/// A delegate for pushed SocketPackage data and an interface that receives HttpPackage replies.
/// </summary>
public delegate void NetPushCallback(SocketPackage package);

public interface IHttpCallback
{
    void OnHttpRespond(HttpPackage package);
}
