/// <summary>
/// 包头: the head of a server reply, as DefaultHeadFormater reads it.
/// </summary>
public class PackageHead
{
    public int StatusCode { get; set; }

    public int MsgId { get; set; }

    public string Description { get; set; }

    public int ActionId { get; set; }

    public string StrTime { get; set; }
}
