/*
 * Drives the content and loader calls of a started game through Device. Each test first waits for
 * the login button, so the start-up downloads are done, and then checks what the calls return and
 * what they print. Animations are checked by running frames with the host's wait command or
 * WaitFor and then reading the forms' offset, opacity and scale.
 */
using System;
using Xunit;

public class ContentApiTests
{
    /// <summary>
    /// Returns the device still open. Each caller disposes it with using, which restores the
    /// console and removes the temporary persistent folder.
    /// </summary>
    static Device Started(string channel = "baidu")
    {
        var device = new Device(channel);
        Assert.True(device.WaitFor(() => device.LoginButtonShown));
        return device;
    }

    [Fact]
    public void TheGameLoadsIconsRootsAndTextsOfTheContentItUpdated()
    {
        using (var device = Started())
        {
            bool loaded = false;
            int progressCount = 0;
            // The progress callback keeps only the last count it gets, so the assertion below
            // shows that the final report counted 1. Any error callback fails the test.
            LContent.LoadContents(() => loaded = true, (index, count) => progressCount = count, error => Assert.Fail(error));
            Assert.True(device.WaitFor(() => loaded));
            Assert.Equal(1, progressCount);
            Assert.Equal(new[] { 64, 32, 128 },
                new[] { LContent.LoadIcon(1).Width, LContent.LoadIcon(1, LIconType.Samll).Width, LContent.LoadIcon(1, LIconType.Large).Height });
            // Icon 1 is served in all three sizes, but asking for icon 2 throws
            // NotSupportedException.
            Assert.Throws<NotSupportedException>(() => LContent.LoadIcon(2));

            Assert.True(LContent.LoadRoot("resources/images/icon"));
            Assert.Equal(256, LContent.LoadTexture("resources/images/icon/texture_0.pvr").Width);
            LContent.UnloadRoot("resources/images/icon");
            // The texture was loaded by its .pvr name, yet the unload message names
            // texture_0.apvr, so the check looks for that path.
            Assert.Contains("unload: resources/images/icon/texture_0.apvr", device.Output);

            Assert.StartsWith("Items, monsters", LContent.LoadText("resources/data/gamedata.txt"));
            LContent.UnLoad("resources/data/gamedata.txt");
            Assert.Contains("unload: resources/data/gamedata.txt", device.Output);
            LContent.LoadDefaultFont();
            Assert.NotNull(LContent.LoadFontImage('A'));
            // The one known SendMessage warning is cut out first, so any other line starting with
            // error: fails the test.
            Assert.DoesNotContain("error:", device.Output.Replace("error: SendMessage setMessage has no receiver!", ""));
        }
    }

    [Fact]
    public void TheNoticeIsDownloadedOnceThenReadFromTheDevice()
    {
        using (var device = Started())
        {
            string content = null, version = null;
            // On a fresh persistent folder the first request downloads the notice, as enter
            // download notice in the output shows. It hands the text and version 1 to the
            // callback.
            LContent.RequestUpdateNotice((ok, c, v) => { content = c; version = v; }, error => Assert.Fail(error));
            Assert.True(device.WaitFor(() => content != null));
            Assert.Contains("enter download notice", device.Output);
            Assert.StartsWith("Welcome to the test servers.", content);
            Assert.Equal("1", version);

            // Content is reset so that the wait below ends only on the second callback. That
            // request finds version 1 on both sides and logs it as 1 | 1.
            content = null;
            LContent.RequestUpdateNotice((ok, c, v) => content = c, error => Assert.Fail(error));
            Assert.True(device.WaitFor(() => content != null));
            Assert.Contains("the same notice version  1 | 1", device.Output);
        }
    }

    [Fact]
    public void LoaderToastsAndReadsManifestData()
    {
        using (var device = Started())
        {
            // GAME_CHANNEL is set in the process environment, and getManifestData returns that
            // value and logs the key and value.
            Environment.SetEnvironmentVariable("GAME_CHANNEL", "qihu");
            Loader.ShowAndroidToast("hello");

            Assert.Equal("qihu", Loader.INS.getManifestData("GAME_CHANNEL"));
            Assert.Contains("toast: hello", device.Output);
            Assert.Contains("The key is:GAME_CHANNEL The value is:qihu", device.Output);
        }
    }

    [Fact]
    public void LoaderMovesFormsInAndOut()
    {
        using (var device = Started())
        {
            var form = Loader.INS.FrmPrompt;
            form.SetMessage("x");

            Loader.ChangeView(null, form);
            Assert.True(form.IsVisable);
            device.Host.Run("wait 200");
            // After 200 ms of frames the form is partway through its slide, with OffsetY between 1
            // and 99. It settles at OffsetY 0 and full opacity.
            Assert.InRange(form.OffsetY, 1, 99);
            Assert.True(device.WaitFor(() => form.OffsetY == 0 && form.Opacity == 1));
            Loader.ChangeView(form, null);
            Assert.True(device.WaitFor(() => !form.IsVisable));

            var popup = Loader.INS.FrmPopup;
            Loader.TopIn(300, popup);
            Assert.Equal(0, popup.Scale);
            Assert.True(device.WaitFor(() => popup.Scale == 1));
            Loader.TopOut(300, popup);
            Assert.True(device.WaitFor(() => !popup.IsVisable));

            var notice = Loader.INS.FrmNotice;
            notice.IsVisable = true;
            Loader.TopIn2(0, notice);
            device.Host.Run("wait 300");
            // TopIn2 brings the notice down from above, so 300 ms in its OffsetY is still
            // negative.
            Assert.True(notice.OffsetY < 0);
            Assert.True(device.WaitFor(() => notice.OffsetY == 0 && notice.Opacity == 1));
            Loader.TopOut2(0, notice);
            Assert.True(device.WaitFor(() => !notice.IsVisable));
        }
    }
}
