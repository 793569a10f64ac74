/*
 * Baidu channel login proxy: the component registers itself with Loader when created and hands
 * init, login and logout to BaiduGameSdk. A session id passed to DoLogin is checked with the login
 * server through a download polled by Loader.Invoke. The reply becomes a GameServerStatus, and the
 * outcome is raised as LoginResult: success with that status, or failure with a message.
 */
using System;
using UnityEngine;
using System.Text;
using LitJson;

namespace Assets.Script.LoginProxy
{
    class BaiduGameLoader : MonoBehaviour, ILoginProxy
    {
        #region public interface
        /// <summary>
        /// The constructor runs when the component is created; if more than one is created, the
        /// last one sets Loader.LoginProxy and Instatnce.
        /// </summary>
        public BaiduGameLoader()
        {
            Loader.LoginProxy = this;
            Instatnce = this;
        }

        public event EventHandler<LoginSuccessEventArgs> LoginResult;

        public void InitSdk()
        {
            BaiduGameSdk.init();
        }

        public void Login(string account)
        {
			BaiduGameSdk.login(false,string.Empty);
        }

        internal void DoLogin(string sid)
        {
            webLogin(sid);
        }

        private void webLogin(string account)
        {
            string deviceId = SystemInfo.deviceUniqueIdentifier;
            string loginCheck = string.Format("https://login.example/login/api/BaiduGame.aspx?uid={0}&phoneid={1}", account, deviceId);
            LDownloadTask progDownloadTask = null;
            // The task lives in the captured variable between calls; the callback returns false
            // while the download runs, and true once LoginResult has been raised or skipped for
            // lack of handlers.
            Loader.Invoke(k =>
            {
                if (progDownloadTask == null)
                {
                    Loader.ShowAndroidToast("服务访问地址 " + loginCheck.Split('?')[0]);
                    progDownloadTask = new LDownloadTask(loginCheck, 0);
                }
                // IsDone polls the task; a timeout of 0 sets no time limit, so this waits until
                // WWW finishes.
                if (progDownloadTask.IsDone)
                {
                    Loader.ShowAndroidToast("mm " + progDownloadTask.ErrorMessage);
                    if (string.IsNullOrEmpty(progDownloadTask.ErrorMessage))
                    {
                        Loader.ShowAndroidToast("byt count" + progDownloadTask.Bytes.Length);
                        string jsonString = System.Text.Encoding.UTF8.GetString(progDownloadTask.Bytes);
                        Debug.Log(jsonString);
                        // The body is parsed as the login server's XML reply despite the
                        // variable's name; a reply that is not XML makes XElement.Parse throw.
                        var status = GameServerStatus.FromXmlString(jsonString);
                        // An empty Error means success, and only then is Status set; ErrorMsg is
                        // set only on failure.
                        if (string.IsNullOrEmpty(status.Error))
                        {
                            if (LoginResult != null)
                            {
                                LoginResult(this, new LoginSuccessEventArgs() { IsSucess = true, Status = status });
                            }
                        }
                        else
                        {
                            
                            if (LoginResult != null)
                            {
                                LoginResult(this, new LoginSuccessEventArgs() { ErrorMsg = status.Error, IsSucess = false });
                            }
                        }
                    }
                    else
                    {
                        // Both transfer errors and the task's timeout message arrive here.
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

        /// <summary>
        /// Reports success without calling the SDK or the server.
        /// </summary>
        public bool AutoLogin(string account)
        {
            return true;

        }

        public void Logoff()
        {
            BaiduGameSdk.logout();
        }


        public void SuccessLogin()
        {

        }

        public string Name
        {
            get { return "baidu"; }
        }

        public static BaiduGameLoader Instatnce
        {
            get;
            private set;
        }
        #endregion

        /// <summary>
        /// Only the popup's OK answer quits; cancel leaves the game running.
        /// </summary>
        public void Exit() 
        {
            Loader.INS.FrmPopup.SendData(LLang.Trans("是否退出游戏?"), PopupStyle.OKCannecl,
                (quit) => { if (quit) Application.Quit(); });
            Loader.INS.FrmPopup.ShowDialog();
        }
    }

    public class LoginSuccessEventArgs : EventArgs
    {
        public bool IsSucess { get; set; }

        public string ErrorMsg { get; set; }

        //只在IsSucess的时候有效
        internal GameServerStatus Status { get; set; }
    }
}
