/*
 * Logs in on each channel and checks the login form, the notice and the request the login sent. It
 * also covers the error paths: an empty account, a stopped server and a Tencent account change. A
 * channel given login button x 0 logs in without a tap.
 */
using UnityEngine;
using Xunit;

public class LoginTests
{
    /// <summary>
    /// The login form's welcome line.
    /// </summary>
    static string Welcome()
    {
        return Device.Field<LCenterTextArea>(Loader.INS.FrmLogin, "txtLoginAccountName").Text;
    }

    static bool NoticeShown(Device device)
    {
        return device.Shows(0, -70, 720, 1150);
    }

    [Theory]
    [InlineData("baidu", 360)]
    [InlineData("qihu360", 360)]
    [InlineData("tencent", 178)]
    [InlineData("tencent", 542)]
    [InlineData("letv", 360)]
    [InlineData("loveplay", 360)]
    [InlineData("fentevan", 360)]
    [InlineData("anysdk", 360)]
    [InlineData("uc", 0)]
    [InlineData("lj", 0)]
    public void LoginShowsTheServerListTheWelcomeNameAndTheNotice(string channel, int loginButtonX)
    {
        using (var device = new Device(channel, "ann"))
        {
            Assert.True(device.WaitForOutput("loader need download count"));
            if (loginButtonX != 0)
            {
                // The button is 196 wide and centred on loginButtonX, so 178 gives a quad at 80
                // and 542 gives one at 444. Tencent shows both buttons.
                Assert.True(device.WaitToShow(loginButtonX - 98, 956, 196, 80));
                device.Host.Run("tap " + loginButtonX + " 996");
            }

            Assert.True(device.WaitFor(() => NoticeShown(device)));
            device.Host.Run("wait 1000");
            // The notice is still drawn after a second of frames, so it does not close by itself.
            Assert.True(NoticeShown(device));
            Assert.Equal("Welcome back, ann", Welcome());
            Assert.True(device.Shows(520, 50, 120, 56));        // 注销
            Assert.True(device.Shows(140, 606, 440, 60));       // the chosen server
            // The login request went over TLS, and no toast showed its query.
            Assert.Matches(@"server: GET https://[^ ]+\.aspx\?[^ ]+ 200", device.Output);
            Assert.DoesNotMatch(@"toast: [^\n]*\.aspx\?", device.Output);
            if (channel == "tencent")
                Assert.Contains("platformType=" + (loginButtonX < 360 ? 1 : 2), device.Output);
            if (channel == "fentevan")
            {
                Assert.Contains("toast: init succeeded", device.Output);
                Assert.DoesNotContain("InvalidCastException", device.Output);
            }

            device.Host.Run("tap 360 966");
            Assert.True(device.WaitFor(() => !Loader.INS.FrmNotice.IsVisable));
            // One more frame runs so that the last frame's quads no longer include the notice.
            device.Host.RunFrame();
            Assert.False(NoticeShown(device));
        }
    }

    [Fact]
    public void AnEmptySdkAccountGivesTheErrorToastAndTheLoginButtonBack()
    {
        using (var device = new Device("uc", ""))
        {
            // An empty SDK_ACCOUNT fails the login with code -1. The form goes back to the login
            // button with the loading form hidden.
            Assert.True(device.WaitForOutput("toast: Failed login, code=-1"));
            Assert.True(device.WaitFor(() => device.LoginButtonShown));
            Assert.False(Loader.INS.FrmLoading.IsVisable);
        }
    }

    [Fact]
    public void AStoppedServerGivesTheErrorToastAndTheLoginButtonBack()
    {
        // A server of its own, so that stopping it leaves running the shared server that other
        // devices use.
        var server = new ProxyServer(0, Device.DataFolder);
        server.Start();
        using (var device = new Device("qihu360", server: server))
        {
            Assert.True(device.WaitFor(() => device.LoginButtonShown));
            // Stopped after start-up, so only the login request meets the closed port, which is
            // logged as an error and shown as a toast.
            server.Stop();

            device.Host.Run("tap 360 996");

            Assert.True(device.WaitForOutput("error: Connection refused"));
            Assert.True(device.WaitForOutput("toast: Connection refused"));
            Assert.True(device.LoginButtonShown);
            Assert.False(device.Shows(520, 50, 120, 56));
        }
    }

    [Fact]
    public void TencentAccountChangeLogsInAsTheNewAccount()
    {
        using (var device = new Device("tencent", "ann"))
        {
            Assert.True(device.WaitToShow(80, 956, 196, 80));
            device.Host.Run("tap 178 996");
            Assert.True(device.WaitFor(() => Welcome() == "Welcome back, ann"));

            // Sends the ChangeAccount callback straight to the device object, with openid bob
            // inside the escaped data string.
            PlayerLoop.UnitySendMessage(JavaSide.Device.ObjectName, "OnTencentCallback",
                "{\"callbackType\":\"ChangeAccount\",\"code\":1,\"data\":\"{\\\"openid\\\":\\\"bob\\\",\\\"openkey\\\":\\\"k\\\",\\\"userip\\\":\\\"127.0.0.1\\\",\\\"platformType\\\":1,\\\"mid\\\":\\\"7\\\"}\"}");

            Assert.True(device.WaitFor(() => Welcome() == "Welcome back, bob"));
        }
    }
}
