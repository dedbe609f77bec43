using JalriRo.Network;

/// <summary>
/// One HTTP request and its outcome: the action, and either the reply's reader or the error code.
/// </summary>
public class HttpPackage : NetPackage
{
}
