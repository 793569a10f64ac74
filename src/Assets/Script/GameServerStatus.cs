/*
 * The login server's reply, in this form:
 * <GameServerStatus>
 *   <Error/> <NickName/> <LoginTakon/> <Version/> <Notice/> <PlatformAccountId/>
 *   <GameServer Name="" CharacterName="" Status="0" Host="" Port="0" GameZoneId="0" Recommend="false"/> ...
 * </GameServerStatus>
 * Status is the number of a ServerStatus; an Error that is not empty means the login failed.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Assets.Script
{
    /// <summary>
    /// 登录结果
    /// </summary>
    public class GameServerStatus
    {
        public string Error { get; set; }

        public string NickName { get; set; }

        /// <summary>
        /// 进入游戏服务器的令牌
        /// </summary>
        public string LoginTakon { get; set; }

        public string Version { get; set; }

        /// <summary>
        /// 公告
        /// </summary>
        public string Notice { get; set; }

        public string PlatformAccountId { get; set; }

        public List<GameServer> GameServers { get; set; }

        public static GameServerStatus FromXmlString(string xml)
        {
            var root = XElement.Parse(xml);
            return new GameServerStatus
            {
                Error = root.GetString("Error"),
                NickName = root.GetString("NickName"),
                LoginTakon = root.GetString("LoginTakon"),
                Version = root.GetString("Version"),
                Notice = root.GetString("Notice"),
                PlatformAccountId = root.GetString("PlatformAccountId"),
                GameServers = root.Elements("GameServer").Select(o => new GameServer
                {
                    Name = o.GetAttrString("Name"),
                    CharacterName = o.GetAttrString("CharacterName"),
                    Status = (ServerStatus)o.GetAttrInt("Status"),
                    Host = o.GetAttrString("Host"),
                    Port = o.GetAttrInt("Port"),
                    GameZoneId = o.GetAttrInt("GameZoneId"),
                    Recommend = o.GetAttrBool("Recommend"),
                }).ToList(),
            };
        }
    }
}
