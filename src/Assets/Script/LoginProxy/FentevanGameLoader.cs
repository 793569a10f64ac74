/*
 * Adapts the Fentevan Android SDK to ILoginProxy. Login only opens the SDK's own login screen. The
 * SDK's answer reaches FentevanCallbackMessage, which uses the static Instatnce to call DoLogin
 * with a uid and a token that is already percent-encoded. webLogin sends those values and the
 * device id to the login server, parses the XML reply into a GameServerStatus and raises
 * LoginResult once with the outcome.
 */
using Assets.Script.LoginProxy;
using System;
using System.Text;
using UnityEngine;

namespace Assets.Script.LoginProxy
{
    class FentevanGameLoader : MonoBehaviour, ILoginProxy
    {
        bool isInit;

        /// <summary>
        /// Construction registers this object with Loader and as Instatnce. Each loader class shown
        /// assigns Loader.LoginProxy in its constructor, so the one constructed last is the one
        /// Loader uses.
        /// </summary>
        public FentevanGameLoader()
        {
            Loader.LoginProxy = this;
            FentevanGameLoader.Instatnce = this;

        }

        /// <summary>
        /// Raised once per webLogin attempt. On success IsSucess is true and Status is set. On
        /// failure IsSucess is false and ErrorMsg holds either the server's Error text or the
        /// download's error.
        /// </summary>
        public event EventHandler<LoginSuccessEventArgs> LoginResult;

        public void InitSdk()
        {
            FentevanGameSdk.init();
        }

        public void Login(string account)
        {
            FentevanGameSdk.login(false, String.Empty);
        }

        internal void DoLogin(string uid, string accessToken)
        {
            webLogin(uid, accessToken);
        }

        private void webLogin(string uid, string accessToken)
        {

            string deviceId = SystemInfo.deviceUniqueIdentifier;
            // The token goes into the query exactly as given, so it must arrive encoded, and the
            // platform parameter is always android.
            string loginCheck = string.Format("https://login.example/login/api/FenteVan.aspx?uid={0}&accessToken={1}&phoneid={2}&phonePlatformTypes={3}", uid, accessToken, deviceId,"android");
            LDownloadTask progDownloadTask = null;
            // The lambda is built to run repeatedly. It creates the download on its first call
            // only, and the closure keeps that task across calls. It returns false until IsDone,
            // then true after raising LoginResult.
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
            FentevanGameSdk.logout();
        }

        public void Pay(string info, int price)
        {

        }

        public void SuccessLogin()
        {

        }

        public string Name
        {
            get { return "fentevan"; }
        }

        public void Destroy()
        {
            UnityEngine.Object.Destroy(this);
        }

        public static FentevanGameLoader Instatnce
        {
            get;
            private set;
        }

        public void Exit()
        {

            FentevanGameSdk.destroy();
        }

        public string PlatformAccountId { get; private set; }
    }
}
