/*
 * Bridges the QiHu360 Android SDK to ILoginProxy, with the constructor registering the instance
 * with Loader and as Instatnce. Login opens the SDK login. QiHu360CallbackMessage then passes the
 * returned access token to DoLogin. webLogin checks that token with the login server and stores
 * the platform account id from the reply, both here and in the SDK. It then raises LoginResult
 * once.
 */
using Assets.Script.LoginProxy;
using System;
using System.Text;
using UnityEngine;

namespace Assets.Script.LoginProxy
{
    class QiHu360GameLoader : MonoBehaviour, ILoginProxy
    {
        bool isInit;

        public QiHu360GameLoader()
        {
            Loader.LoginProxy = this;
            QiHu360GameLoader.Instatnce = this;

        }

        public event EventHandler<LoginSuccessEventArgs> LoginResult;

        public void Destroy()
        {
            UnityEngine.Object.Destroy(this);
        }


        public void InitSdk()
        {
            QiHu360GameSdk.init();
        }

        public void Login(string account)
        {
            QiHu360GameSdk.login(false, String.Empty);
        }

        /// <summary>
        /// Called by QiHu360CallbackMessage when the SDK reports a successful login. The token is
        /// forwarded without changes.
        /// </summary>
        internal void DoLogin(string accessToken)
        {
            webLogin(accessToken);
        }

        private void webLogin(string accessToken)
        {

            string deviceId = SystemInfo.deviceUniqueIdentifier;
            // The access token is inserted into the query unescaped.
            string loginCheck = string.Format("https://login.example/login/api/QiHu360Game.aspx?accessToken={0}&phoneid={1}", accessToken, deviceId);
            LDownloadTask progDownloadTask = null;
            // Called repeatedly. The first call creates the download, later calls return false
            // while it is pending, and the call that handles the finished download returns true.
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
                        var res = GameServerStatus.FromXmlString(xml);
                        // These two steps run before the Error check. As a result,
                        // PlatformAccountId and the SDK's user id are set even from a reply that
                        // reports an error.
                        PlatformAccountId = res.PlatformAccountId;
                        QiHu360GameSdk.setUserId(res.PlatformAccountId);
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

        /// <summary>
        /// Returns true for any account without contacting the SDK.
        /// </summary>
        public bool AutoLogin(string account)
        {
            return true;
        }


        public void Logoff()
        {
            QiHu360GameSdk.logout();
        }

        public void Pay(string info, int price)
        {

        }

        public void SuccessLogin()
        {

        }

        public string Name
        {
            get { return "qihu360"; }
        }

        public static QiHu360GameLoader Instatnce
        {
            get;
            private set;
        }

        /// <summary>
        /// Exit asks for no confirmation and only calls the SDK's destroy.
        /// </summary>
        public void Exit()
        {

            QiHu360GameSdk.destroy();
        }

        public string PlatformAccountId { get; private set; }
    }
}
