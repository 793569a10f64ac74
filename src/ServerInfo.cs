/// <summary>
/// 服务器信息: where the resources and the servers are, and the channel the client runs under.
/// </summary>
public class ServerInfo
{
    public string ResourceAddress { get; set; }

    public string ChannelId { get; set; }

    public string ServerHost { get; set; }

    public int ServerPort { get; set; }
}
