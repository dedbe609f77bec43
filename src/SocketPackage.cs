using JalriRo.Network;

/// <summary>
/// A package pushed over a socket connection (NetPushCallback); the game talks HTTP only.
/// </summary>
public class SocketPackage : NetPackage
{
}
