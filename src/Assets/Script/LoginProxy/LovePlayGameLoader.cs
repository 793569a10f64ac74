/*
 * Connects the LovePlay Android SDK to ILoginProxy, and the constructor registers the instance
 * with Loader and as the static Instatnce. Login opens the SDK login. webLogin takes an auth code,
 * escapes it and sends it with the device id to the login server. It then raises LoginResult once,
 * carrying either the parsed GameServerStatus or an error. Exit asks the player to confirm and
 * then quits the application; it does not call the SDK.
 */
using System;
using System.Text;
using UnityEngine;
using Assets.Script.LoginProxy;

namespace Assets.Script.LoginProxy
{
    class LovePlayGameLoader : MonoBehaviour, ILoginProxy
    {
        public LovePlayGameLoader()
        {
            Loader.LoginProxy = this;
            LovePlayGameLoader.Instatnce = this;

        }


        public void InitSdk()
        {
            LovePlayGameSdk.init();
        }

        public void Login(string account)
        {
            LovePlayGameSdk.login();
        }

        public event System.EventHandler<LoginSuccessEventArgs> LoginResult;

        public void webLogin(string authCode)
        {
            string deviceId = SystemInfo.deviceUniqueIdentifier;
            // Uri.EscapeDataString keeps reserved characters in the auth code from splitting the
            // query. A null authCode makes it throw ArgumentNullException before any request is
            // made.
            string loginCheck = string.Format("https://test.login.example/login/api/LovePlayGame.aspx?phoneid={0}&authCode={1}", deviceId, Uri.EscapeDataString(authCode));
            LDownloadTask progDownloadTask = null;
            // Runs repeatedly with the download task held in the closure. The first call starts
            // the download, and each later call returns false until IsDone. The final call reports
            // the result through LoginResult and returns true.
            Loader.Invoke((k) =>
            {
                if (progDownloadTask == null)
                {
                    Loader.ShowAndroidToast("服务访问地址 " + loginCheck.Split('?')[0]);
                    progDownloadTask = new LDownloadTask(loginCheck, 0);
                }

                if (progDownloadTask.IsDone)
                {
                    if (string.IsNullOrEmpty(progDownloadTask.ErrorMessage))
                    {
                        var xml = Encoding.UTF8.GetString(progDownloadTask.Bytes);
                        Debug.Log(xml);

                        var res = GameServerStatus.FromXmlString(xml);
                        // A reply that downloads without error but has a non-empty Error field
                        // still counts as a failed login.
                        if (string.IsNullOrEmpty(res.Error))
                        {
                            if (LoginResult != null)
                                LoginResult(this, new LoginSuccessEventArgs() { 
                                    IsSucess = true, Status = res 
                                } );
                        }
                        else
                        {
                            if (LoginResult != null)
                                LoginResult(this, new LoginSuccessEventArgs() { 
                                    ErrorMsg = res.Error, 
                                    IsSucess = false 
                                });
                        }
                    }
                    else
                    {
                        Debug.LogError(progDownloadTask.ErrorMessage);
                        if (LoginResult != null)
                            LoginResult(this, new LoginSuccessEventArgs()
                            {
                                ErrorMsg = progDownloadTask.ErrorMessage,
                                IsSucess = false
                            });
                    }

                    return true;
                }

                return false;
            });
        }

        /// <summary>
        /// Returns true for any account without contacting the SDK.
        /// </summary>
        public bool AutoLogin(string account)
        {
            return true;
        }


        public void Logoff()
        {
            LovePlayGameSdk.logout();
        }

        public void Pay(string info, int price)
        {

        }

        public void SuccessLogin()
        {

        }

        public string Name
        {
            get { return "loveplay"; }
        }

        public void Destroy()
        {
            UnityEngine.Object.Destroy(this);
        }

        public static LovePlayGameLoader Instatnce
        {
            get;
            private set;
        }

        public void Exit()
        {
            // The game quits only when the popup's callback receives true. The text and the
            // callback are handed to the popup before ShowDialog is called.
            Loader.INS.FrmPopup.SendData(LLang.Trans("是否退出游戏?"), PopupStyle.OKCannecl, (quit) =>
            {
                if (quit)
                    Application.Quit();
            });

            Loader.INS.FrmPopup.ShowDialog();
        }

        public string PlatformAccountId { get; private set; }
    }
}
