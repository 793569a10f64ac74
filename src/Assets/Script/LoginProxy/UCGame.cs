/*
 * Connects a third-party game SDK to the login screen, then checks the SDK session with the game's
 * web server. Creating the component registers it as Loader's login proxy. Login either starts SDK
 * initialisation or opens the SDK login. DoLogin passes a session id to webLogin, which polls a
 * download and reports the parsed server status through LoginResult.
 */
using UnityEngine;
using System;
using UCGameSDK;
using System.Text;

namespace Assets.Script.LoginProxy
{
internal class UCGame : MonoBehaviour, ILoginProxy
{
    /// <summary>
    /// Raised once per webLogin reply: IsSucess with Status on success, otherwise ErrorMsg from the
    /// server's Error or from the download.
    /// </summary>
    public event EventHandler<LoginSuccessEventArgs> LoginResult;

    /// <summary>
    /// Set before the SDK calls, so InitSdk runs initialisation at most once, even if it fails.
    /// </summary>
    public bool IsInit = false;

    /// <summary>
    /// 自动 Uc登录
    /// </summary>
    public bool AutoLogin(string account)
    {
        Loader.INS.FrmLogin.SetLoginEnable(false);
        // The delegate returns false while the SDK is still initialising and true once login is
        // opened; AutoLogin itself returns true at once.
        Loader.Invoke((t) =>
        {
            if (UCGameSdk.IsSdkInitFinish)
            {
                UCGameSdk.login(false, "勇者逗恶龙");
                return true;
            }
            return false;

        });
        return true;
    }

    public void Login(string account)
    {	
        // Before initialisation finishes, only InitSdk runs, so a later Login call is needed to
        // open the SDK login.
        if (UCGameSdk.IsSdkInitFinish)
        {
            Loader.INS.FrmLogin.SetLoginEnable(false);
            UCGameSdk.login(false, "勇者逗恶龙");
        }
        else
        {
            InitSdk();
        }
    }

    internal void DoLogin(string sid)
    {
        webLogin(sid);
    }

    private void webLogin(string account)
    {
        string deviceId = SystemInfo.deviceUniqueIdentifier;
        string loginCheck = string.Format("https://login.game.example/login/api/UCGame.aspx?uid={0}&phoneid={1}", account, deviceId);
        // Captured by the delegate, so the request is created on the first pass only and later
        // passes just check IsDone.
        LDownloadTask progDownloadTask = null;
        Loader.Invoke((k) =>
        {
            if (progDownloadTask == null)
            {
                // Only the part before '?' is shown, which keeps the uid and device id out of the
                // toast.
                Loader.ShowAndroidToast("服务器访问地址 " + loginCheck.Split('?')[0]);
                progDownloadTask = new LDownloadTask(loginCheck, 0);
            }
            if (progDownloadTask.IsDone)
            {
                if (String.IsNullOrEmpty(progDownloadTask.ErrorMessage))
                {
                    string xmlString = Encoding.UTF8.GetString(progDownloadTask.Bytes);
                    GameServerStatus status = GameServerStatus.FromXmlString(xmlString);
                    if (String.IsNullOrEmpty(status.Error))
                    {
                        if (LoginResult != null)
                        {
                            LoginResult(this, new LoginSuccessEventArgs() { IsSucess = true, Status = status });
                        }
                    }
                    else if (LoginResult != null)
                    {
                        LoginResult(this, new LoginSuccessEventArgs() { ErrorMsg = status.Error, IsSucess = false });
                    }
                }
                else
                {
                    Debug.LogError(progDownloadTask.ErrorMessage);
                    if (LoginResult != null)
                    {
                        LoginResult(this, new LoginSuccessEventArgs() { ErrorMsg = progDownloadTask.ErrorMessage, IsSucess = false });
                    }
                }
                return true;
            }

            return false;
        });


    }

    public void Logoff()
    {
        UCGameSdk.logout();
        PlayerPrefs.SetString("account", String.Empty);
        PlayerPrefs.Save();
    }

    public string Name
    {
        get { return "uc"; }
    }

    public static UCGame Instatnce { get; private set; }
    /// <summary>
    /// Each construction overwrites both Loader.LoginProxy and Instatnce, so the newest instance
    /// handles logins.
    /// </summary>
    public UCGame()
    {
        Loader.LoginProxy = this;
        Instatnce = this;
        
    }

    public void InitSdk()
    {
        if(IsInit)
            return;
        IsInit = true;
        UCGameSdk.setLogLevel(UCConfig.logLevel);
	    UCGameSdk.setOrientation(UCConfig.orientation);//设置横竖屏，1为横屏，0为竖屏
        UCGameSdk.initSDK(UCConfig.debugMode, UCConfig.logLevel, UCConfig.cpid,
		                  UCConfig.gameid, UCConfig.serverid, UCConfig.servername, 
		                  UCConfig.enablePayHistory, UCConfig.enableLogout);
        UCGameSdk.setLoginUISwitch(UCConfig.loginUISwitch);//是否显示SDK的登录界面,不显示，游戏开屏界面里面会显示登录或注册按钮
	    
    }

    public void Exit()
    {
        UCGameSdk.exitSDK();
    }
}
}
