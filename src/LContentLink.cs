/// <summary>
/// Holds one content-list entry: a relative content path and its checksum string.
/// </summary>
public class LContentLink
{
    public LContentLink(string inculde, string checksum)
    {
        Inculde = inculde;
        Checksum = checksum;
    }

    public string Inculde { get; private set; }
    public string Checksum { get; private set; }
}
