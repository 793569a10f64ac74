/*
 * Connects the Tencent Android SDK to ILoginProxy, with the constructor registering the instance
 * with Loader and as Instatnce. Login passes the account to the SDK. TencentCallbackMessage later
 * calls webLogin with openid, openkey, userip, platformType and mid, both after a login and after
 * an account change. webLogin sends these values and the device id to the login server and raises
 * LoginResult once with the result.
 */
using Assets.Script.LoginProxy;
using System;
using System.Text;
using UnityEngine;

namespace Assets.Script.LoginProxy
{
    class TencentGameLoader : MonoBehaviour, ILoginProxy
    {
        public TencentGameLoader()
        {
            Loader.LoginProxy = this;
            TencentGameLoader.Instatnce = this;
        }

        public event EventHandler<LoginSuccessEventArgs> LoginResult;

        public void InitSdk()
        {
            TencentGameSdk.init();
        }

        /// <summary>
        /// The account string is passed straight to the SDK's login call.
        /// </summary>
        public void Login(String account)
        {
            TencentGameSdk.login(account);
        }

        public void webLogin(string openid, string openkey, string userip, string platformType ,string mid)
        {
            string deviceId = SystemInfo.deviceUniqueIdentifier;
            // All five values are inserted into the query unescaped.
            string loginCheck = string.Format("https://login.example/login/api/TencentGame.aspx?openid={0}&openkey={1}&userip={2}&platformType={3}&mid={4}", openid, openkey, userip, platformType, mid);
            LDownloadTask progDownloadTask = null;
            // Called repeatedly. The first call starts the download, and each later call returns
            // false until IsDone. The call that finally raises LoginResult returns true.
            Loader.Invoke((k) =>
            {
                if (progDownloadTask == null)
                {
                    Loader.ShowAndroidToast("服务访问地址 " + loginCheck.Split('?')[0]);
                    progDownloadTask = new LDownloadTask(loginCheck, 0);
                }

                if (progDownloadTask.IsDone)
                {
                    // Diagnostic toasts. The first shows the download's error text, which is empty
                    // on success; on success a second toast shows the response length in bytes.
                    Loader.ShowAndroidToast("mm " + progDownloadTask.ErrorMessage);
                    if (string.IsNullOrEmpty(progDownloadTask.ErrorMessage))
                    {
                        Loader.ShowAndroidToast("byt count" + progDownloadTask.Bytes.Length);
                        var xml = Encoding.UTF8.GetString(progDownloadTask.Bytes);
                        Debug.Log(xml);

                        var res = GameServerStatus.FromXmlString(xml);
                        if (string.IsNullOrEmpty(res.Error))
                        {
                            if (LoginResult != null)
                                LoginResult(this, new LoginSuccessEventArgs() { IsSucess = true, Status = res });
                        }
                        else
                        {
                            if (LoginResult != null)
                                LoginResult(this, new LoginSuccessEventArgs() { ErrorMsg = res.Error, IsSucess = false });
                        }
                    }
                    else
                    {
                        Debug.LogError(progDownloadTask.ErrorMessage);
                        if (LoginResult != null)
                            LoginResult(this, new LoginSuccessEventArgs() { ErrorMsg = progDownloadTask.ErrorMessage, IsSucess = false });
                    }

                    return true;
                }

                return false;
            });
        }

        public bool AutoLogin(string account)
        {
            return true;
        }

        public void Logoff()
        {
            TencentGameSdk.logout();
        }

      

        public void SuccessLogin()
        {
           
        }

        public string Name
        {
            get { return "tencent"; }
        }

        public static TencentGameLoader Instatnce
        {
            get;
            private set;
        }

        /// <summary>
        /// Quits only when the popup's callback gets true. The text and the callback are set before
        /// ShowDialog is called.
        /// </summary>
        public void Exit()
        {
            Loader.INS.FrmPopup.SendData(LLang.Trans("是否退出游戏?"), PopupStyle.OKCannecl, (quit) =>
            {
                if (quit)
                    Application.Quit();
            });

            Loader.INS.FrmPopup.ShowDialog();
        }
    }
}
