/*
 * Runs the login screen through three states held in Status. In Loading it shows a progress bar
 * fed by SetData. In WaitPlatformLogin it shows the account box and the platform login buttons,
 * and in WaitEnterGame the chosen game server, a scrollable server list and the enter button.
 * DownloadFinish leaves Loading, subscribes OnLoginResult to the login proxy and schedules an
 * automatic login; a successful result fills GameServers through SetGameServer and switches to
 * WaitEnterGame. Entering a game saves the server's zone id in PlayerPrefs and calls
 * EnterServerFunc by reflection, while nested particle classes animate drifting dots and comets
 * behind the UI.
 */
using Assets.Script;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

class LFrmLogin : LFrmBase
{
    /// <summary>
    /// Text drawn above the progress bar while Status is Loading; it is set only through SetData.
    /// </summary>
    private string message;
    internal string serverHost;
    internal int serverPort;
    /// <summary>
    /// This and onLoginFailed are passed unchanged as the last two arguments of EnterServerFunc
    /// when the player enters a server.
    /// </summary>
    internal object onLogin;
    internal object onLoginFailed;
    /// <summary>
    /// Folder prefix for the login images loaded by this form, including the header image swapped
    /// in by SetGameServer.
    /// </summary>
    readonly string baseFolder = LContent.PATH_UI + "login/";
    /// <summary>
    /// 背景图
    /// </summary>
    LImage imgBackground;
    /// <summary>
    /// 进度背景
    /// </summary>
    LImage imgProgBackground;
    /// <summary>
    /// 登陆按钮
    /// </summary>
    LButtonZoom btnLogin;
    /// <summary>
    /// qq登陆按钮
    /// </summary>
    LButtonZoom btnLogin_qq;
    /// <summary>
    /// 微信登陆按钮
    /// </summary>
    LButtonZoom btnLogin_wx;

    /// <summary>
    /// 进度条
    /// </summary>
    LProgressBarMask prog;

    /// <summary>
    /// logo
    /// </summary>
    LCImage imgLogo;
    /// <summary>
    /// 标题
    /// </summary>
    LCImage imgLastLogin;
    /// <summary>
    /// 标题
    /// </summary>
    LCImage imgServerList;


    /// <summary>
    /// Scrollable list of GameServers, sized in InitLogin to show five rows at a time; it is drawn
    /// and updated only while isSelectServer is true.
    /// </summary>
    LDataListView listServerList;

    /// <summary>
    /// Row background shared by the list rows, the selected-server row and the hit area of
    /// btnSelectGameServerArea; its size sets the list's row size.
    /// </summary>
    LImage imgGameServerBG;

    LButtonZoom btnLogoff;
    LButtonZoom btnEnterGame;

    /// <summary>
    /// Vertical shift added to most widget positions, taken from GetRate(-160, 0): -160 on screens
    /// at or wider than 3:4, 0 on tall screens, and a value in between otherwise.
    /// </summary>
    int offsetY = 0;
    /// <summary>
    /// Drawn only while the list is closed; clicking it opens the server list.
    /// </summary>
    LButton btnSelectGameServerBG;
    LTextArea txtSelectGameServer;
    /// <summary>
    /// Click area placed over the selected-server row on each draw; clicking it opens or closes the
    /// list.
    /// </summary>
    LButton btnSelectGameServerArea;


    public LInputBox InputAccount { get; private set; }
    LCenterTextArea txtLoginAccountName;

    /// <summary>
    /// True while the server list is open; it decides which widgets DrawLogin shows and UpdateLogin
    /// updates.
    /// </summary>
    bool isSelectServer = false;

    /// <summary>
    /// Loads images and builds all widgets up front, then starts in Loading. InitLogin must run
    /// before anything reads offsetY or the buttons.
    /// </summary>
    public LFrmLogin()
    {
        imgBackground = LContent.LoadImage(baseFolder + "底图.png");
        imgProgBackground = LContent.LoadImage(baseFolder + "进度条底.png");

        InitLogin();

        prog = new LProgressBarMask(this, LContent.LoadImage(baseFolder + "进度条.png"));
        prog.X = 145;
        this.Status = LoginFofrmStatus.Loading;
    }

    /// <summary>
    /// Object on which EnterServerFunc is invoked.
    /// </summary>
    public object Adv { get; set; }

    /// <summary>
    /// Method reached by reflection to connect to a game server; its parameters must accept host,
    /// port, login token and the two callbacks, in that order.
    /// </summary>
    public System.Reflection.MethodInfo EnterServerFunc { get; set; }

    /// <summary>
    /// Releases the background texture and a companion asset whose name replaces the last four
    /// characters of the texture path, so a path ending in .png becomes one ending in .apvr.
    /// </summary>
    protected override bool OnClosing()
    {
        var source = imgBackground.Sheets[0].TextureInculde;
        LContent.UnLoad(source);
        LContent.UnLoad(source.Substring(0, source.Length - 4) + ".apvr");
        return base.OnClosing();
    }
    /// <summary>
    /// Shows the global loading form when disabling and hides it when enabling, and shows or hides
    /// whichever login buttons the proxy uses.
    /// </summary>
    public void SetLoginEnable(bool enable)
    {
        Loader.INS.FrmLoading.IsVisable = !enable;

        if (Loader.LoginProxy.Name != "tencent")
        {
            btnLogin.IsVisval = enable;
            btnLogin.IsEnable = enable;
        }
        else
        {
            btnLogin_qq.IsVisval = enable;
            btnLogin_qq.IsEnable = enable;
            btnLogin_wx.IsVisval = enable;
            btnLogin_wx.IsEnable = enable;
        }
    }





    /// <summary>
    /// Draws one server row: the background, the name at x+20, the character name at x+180 only
    /// when present, and the status text centered at x+380, all tinted by status.
    /// </summary>
    void DrawServer(LGraphics g, GameServer server, float x, float y)
    {
        var color = GetColor(server.Status);


        g.Draw(imgGameServerBG, x, y);
        g.Text(server.Name, x + 20, y + 16, color, layerDepth: 110);
        if (!string.IsNullOrEmpty(server.CharacterName))
        {
            g.Text(server.CharacterName, x + 180, y + 16, color, layerDepth: 110);
        }
        g.CenterText(GetStatusText(server.Status), x + 380, y + 16 + 12, color, layerDepth: 110);
    }

    /// <summary>
    /// Busy is red, Close gray and New yellow; any other status is white.
    /// </summary>
    Color GetColor(ServerStatus status)
    {
        if (status == ServerStatus.Busy)
            return Color.red;
        if (status == ServerStatus.Close)
            return Color.gray;
        if (status == ServerStatus.New)
            return Color.yellow;
        return Color.white;
    }

    /// <summary>
    /// Same mapping as GetColor, with every other status falling back to the last label.
    /// </summary>
    string GetStatusText(ServerStatus status)
    {
        if (status == ServerStatus.Busy)
            return LLang.Trans("(爆满)");
        if (status == ServerStatus.Close)
            return LLang.Trans("(维护中)");
        if (status == ServerStatus.New)
            return LLang.Trans("(新服)");
        return LLang.Trans("(流畅)");
    }



    /// <summary>
    /// Interpolates by the width/height ratio. Above 0.75 it returns shortVlaue, below 0.56525 it
    /// returns hightValue, and in between it moves from shortVlaue toward hightValue as the screen
    /// gets taller. For GetRate(-160, 0) at a ratio of 0.65625: (0.75-0.65625)/0.1875 = 0.5, so
    /// 0.5*160 - 160 = -80.
    /// </summary>
    float GetRate(int shortVlaue, int hightValue)
    {
        var rate = (float)Screen.width / (float)Screen.height;
        if (rate > 0.75f)
            return shortVlaue;
        if (rate < 0.56525)
            return hightValue;

        return (0.75f - rate) / (0.75f - 0.5625f) * (hightValue - shortVlaue) + shortVlaue;

    }

    /// <summary>
    /// Creates and positions every login widget. X values are in logical-width units, and most Y
    /// values add offsetY so the layout shifts together.
    /// </summary>
    private void InitLogin()
    {
        // Loaded first because the list sizes and the server-area button below depend on its
        // dimensions.
        imgGameServerBG = LContent.LoadImage(baseFolder + "普通文字底框.png");
        offsetY = (int)GetRate(-160, 0);

        imgLogo = new LCImage(this);
        imgLogo.Image = LContent.LoadImage(baseFolder + "冒险替代名.png");
        imgLogo.X = (Loader.LOGIC_WIDTH - imgLogo.Image.Width) / 2f;
        imgLogo.Y = offsetY + 210;

        imgLastLogin = new LCImage(this);
        imgLastLogin.Image = LContent.LoadImage(baseFolder + "最近登录.png");
        imgLastLogin.X = (Loader.LOGIC_WIDTH - imgLastLogin.Image.Width) / 2f;
        imgLastLogin.Y = offsetY + 570;

        imgServerList = new LCImage(this);
        imgServerList.Image = LContent.LoadImage(baseFolder + "服务器列表.png");
        imgServerList.X = (Loader.LOGIC_WIDTH - imgServerList.Image.Width) / 2f;
        imgServerList.Y = offsetY + 622;


        var imgSelectServer = LContent.LoadImage(baseFolder + "选择服务器底.png");
        btnSelectGameServerBG = new LButton(this, imgSelectServer, imgSelectServer);
        btnSelectGameServerBG.X = (Loader.LOGIC_WIDTH - imgSelectServer.Width) / 2f;
        btnSelectGameServerBG.Y = offsetY + 670;
        btnSelectGameServerBG.Click += new System.EventHandler(btnSelectGameServerBG_Click);

        txtSelectGameServer = new LTextArea(this, 110);
        txtSelectGameServer.Text = LLang.Trans("选择服务器");
        txtSelectGameServer.X = btnSelectGameServerBG.X + 20;
        txtSelectGameServer.Y = btnSelectGameServerBG.Y + 16;


        listServerList = new LDataListView(this);
        listServerList.X = 140;
        listServerList.Y = offsetY + 670;
        listServerList.EnableXScroll = false;
        listServerList.EnableYScroll = true;
        // Each row is one background plus 10 units of spacing; the input and draw area holds
        // exactly five rows.
        listServerList.DataSize = new Vector2(imgGameServerBG.Width, imgGameServerBG.Height + 10);
        listServerList.InputSize = new Vector2(imgGameServerBG.Width, (imgGameServerBG.Height + 10) * 5);
        listServerList.DrawSize = listServerList.InputSize;
        // The row count is read live from GameServers, so replacing its contents in SetGameServer
        // updates the list without rebuilding it.
        listServerList.GetDataLength = () =>
        {
            return GameServers.Count;
        };
        listServerList.Click += new System.EventHandler<DataListViewEventArgs>(listServerList_Click);
        listServerList.DrawData = DrawItem;


        // Prefills the box with the account last saved by a login button handler.
        var account = PlayerPrefs.GetString("account");
        var imgInput = LContent.LoadImage(baseFolder + "文字底框.png");
        InputAccount = new LInputBox(this, imgInput, 18);
        InputAccount.Text = account;
        InputAccount.Tips = LLang.Trans("在这里输入账号名");
        InputAccount.X = 140;
        InputAccount.Y = offsetY + 790;

        // Welcome text shown in place of the input box after a successful login; it stays hidden
        // and disabled until OnLoginResult fills it.
        txtLoginAccountName = new LCenterTextArea(this, 110);
        txtLoginAccountName.X = InputAccount.X + imgInput.Width / 2f;
        txtLoginAccountName.Y = InputAccount.Y + imgInput.Height / 2f;
        txtLoginAccountName.SetBackgound(imgInput, -imgInput.Width / 2, -imgInput.Height / 2);
        txtLoginAccountName.IsVisval = false;
        txtLoginAccountName.IsEnable = false;
        txtLoginAccountName.FontColor = Color.yellow;

        // Only one set of login buttons is created and the other fields stay null, so later code
        // that touches them repeats this same proxy-name check.
        if (Loader.LoginProxy.Name != "tencent")
        {
            btnLogin = new LButtonZoom(this, LContent.LoadImage(baseFolder + "登陆1280-开始按钮.png"));
            btnLogin.X = 262;
            btnLogin.Y = offsetY + 956;
            btnLogin.Click += bLogin_Click;

        }
        else
        {
            btnLogin_qq = new LButtonZoom(this, LContent.LoadImage(baseFolder + "QQ登陆.png"));
            btnLogin_qq.X = 80;
            btnLogin_qq.Y = offsetY + 956;
            btnLogin_qq.Click += bLogin_Click_QQ;

            btnLogin_wx = new LButtonZoom(this, LContent.LoadImage(baseFolder + "微信登陆.png"));
            btnLogin_wx.X = 444;
            btnLogin_wx.Y = offsetY + 956;
            btnLogin_wx.Click += bLogin_Click_WX;
        }

        // Uses the start button image and position of btnLogin; the two never show together
        // because DrawLogin picks widgets by Status.
        btnEnterGame = new LButtonZoom(this, LContent.LoadImage(baseFolder + "登陆1280-开始按钮.png"));
        btnEnterGame.X = 262;
        btnEnterGame.Y = offsetY + 956;
        btnEnterGame.Click += btnEnterGame_CLick;

        btnLogoff = new LButtonZoom(this, LContent.LoadImage(baseFolder + "注销.png"));
        btnLogoff.X = Loader.LOGIC_WIDTH - 200;
        btnLogoff.Y = 50;
        btnLogoff.Click += btnLogoff_Click;

        // Its position is assigned in DrawLogin, which places it over the selected-server row.
        btnSelectGameServerArea = new LButton(this, imgGameServerBG, imgGameServerBG);
        btnSelectGameServerArea.Click += new System.EventHandler(btnSelectGameServerArea_Click);
    }



    /// <summary>
    /// Logs off at the proxy first, then resets the form to the platform login state.
    /// </summary>
    void btnLogoff_Click(object sender, EventArgs e)
    {
        Loader.LoginProxy.Logoff();
        LogoffForm();
    }

    /// <summary>
    /// Returns to WaitPlatformLogin and re-enables the login buttons. It shows the account box only
    /// when IsNeedInputAccount is set and hides the welcome text.
    /// </summary>
    public void LogoffForm()
    {
        this.Status = LoginFofrmStatus.WaitPlatformLogin;
        if (Loader.LoginProxy.Name != "tencent")
        {
            btnLogin.IsEnable = true;
        }
        else
        {
            btnLogin_qq.IsEnable = true;
            btnLogin_wx.IsEnable = true;
        }
        if (IsNeedInputAccount)
        {
            InputAccount.IsVisval = true;
            InputAccount.IsEnable = true;
        }
        txtLoginAccountName.IsVisval = false;
    }

    /// <summary>
    /// The toggle lets the same row both open and close the list.
    /// </summary>
    void btnSelectGameServerArea_Click(object sender, System.EventArgs e)
    {
        isSelectServer = !isSelectServer;
    }

    void btnSelectGameServerBG_Click(object sender, System.EventArgs e)
    {
        isSelectServer = true;
    }

    public bool IsNeedInputAccount { get; set; }

    /// <summary>
    /// Does nothing while no server is selected, which is the case before a server list arrives or
    /// when it was empty. Otherwise it shows the loading form, and its callback returns false until
    /// the elapsed value passes 600. It then saves the zone id, calls EnterServerFunc and returns
    /// true.
    /// </summary>
    void btnEnterGame_CLick(object sender, EventArgs e)
    {
        if (selectServer == null)
            return;
        Loader.INS.FrmLoading.IsVisable = true;
        Loader.Invoke((timer) =>
        {
            if (timer > 600)
            {
                PlayerPrefs.SetInt("lastloginserverid", selectServer.GameZoneId);
                PlayerPrefs.Save();
                // The argument order must match EnterServerFunc's parameters; the login token
                // comes from the status stored by OnLoginResult.
                this.EnterServerFunc.Invoke(this.Adv, new object[] { selectServer.Host, selectServer.Port, gameServerStatus.LoginTakon, onLogin, onLoginFailed });
                return true;
            }
            else
            {
                return false;
            }
        });
    }

    /// <summary>
    /// Ignores clicks outside the list's rows, then closes the list and selects the clicked server.
    /// </summary>
    void listServerList_Click(object sender, DataListViewEventArgs e)
    {
        var index = e.ElementIndex;
        if (index < 0 || index >= GameServers.Count)
            return;
        this.isSelectServer = false;
        this.selectServer = GameServers[e.ElementIndex];
    }

    #region 登录请求


    /// <summary>
    /// When an account is required, an empty box shows a prompt and stops. Otherwise the account is
    /// saved to PlayerPrefs for the next launch and for auto-login. Without that requirement the
    /// proxy receives an empty string.
    /// </summary>
    void bLogin_Click(object sender, EventArgs e)
    {
        string accountName = string.Empty;
        if (IsNeedInputAccount)
        {
            accountName = InputAccount.Text;
            if (string.IsNullOrEmpty(accountName))
            {
                Loader.INS.FrmPrompt.SetMessage(LLang.Trans("账号不能为空"));
                Loader.ChangeView(null, Loader.INS.FrmPrompt);
                return;
            }
            PlayerPrefs.SetString("account", accountName);
            PlayerPrefs.Save();
        }

        Loader.LoginProxy.Login(accountName);
    }
    /// <summary>
    /// Checks and saves the typed account the same way as bLogin_Click, but the proxy receives a
    /// fixed key instead of the account.
    /// </summary>
    void bLogin_Click_QQ(object sender, EventArgs e)
    {
        string accountName = string.Empty;
        if (IsNeedInputAccount)
        {
            accountName = InputAccount.Text;
            if (string.IsNullOrEmpty(accountName))
            {
                Loader.INS.FrmPrompt.SetMessage(LLang.Trans("账号不能为空"));
                Loader.ChangeView(null, Loader.INS.FrmPrompt);
                return;
            }
            PlayerPrefs.SetString("account", accountName);
            PlayerPrefs.Save();
        }

        Loader.LoginProxy.Login("qq");
    }
    /// <summary>
    /// Same as bLogin_Click_QQ with a different fixed key.
    /// </summary>
    void bLogin_Click_WX(object sender, EventArgs e)
    {
        string accountName = string.Empty;
        if (IsNeedInputAccount)
        {
            accountName = InputAccount.Text;
            if (string.IsNullOrEmpty(accountName))
            {
                Loader.INS.FrmPrompt.SetMessage(LLang.Trans("账号不能为空"));
                Loader.ChangeView(null, Loader.INS.FrmPrompt);
                return;
            }
            PlayerPrefs.SetString("account", accountName);
            PlayerPrefs.Save();
        }

        Loader.LoginProxy.Login("wx");
    }

    #endregion




    /// <summary>
    /// Draws only the widgets of the current Status. In WaitEnterGame the list takes the place of
    /// the welcome text and enter button while isSelectServer is true.
    /// </summary>
    void DrawLogin(LGraphics g)
    {
        if (this.Status == LoginFofrmStatus.WaitPlatformLogin)
        {
            if (this.IsNeedInputAccount)
            {
                InputAccount.Draw(g);
            }
            if (Loader.LoginProxy.Name != "tencent")
            {
                btnLogin.Draw(g);
            }
            else
            {
                btnLogin_qq.Draw(g);
                btnLogin_wx.Draw(g);
            }
        }


        if (this.Status == LoginFofrmStatus.WaitEnterGame)
        {
            btnLogoff.Draw(g);

            if (!isSelectServer)
            {
                btnSelectGameServerBG.Draw(g);
                txtSelectGameServer.Draw(g);
            }
            if (selectServer != null)
            {
                // The selected-server header moves up 56 units while the list is open; with
                // offsetY -160 it sits at 354 instead of 410.
                imgLastLogin.Y = offsetY + (this.isSelectServer ? 514 : 570);
                imgLastLogin.Draw(g);

                DrawServer(g, selectServer, (Loader.LOGIC_WIDTH - imgGameServerBG.Width) / 2f, imgLastLogin.Y + 36);

                // Setting the hit area here keeps it on the row just drawn; UpdateLogin uses the
                // position from the previous draw.
                btnSelectGameServerArea.X = (Loader.LOGIC_WIDTH - imgGameServerBG.Width) / 2f;
                btnSelectGameServerArea.Y = imgLastLogin.Y + 36;
            }

            if (isSelectServer)
            {
                imgServerList.Draw(g);
                listServerList.Draw(g);
            }
            else
            {
                this.txtLoginAccountName.Draw(g);
                btnEnterGame.Draw(g);
            }
        }
    }

    /// <summary>
    /// Two fixed lines of text drawn in every state, 64 and 32 units above the bottom edge.
    /// </summary>
    void DrawGameWanrning(LGraphics g)
    {
        g.CenterText("抵制不良游戏 拒绝盗版游戏 注意自我保护 谨防受骗上当", 360, Loader.LOGIC_HEIGHT - 64, wanringColor, layerDepth: 110);
        g.CenterText("适度游戏益脑 沉迷游戏伤身 合理安排时间 享受健康生活", 360, Loader.LOGIC_HEIGHT - 32, wanringColor, layerDepth: 110);
    }

    /// <summary>
    /// Mirrors DrawLogin. While the list is open, only the list and the row hit area receive input;
    /// otherwise the select button, account box and the buttons for the current Status do.
    /// </summary>
    void UpdateLogin(int milliseconds)
    {
        // The hit area is on screen only when a server row is drawn, so it updates under the same
        // condition.
        if (this.Status == LoginFofrmStatus.WaitEnterGame && selectServer != null)
            btnSelectGameServerArea.Update(milliseconds);
        if (isSelectServer)
        {

            listServerList.Update(milliseconds);
        }
        else
        {
            btnSelectGameServerBG.Update(milliseconds);
            InputAccount.Update(milliseconds);
            if (this.Status == LoginFofrmStatus.WaitPlatformLogin)
            {
                if (Loader.LoginProxy.Name != "tencent")
                {
                    btnLogin.Update(milliseconds);
                }
                else
                {
                    btnLogin_qq.Update(milliseconds);
                    btnLogin_wx.Update(milliseconds);
                }
            }
            if (this.Status == LoginFofrmStatus.WaitEnterGame)
            {
                btnLogoff.Update(milliseconds);
                btnEnterGame.Update(milliseconds);
            }
        }
    }

    /// <summary>
    /// Row callback for listServerList; out-of-range indexes are skipped.
    /// </summary>
    void DrawItem(LGraphics g, float x, float y, int index)
    {
        if (index < 0 || index >= GameServers.Count)
            return;
        var server = GameServers[index];
        DrawServer(g, server, x, y);

    }

    /// <summary>
    /// Loading until DownloadFinish, then WaitPlatformLogin or WaitEnterGame as login succeeds or
    /// the player logs off.
    /// </summary>
    LoginFofrmStatus Status { get; set; }

    /// <summary>
    /// Server chosen for entry, set by SetGameServer or a list click; it is null before the first
    /// successful login or when the list was empty.
    /// </summary>
    GameServer selectServer;
    /// <summary>
    /// True when the saved zone id matched no server; SetGameServer then swaps the header image.
    /// </summary>
    bool hasLastLogin;
    /// <summary>
    /// Ends the loading phase and switches to WaitPlatformLogin. It subscribes to login results
    /// before any login can complete and enables the buttons. It then schedules AutoLogin with the
    /// saved account through a callback that returns true on its first call.
    /// </summary>
    public void DownloadFinish()
    {
        this.Status = LoginFofrmStatus.WaitPlatformLogin;


        Loader.LoginProxy.LoginResult += OnLoginResult;
        if (Loader.LoginProxy.Name != "tencent")
            btnLogin.IsEnable = true;
        else
        {
            btnLogin_qq.IsEnable = true;
            btnLogin_wx.IsEnable = true;
        }


        var accountName = UnityEngine.PlayerPrefs.GetString("account");
        Loader.Invoke(o =>
        {
            Loader.LoginProxy.AutoLogin(accountName);
            return true;
        });

        return;
    }

    /// <summary>
    /// On success it stores the status, loads its server list, shows any notice and swaps the
    /// account box for the welcome text. On failure it restores the account box when one is needed,
    /// restores the login buttons and shows the error text if there is any.
    /// </summary>
    private void OnLoginResult(object sender, Assets.Script.LoginProxy.LoginSuccessEventArgs e)
    {
        if (e.IsSucess)
        {
            this.Status = LoginFofrmStatus.WaitEnterGame;
            this.gameServerStatus = e.Status;
            SetGameServer(e.Status.GameServers.ToArray());

            if (!string.IsNullOrEmpty(this.gameServerStatus.Notice))
            {
                Loader.INS.FrmNotice.Show(gameServerStatus.Version, new string[] { gameServerStatus.Notice });
            }
            InputAccount.IsVisval = false;
            InputAccount.IsEnable = false;
            txtLoginAccountName.IsVisval = true;
            txtLoginAccountName.Text = LLang.TransFormat("欢迎 {0} 归来", e.Status.NickName);
        }
        else
        {
            if (IsNeedInputAccount)
            {
                InputAccount.IsVisval = true;
                InputAccount.IsEnable = true;
            }
            if (Loader.LoginProxy.Name != "tencent")
            {
                btnLogin.IsEnable = true;
                btnLogin.IsVisval = true;
            }
            else
            {
                btnLogin_qq.IsEnable = true;
                btnLogin_qq.IsVisval = true;

                btnLogin_wx.IsEnable = true;
                btnLogin_wx.IsVisval = true;
            }

            if (!string.IsNullOrEmpty(e.ErrorMsg))
            {
                Loader.ShowAndroidToast(e.ErrorMsg);
            }
        }
    }
    /// <summary>
    /// Kept from the last successful login; its LoginTakon is sent when entering a server.
    /// </summary>
    private GameServerStatus gameServerStatus;

    /// <summary>
    /// The progress bar updates while Loading, and the login widgets update afterwards.
    /// </summary>
    protected override void OnUpdate(int milliseconds)
    {
        if (this.Status == LoginFofrmStatus.Loading)
        {
            UpdateDownProgerss(milliseconds);
        }
        else
        {
            UpdateLogin(milliseconds);
        }
    }

    #region 进度
    void UpdateDownProgerss(int milliseconds)
    {
        // Re-anchored on every update so the bar follows the logical height. With the form at X
        // and Y of 0, it sits 8 units below and 7 right of the bar background drawn in OnDraw.
        prog.Y = Loader.LOGIC_HEIGHT - 222;
        prog.Update(milliseconds);
    }
    #endregion

    /// <summary>
    /// The background is bottom-aligned to the logical screen. The background, logo and warning
    /// text are drawn in every state. In between comes the progress bar while Loading, and the
    /// particle animation plus the login UI afterwards.
    /// </summary>
    protected override void OnDraw(LGraphics g)
    {
        //加载背景图
        g.Draw(imgBackground, 0, this.Y + Loader.LOGIC_HEIGHT - imgBackground.Height);

        //logo
        imgLogo.Draw(g);

        if (Status == LoginFofrmStatus.Loading)
        {
            //进度背景
            g.HCenterText(message, Loader.LOGIC_WIDTH / 2, Loader.LOGIC_HEIGHT - 270);
            g.Draw(imgProgBackground, X + 138, Y + Loader.LOGIC_HEIGHT - 230);
            prog.Draw(g);

        }
        else
        {
            DrawAnimation(g);
            DrawLogin(g);
        }

        DrawGameWanrning(g);
    }

    /// <summary>
    /// Live dot particles, capped at 20 by DrawAnimation.
    /// </summary>
    List<DotParticle> dots = new List<DotParticle>();
    CometParticle comets = new CometParticle();

    /// <summary>
    /// Removes dots whose Life is zero or below, stepping the index back after each removal so no
    /// element is skipped. It then adds at most one new dot per draw while fewer than 20 remain.
    /// </summary>
    void DrawAnimation(LGraphics g)
    {
        for (int i = 0; i < dots.Count; i++)
        {
            if (dots[i].Life <= 0)
            {
                dots.RemoveAt(i);
                i--;
            }
        }
        if (dots.Count < 20)
            dots.Add(new DotParticle());

        foreach (var item in dots)
        {
            item.Draw(g);
        }

        comets.Draw(g);





    }

    /// <summary>
    /// Feeds the loading screen; the progress goes straight to the bar's Value.
    /// </summary>
    public void SetData(float progress, string msg)
    {
        this.message = msg;
        prog.Value = progress;
    }


    /// <summary>
    /// Enables the login buttons without changing their visibility or Status.
    /// </summary>
    public void SetLoginButatonEnable()
    {
        if (Loader.LoginProxy.Name != "tencent")
        {
            this.btnLogin.IsEnable = true;
        }
        else
        {
            this.btnLogin_qq.IsEnable = true;
            this.btnLogin_wx.IsEnable = true;
        }
    }

    /// <summary>
    /// 服务器列表
    /// </summary>
    List<GameServer> GameServers = new List<GameServer>();
    /// <summary>
    /// 从服务器返回的服务器列表
    /// </summary>
    /// <param name="servers"></param>
    internal void SetGameServer(GameServer[] servers)
    {
        // Replaces the list contents in place, because listServerList reads GameServers.Count on
        // each use.
        GameServers.Clear();
        GameServers.AddRange(servers);

        // Selection order: the zone id saved when last entering a game (0 when none was saved),
        // then the first recommended server, then the first new server, then the first server. An
        // empty array leaves selectServer null.
        int serverId = PlayerPrefs.GetInt("lastloginserverid", 0);
        selectServer = servers.FirstOrDefault(o => o.GameZoneId == serverId);
        hasLastLogin = selectServer == null;
        if (selectServer == null)
        {
            selectServer = servers.FirstOrDefault(o => o.Recommend);
            if (selectServer == null)
                selectServer = servers.FirstOrDefault(o => o.Status == ServerStatus.New);
            if (selectServer == null)
                selectServer = servers.FirstOrDefault();
        }

        // Otherwise imgLastLogin keeps its current image.
        if (hasLastLogin)
        {
            imgLastLogin.Image = LContent.LoadImage(this.baseFolder + "推荐服务器.png");
        }


    }

    /// <summary>
    /// Color of the text drawn by DrawGameWanrning.
    /// </summary>
    Color wanringColor = new Color(0x7c / 255f, 0xd5 / 255f, 0xff / 255f);

    /// <summary>
    /// Common base so both particle kinds are drawn through one method.
    /// </summary>
    abstract class LoadingParticle
    {
        public abstract void Draw(LGraphics g);
    }

    /// <summary>
    /// A glowing dot that starts in the bottom 300 units and drifts up and sideways. It reverses
    /// horizontal direction and pulses twice on each turn until its Life is spent.
    /// </summary>
    class DotParticle : LoadingParticle
    {
        float x;
        float y;

        float r;
        float scale;

        LImage imgGlow = LContent.LoadImage(LContent.PATH_UI + "login/dot_glow.png");
        LImage imgNormal = LContent.LoadImage(LContent.PATH_UI + "login/dot_normal.png");

        Color color;
        /// <summary>
        /// Life is in the same units as TurnTime and drops by one TurnTime per finished turn; Turn
        /// starts the first movement at once.
        /// </summary>
        public DotParticle()
        {
            this.Life = UnityEngine.Random.RandomRange(2600, 5200);
            this.YSpeed = UnityEngine.Random.RandomRange(1, 2);
            this.XSpeed = UnityEngine.Random.RandomRange(1, 2);
            this.Scale = UnityEngine.Random.RandomRange(0.7f, 1.6f);

            r = UnityEngine.Random.RandomRange(0.5f, 1f);

            x = UnityEngine.Random.RandomRange(0, Loader.LOGIC_WIDTH);
            y = UnityEngine.Random.RandomRange(Loader.LOGIC_HEIGHT - 300, Loader.LOGIC_HEIGHT);
            Turn();
        }

        public int Life { get; set; }
        public int TurnTime { get; set; }

        /// <summary>
        /// Base size; the pulse adds up to 0.25 on top of it while drawing.
        /// </summary>
        public float Scale { get; set; }
        public float YSpeed { get; set; }
        public float XSpeed { get; set; }

        /// <summary>
        /// Glow and dot share position, tint and scale, with the origin at the top-left corner.
        /// </summary>
        public override void Draw(LGraphics g)
        {
            g.Draw(imgGlow, x, y, color: color, origin: Vector2.zero, scale: Vector2.one * (Scale + scale));
            g.Draw(imgNormal, x, y, color: color, origin: Vector2.zero, scale: Vector2.one * (Scale + scale));
        }

        bool left = false;
        /// <summary>
        /// Flips direction, picks a new TurnTime and schedules a per-tick callback that moves the
        /// dot until elapsed exceeds TurnTime. It then subtracts TurnTime from Life and starts the
        /// next turn if Life was still non-negative. Returning true ends the current callback.
        /// </summary>
        private void Turn()
        {
            left = !left;
            RandomValue();
            Loader.Invoke((elapsed) =>
            {
                var t = (float)elapsed / TurnTime;
                if (t > 1)
                {
                    if (this.Life >= 0)
                    {
                        Life -= TurnTime;
                        Turn();
                    }
                    return true;
                }
                else
                {

                    // With two phases the pulse forms two triangles over t: 0 at t=0, 0.25 at
                    // t=0.25 and 0 at t=0.5, then the same again from 0.5 to 1. For t=0.3 the
                    // second loop pass matches [0, 0.5], sub is 0.3, which is above 0.25, so pulse
                    // = 0.25 - 0.05 = 0.2.
                    int phases = 2;
                    float pulse = 0f;

                    float peak = 1f / phases;
                    float phaseLength = 1f / phases;

                    float downValue = 0;
                    float upValue = 0;

                    for (int i = 0; i < phases; i++)
                    {

                        var phaseStart = i * phaseLength;
                        var phaseEnd = phaseStart + phaseLength;

                        downValue = 1f - phaseEnd;
                        upValue = 1f - phaseStart;

                        if (t >= downValue && t <= upValue)
                        {

                            var sub = t - downValue;
                            if (sub > phaseLength / 2)
                            {
                                pulse = phaseLength / 2 / phaseLength * peak - ((sub - phaseLength / 2) / phaseLength) * peak;
                            }
                            else
                            {
                                pulse = sub / phaseLength * peak;
                            }
                            break;

                        }
                    }
                    // Alpha peaks at 0.3. The red channel uses the per-dot value r, while green
                    // and blue stay at 1.
                    color = new Color(r, 1, 1, pulse * 1.2f);
                    scale = pulse;

                    // Moves a fixed step per tick rather than per millisecond.
                    x += left ? -XSpeed : XSpeed;
                    y -= YSpeed;
                    return false;
                }
            });
        }
        /// <summary>
        /// Each turn lasts a random time from 800 up to 2000.
        /// </summary>
        private void RandomValue()
        {
            this.TurnTime = UnityEngine.Random.RandomRange(800, 2000);
        }


    }



    /// <summary>
    /// Three comets, each defined by three keyframes, replayed in a loop driven by a counter that
    /// advances once per Draw call, independent of elapsed time.
    /// </summary>
    class CometParticle : LoadingParticle
    {
        /// <summary>
        /// A keyframe: frame is the counter value, o is alpha, angle the rotation and isFilpx a
        /// horizontal flip; x and y are offsets later shifted by (445, 1085).
        /// </summary>
        struct CometFrame
        {
            public int frame;
            public float x;
            public float y;
            public float angle;
            public float scale;
            public float o;
            public bool isFilpx;
        }
        /// <summary>
        /// Counts Draw calls from 0 to 150, then wraps.
        /// </summary>
        int frametimer;

        List<CometFrame> comet1;
        List<CometFrame> comet2;
        List<CometFrame> comet3;
        LImage imgComet;
        public CometParticle()
        {
            comet1 = new List<CometFrame>();
            comet1.Add(new CometFrame { frame = 58, o = 0.8f, x = 75.95f, y = 178.85f, angle = 30f, scale = 0.617f, isFilpx = true });
            comet1.Add(new CometFrame { frame = 100, o = 1f, x = -229.8f, y = -77.7f, angle = 60f, scale = 0.617f, isFilpx = true });
            // Interpolating toward this negative alpha takes opacity to zero before the segment
            // ends, near frame 118 for the span from 100 to 140.
            comet1.Add(new CometFrame { frame = 140, o = -1.2f, x = -393f, y = -359f, angle = 72f, scale = 0.617f, isFilpx = true });



            comet2 = new List<CometFrame>();
            comet2.Add(new CometFrame { frame = 92, o = 1, x = 396.7f, y = -34.5f, angle = 10f, scale = 0.802f, isFilpx = true });
            comet2.Add(new CometFrame { frame = 122, o = 1, x = 22.4f, y = -125f, angle = 30f, scale = 0.802f, isFilpx = true });
            comet2.Add(new CometFrame { frame = 150, o = -0.5f, x = -343.7f, y = -196.9f, angle = 50f, scale = 0.802f, isFilpx = true });

            comet3 = new List<CometFrame>();
            // With no frame set, this keyframe sits at frame 0 with alpha 0, so the third comet
            // fades in from the start of each loop.
            comet3.Add(new CometFrame { x = -734f, y = -0.5f, angle = -5.2f, scale = 1f, });
            comet3.Add(new CometFrame { frame = 40, o = 1.2f, x = -147.45f, y = -35f, angle = -46.9f, scale = 1f });
            comet3.Add(new CometFrame { frame = 82, o = -1f, x = 283f, y = -341.85f, angle = -62f, scale = 1f });


            imgComet = LContent.LoadImage(LContent.PATH_UI + "login/comet.png");
        }

        /// <summary>
        /// Interpolates linearly between keyframes 0 and 1, or between 1 and 2 once frame reaches
        /// keyframe 1. For comet1 at frame 79: rate = (79-58)/(100-58) = 0.5, x = 75.95 - 152.875 +
        /// 445 = 368.075, y = 178.85 - 128.275 + 1085 = 1135.575, angle 45, alpha 0.9. The flip
        /// flag comes from the earlier keyframe.
        /// </summary>
        private CometFrame ComputeDrawInfo(int frame, List<CometFrame> list)
        {
            var begin = list[0];
            CometFrame end;
            if (frame >= list[1].frame)
            {
                begin = list[1];
                end = list[2];
            }
            else
            {
                begin = list[0];
                end = list[1];
            }
            var rate = (float)(frame - begin.frame) / (end.frame - begin.frame);

            return new CometFrame
            {
                x = begin.x + (end.x - begin.x) * rate + 445f,
                y = begin.y + (end.y - begin.y) * rate + 1085f,
                angle = begin.angle + (end.angle - begin.angle) * rate,
                scale = begin.scale + (end.scale - begin.scale) * rate,
                o = begin.o + (end.o - begin.o) * rate,
                isFilpx = begin.isFilpx,
            };
        }

        /// <summary>
        /// Each comet is drawn only while the counter lies between its first and last keyframe, so
        /// ComputeDrawInfo never sees a frame past keyframe 2. A -1 x scale applies the flip.
        /// </summary>
        public override void Draw(LGraphics g)
        {
            if (frametimer >= comet1[0].frame)
            {
                if (frametimer < comet1[2].frame)
                {
                    var info = ComputeDrawInfo(frametimer, comet1);

                    g.Draw(imgComet, info.x, info.y, color: new Color(1, 1, 1, info.o), origin: Vector2.zero, rotation: info.angle, scale: (info.isFilpx ? new Vector2(-1, 1) : Vector2.one) * info.scale);
                }
            }

            if (frametimer >= comet2[0].frame)
            {
                if (frametimer < comet2[2].frame)
                {
                    var info = ComputeDrawInfo(frametimer, comet2);
                    g.Draw(imgComet, info.x, info.y, color: new Color(1, 1, 1, info.o), origin: Vector2.zero, rotation: info.angle, scale: (info.isFilpx ? new Vector2(-1, 1) : Vector2.one) * info.scale);
                }
            }


            if (frametimer >= comet3[0].frame)
            {
                if (frametimer < comet3[2].frame)
                {
                    var info = ComputeDrawInfo(frametimer, comet3);
                    g.Draw(imgComet, info.x, info.y, color: new Color(1, 1, 1, info.o), origin: Vector2.zero, rotation: info.angle, scale: (info.isFilpx ? new Vector2(-1, 1) : Vector2.one) * info.scale);
                }
            }

            // The counter takes the values 0 to 150, so one loop is 151 draws; comet2's last
            // keyframe is 150, so it shows through frame 149.
            frametimer++;
            if (frametimer > 150)
                frametimer = 0;
        }

    }


}
