/*
 * One game server from the login reply, built by GameServerStatus.FromXmlString from a GameServer
 * element's attributes, with Status cast from its number.
 */
namespace Assets.Script
{
    /// <summary>
    /// 游戏服务器
    /// </summary>
    public class GameServer
    {
        public string Name { get; set; }

        /// <summary>
        /// 该服务器上的角色名
        /// </summary>
        public string CharacterName { get; set; }

        public ServerStatus Status { get; set; }

        public string Host { get; set; }

        public int Port { get; set; }

        public int GameZoneId { get; set; }

        /// <summary>
        /// 推荐服务器
        /// </summary>
        public bool Recommend { get; set; }
    }
}
