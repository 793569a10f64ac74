/*
 * Drives the login form's server list, and the answers to entering a server, through taps, drags
 * and keys sent to the host at screen pixels. It reads the form's private selectServer and
 * GameServers fields by reflection to see which server is chosen. LogIn takes each test past the
 * login button and the notice before any list tap, and Choose runs before the enter tap.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Script;
using UnityEngine;
using Xunit;

public class GameServerTests
{
    /// <summary>
    /// Logs in with the login button and closes the notice.
    /// </summary>
    static void LogIn(Device device)
    {
        Assert.True(device.WaitFor(() => device.LoginButtonShown));
        // 360, 996 is the middle of the login button's quad, which is drawn from 262, 956 at 196
        // by 80.
        device.Host.Run("tap 360 996");
        Assert.True(device.WaitFor(() => Loader.INS.FrmNotice.IsVisable));
        device.Host.Run("wait 1200");
        device.Host.Run("tap 360 966");
        Assert.True(device.WaitFor(() => !Loader.INS.FrmNotice.IsVisable));
    }

    static GameServer Chosen()
    {
        return Device.Field<GameServer>(Loader.INS.FrmLogin, "selectServer");
    }

    /// <summary>
    /// Opens the server list and taps the row of that index (the list is not scrolled).
    /// </summary>
    static void Choose(Device device, int index)
    {
        device.Host.Run("tap 360 700");
        // Rows are 70 pixels tall starting at y 670, and the tap hits the middle of one: index 1
        // gives 670 + 70 + 30 = 770.
        device.Host.Run("tap 360 " + (670 + 70 * index + 30));
        // Confirms that the tap picked the row it aimed at, by finding the chosen server's
        // position in GameServers.
        Assert.Equal(index, Device.Field<List<GameServer>>(Loader.INS.FrmLogin, "GameServers").IndexOf(Chosen()));
    }

    [Fact]
    public void TheChosenServerIsTheLastEnteredElseRecommendedElseNewElseFirst()
    {
        using (var device = new Device("baidu"))
        {
            Assert.True(device.WaitFor(() => device.LoginButtonShown));
            var form = Loader.INS.FrmLogin;
            GameServer first = new GameServer { GameZoneId = 1 }, fresh = new GameServer { GameZoneId = 2, Status = ServerStatus.New },
                recommended = new GameServer { GameZoneId = 3, Recommend = true }, entered = new GameServer { GameZoneId = 4 };
            // Only the entered server has zone id 4. The calls below drop the higher choices one
            // by one, so the pick falls from entered to recommended, then to Status New, then to
            // the first.
            PlayerPrefs.SetInt("lastloginserverid", 4);

            form.SetGameServer(new[] { first, fresh, recommended, entered });
            Assert.Same(entered, Chosen());
            form.SetGameServer(new[] { first, fresh, recommended });
            Assert.Same(recommended, Chosen());
            form.SetGameServer(new[] { first, fresh });
            Assert.Same(fresh, Chosen());
            form.SetGameServer(new[] { first });
            Assert.Same(first, Chosen());
        }
    }

    [Fact]
    public void TheListOpensScrollsAndATapPicks()
    {
        using (var device = new Device("baidu"))
        {
            LogIn(device);
            Assert.Equal("Dawn", Chosen().Name);
            var list = Device.Field<LDataListView>(Loader.INS.FrmLogin, "listServerList");

            device.Host.Run("tap 360 700");
            Assert.True(device.Shows(280, 622, 160, 30));       // 服务器列表, the list's title
            // Dragging up by 290 pixels scrolls the list. After a second of frames it has moved at
            // least one 70-pixel row.
            device.Host.Run("drag 360 990 360 700");
            device.Host.Run("wait 1000");
            Assert.True(list.OffsetY >= 70);
            var servers = Device.Field<List<GameServer>>(Loader.INS.FrmLogin, "GameServers");
            device.Host.Run("tap 360 705");

            // The tapped row follows from the scroll. With OffsetY 70, (705 - 670 + 70) / 70 = 1
            // by integer division, so servers[1] is chosen.
            Assert.Same(servers[(705 - 670 + list.OffsetY) / 70], Chosen());
            // The list closes after the pick: the chosen server's row shows and the list title
            // does not.
            Assert.True(device.Shows(140, 606, 440, 60));
            Assert.False(device.Shows(280, 622, 160, 30));
        }
    }

    [Fact]
    public void EnteringAnOpenServerEndsTheLoaderAndTheNextStartChoosesThatServer()
    {
        var folder = Path.Combine(Path.GetTempPath(), "device-" + System.Guid.NewGuid().ToString("N"));
        using (var device = new Device("baidu", persistentPath: folder))
        {
            LogIn(device);
            Choose(device, 1);
            device.Host.Run("tap 360 996");

            Assert.True(device.WaitForOutput("game: entered s2.game.example:9002"));
            // One more frame lets the loader's removal show, with no Loader on Main Camera and no
            // quads drawn.
            device.Host.RunFrame();
            Assert.Null(GameObject.Find("Main Camera").GetComponent<Loader>());
            Assert.Empty(Scene.Quads());
        }
        // The same persistent folder lets the second device start with what the first recorded, so
        // the server entered, Noon, is chosen again.
        using (var device = new Device("baidu", persistentPath: folder))
        {
            LogIn(device);
            Assert.Equal("Noon", Chosen().Name);
        }
        // Device does not delete a folder it was given, so the test removes it.
        Directory.Delete(folder, true);
    }

    [Fact]
    public void AnotherVersionShowsThePopupWhoseOkQuits()
    {
        using (var device = new Device("baidu"))
        {
            LogIn(device);
            // Entering row 4 brings up the popup. Its OK at 360, 786 quits, while the Loader stays
            // on Main Camera.
            Choose(device, 4);
            device.Host.Run("tap 360 996");

            Assert.True(device.WaitFor(() => Loader.INS.FrmPopup.IsVisable));
            device.Host.Run("wait 600");
            Assert.True(device.Shows(0, 400, 720, 480));
            Assert.False(Application.HasQuit);
            device.Host.Run("tap 360 786");

            Assert.True(device.WaitFor(() => Application.HasQuit));
            Assert.NotNull(GameObject.Find("Main Camera").GetComponent<Loader>());
        }
    }

    [Fact]
    public void AnyOtherAnswerShowsTheFloatingPrompt()
    {
        using (var device = new Device("baidu"))
        {
            LogIn(device);
            Choose(device, 3);
            device.Host.Run("tap 360 996");

            Assert.True(device.WaitFor(() => Loader.INS.FrmPrompt.IsVisable));
            // Entering row 3 shows the floating prompt with the server's message, hides the
            // loading form and keeps the Loader.
            Assert.Equal("the server is closed", Device.Field<LTextArea>(Loader.INS.FrmPrompt, "m_textArea").Text);
            Assert.True(device.WaitToShow(0, 552, 720, 12));
            Assert.False(Loader.INS.FrmLoading.IsVisable);
            Assert.NotNull(GameObject.Find("Main Camera").GetComponent<Loader>());
        }
    }

    [Fact]
    public void LogoffBringsTheLoginButtonBackAndANewLoginWorks()
    {
        using (var device = new Device("letv"))
        {
            LogIn(device);

            // 580, 78 lies inside the logoff button's quad at 520, 50, 120 by 56. Logging off
            // sends the BackToMain callback, brings the login button back and hides the logoff
            // button until the next login.
            device.Host.Run("tap 580 78");
            Assert.True(device.WaitForOutput("\"callbackType\":\"BackToMain\""));
            Assert.True(device.WaitFor(() => device.LoginButtonShown));
            Assert.False(device.Shows(520, 50, 120, 56));

            LogIn(device);
            Assert.True(device.Shows(520, 50, 120, 56));
        }
    }

    [Theory]
    [InlineData("baidu", "escape", false)]
    [InlineData("tencent", "f7", true)]
    [InlineData("letv", "escape", true)]
    [InlineData("loveplay", "f7", false)]
    [InlineData("anysdk", "escape", true)]
    public void BackAsksWithTheConfirmPopup(string channel, string key, bool ok)
    {
        using (var device = new Device(channel))
        {
            Assert.True(device.WaitForOutput("loader need download count"));
            // In these channels escape or f7 brings up the confirm popup. Its right button at 494,
            // 786 confirms and its left one at 194, 786 cancels.
            device.Host.Run("key " + key);
            Assert.True(device.WaitFor(() => Loader.INS.FrmPopup.IsVisable));
            device.Host.Run("wait 600");
            Assert.True(device.Shows(0, 400, 720, 480));

            device.Host.Run(ok ? "tap 494 786" : "tap 194 786");
            device.Host.Run("wait 600");

            // After Quit the host runs no more frames, so only a cancelled popup gets to close.
            Assert.Equal(ok, Application.HasQuit);
            Assert.Equal(ok, Loader.INS.FrmPopup.IsVisable);
        }
    }

    [Theory]
    [InlineData("qihu360")]
    [InlineData("fentevan")]
    [InlineData("uc")]
    public void BackLeavesTheExitToTheSdk(string channel)
    {
        using (var device = new Device(channel))
        {
            Assert.True(device.WaitForOutput("loader need download count"));
            // For these channels the back key opens no popup and does not quit, even after 600 ms
            // of frames.
            device.Host.Run("key escape");
            device.Host.Run("wait 600");

            Assert.False(Loader.INS.FrmPopup.IsVisable);
            Assert.False(Application.HasQuit);
        }
    }
}
