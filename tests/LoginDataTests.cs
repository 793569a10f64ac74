/*
 * Checks how the login reply XML becomes GameServerStatus and its GameServers, and how LLang
 * translates.
 */
using Assets.Script;
using Xunit;

public class LoginDataTests
{
    [Fact]
    public void FromXmlStringReadsTheLoginReply()
    {
        var status = GameServerStatus.FromXmlString(
            "<GameServerStatus><Error/><NickName>player</NickName><LoginTakon>t1</LoginTakon><Version>1.2</Version>" +
            "<Notice>hello</Notice><PlatformAccountId>42</PlatformAccountId>" +
            "<GameServer Name=\"One\" Status=\"2\" Host=\"s1.example\" Port=\"9001\" GameZoneId=\"1\" Recommend=\"true\"/>" +
            "<GameServer Name=\"Two\" CharacterName=\"hero\" Status=\"3\" Host=\"s2.example\" Port=\"9002\" GameZoneId=\"2\"/>" +
            "</GameServerStatus>");

        // An empty Error element reads as an empty string, not null.
        Assert.Equal("", status.Error);
        Assert.Equal(new[] { "player", "t1", "1.2", "hello", "42" },
            new[] { status.NickName, status.LoginTakon, status.Version, status.Notice, status.PlatformAccountId });
        Assert.Equal(2, status.GameServers.Count);
        var first = status.GameServers[0];
        // Status 2 reads as ServerStatus.New and 3 as Close. A GameServer without CharacterName
        // gets an empty string, and one without Recommend gets false.
        Assert.Equal(("One", ServerStatus.New, "s1.example", 9001, 1, true, ""),
            (first.Name, first.Status, first.Host, first.Port, first.GameZoneId, first.Recommend, first.CharacterName));
        Assert.Equal((ServerStatus.Close, false, "hero"),
            (status.GameServers[1].Status, status.GameServers[1].Recommend, status.GameServers[1].CharacterName));
    }

    [Fact]
    public void FromXmlStringCarriesTheError()
    {
        var status = GameServerStatus.FromXmlString("<GameServerStatus><Error>no account</Error></GameServerStatus>");

        Assert.Equal("no account", status.Error);
        // With only Error present, the server list is empty, not null.
        Assert.Empty(status.GameServers);
    }

    [Fact]
    public void LangTranslatesKnownTextsAndKeepsOthers()
    {
        LLang.InitLangString("<lang><item key=\"欢迎 {0} 归来\">Welcome back, {0}</item></lang>");

        // A key found in the loaded XML is translated before its {0} is filled. Text with no entry
        // comes back unchanged.
        Assert.Equal("Welcome back, ann", LLang.TransFormat("欢迎 {0} 归来", "ann"));
        Assert.Equal("选择服务器", LLang.Trans("选择服务器"));
    }
}
