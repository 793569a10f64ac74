/*
 * Follows a start from deploying and downloading to the login button, and its paths around a
 * splash and failed downloads. A first start on an empty persistent folder copies and writes files
 * that a second start on the same folder finds current, so those two devices run in that order.
 * ServerWithout gives a test its own server whose data lacks one file.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

public class StartTests
{
    /// <summary>
    /// Runs frames until the login button shows; returns every progress message the login form
    /// showed on the way.
    /// </summary>
    static List<string> ReachLoginButton(Device device)
    {
        var messages = new List<string>();
        Assert.True(device.WaitFor(() =>
        {
            // Loader.INS may still be null, or have no login form, in the early frames, so each is
            // checked before the private message field is read.
            var form = Loader.INS == null ? null : Loader.INS.FrmLogin;
            var message = form == null ? null : Device.Field<string>(form, "message");
            // Keeps each distinct message once, in the order first seen.
            if (message != null && !messages.Contains(message))
                messages.Add(message);
            return device.LoginButtonShown;
        }));
        return messages;
    }

    [Fact]
    public void FirstStartDeploysDownloadsAndReachesTheLoginButtonAndTheNextStartDoesNeither()
    {
        var folder = Path.Combine(Path.GetTempPath(), "device-" + System.Guid.NewGuid().ToString("N"));
        using (var device = new Device("baidu", persistentPath: folder))
        {
            var messages = ReachLoginButton(device);

            // A fresh folder gets 10 copied files and 4 downloaded ones, and the progress count
            // runs from 1/4 to 4/4.
            Assert.Equal(10, Regex.Matches(device.Output, "copy done ").Count);
            Assert.Equal(4, Regex.Matches(device.Output, "write done ").Count);
            Assert.Contains("server: GET https://resources.example/android_hd/program/AdvGame.dll 200", device.Output);
            Assert.Contains("loader need download count 4", device.Output);
            Assert.Equal(new[] { "正在下载最新的程序包", "正在更新资源 1/4" }, messages.GetRange(0, 2));
            Assert.Contains("正在更新资源 4/4", messages);
            // The downloaded resource lands under dalvatra/ADV_TEST in the persistent folder.
            Assert.True(File.Exists(Path.Combine(folder, "dalvatra/ADV_TEST/resources/images/icon/texture_0.pvr")));
        }

        using (var device = new Device("baidu", persistentPath: folder))
        {
            var messages = ReachLoginButton(device);

            Assert.DoesNotContain("copy done", device.Output);
            Assert.DoesNotContain("write done", device.Output);
            // The second start compares 1.0.0 with 1.0.0, downloads nothing and shows only the
            // loading message.
            Assert.Contains("the same version  1.0.0 | 1.0.0", device.Output);
            Assert.Contains("loader need download count 0", device.Output);
            Assert.Equal(new[] { "正在加载程序" }, messages);
        }
        // The folder was passed in, so neither device deletes it.
        Directory.Delete(folder, true);
    }

    [Fact]
    public void SplashHoldsTheProgramRequestBackForItsCountdown()
    {
        using (var device = new Device("baidu", splash: true))
        {
            Assert.True(device.WaitForOutput("enter copy resource callback"));
            // The program version request waits for the splash: it is absent when copying ends and
            // still absent 400 ms later. The Splash object is gone by the time the login button
            // shows.
            Assert.DoesNotContain("request new program version", device.Output);
            Assert.NotNull(UnityEngine.GameObject.Find("Splash"));

            device.Host.Run("wait 400");
            Assert.DoesNotContain("request new program version", device.Output);

            Assert.True(device.WaitFor(() => device.LoginButtonShown));
            Assert.Null(UnityEngine.GameObject.Find("Splash"));
        }
    }

    /// <summary>
    /// A server stand-in of its own, serving a copy of the data folder that lacks the file given.
    /// </summary>
    static ProxyServer ServerWithout(string missing, out string data)
    {
        data = Path.Combine(Path.GetTempPath(), "data-" + System.Guid.NewGuid().ToString("N"));
        foreach (var file in Directory.GetFiles(Device.DataFolder, "*", SearchOption.AllDirectories))
        {
            // Keeps each file's path relative to the data folder, so the copy has the same layout
            // with one file deleted.
            var copy = Path.Combine(data, Path.GetRelativePath(Device.DataFolder, file));
            Directory.CreateDirectory(Path.GetDirectoryName(copy));
            File.Copy(file, copy);
        }
        File.Delete(Path.Combine(data, missing));
        // Port 0, as for Device's shared server. Device takes the port for http_proxy from Port.
        var server = new ProxyServer(0, data);
        server.Start();
        return server;
    }

    [Fact]
    public void AMissingProgramFileGivesTheToastAndTheNetworkPrompt()
    {
        string data;
        var server = ServerWithout("android_hd/program/Adventure.Client.dll", out data);

        using (var device = new Device("baidu", server: server))
        {
            // Without the program file the start stops with the network toast and the floating
            // prompt, and never reaches the login button.
            Assert.True(device.WaitForOutput("toast: The network is unavailable; please check it."));
            // The floating prompt: its backdrop and its tip image.
            Assert.True(device.WaitToShow(0, 552, 720, 12));
            Assert.False(device.LoginButtonShown);
        }
        server.Stop();
        Directory.Delete(data, true);
    }

    [Fact]
    public void AContentFileThatFailsToDownloadIsNeitherWrittenNorRecorded()
    {
        string data;
        var server = ServerWithout("android_hd/resources/data/gamedata.txt", out data);

        using (var device = new Device("baidu", server: server))
        {
            // A content file that fails to download does not stop the start, and the login button
            // still shows.
            ReachLoginButton(device);

            var local = Path.Combine(device.PersistentPath, "dalvatra/ADV_TEST/");
            Assert.False(File.Exists(local + "resources/data/gamedata.txt"));
            var contentList = File.ReadAllText(local + "contentlist.txt");
            // The failed file is left out of the recorded content list while the downloaded
            // texture is listed, and the 404 is logged.
            Assert.DoesNotContain("gamedata.txt", contentList);
            Assert.Contains("resources/images/icon/texture_0.pvr", contentList);
            Assert.Contains("down https://resources.example/android_hd/resources/data/gamedata.txt fail. 404 Not Found", device.Output);
        }
        server.Stop();
        Directory.Delete(data, true);
    }
}
