/*
 * Login proxy for the LeTV SDK. It registers itself as the active proxy and static instance when
 * constructed, and passes init, login and logout on to the SDK wrapper. The uid the SDK returns is
 * checked by calling the game's login server with an MD5 signature. That request is polled to
 * completion and its outcome is reported through LoginResult. Exit asks the player to confirm
 * before quitting.
 */
using System;
using UnityEngine;
using System.Text;
using System.Security.Cryptography;
using LitJson;
namespace Assets.Script.LoginProxy
{
    class LeTVGameLoader : MonoBehaviour, ILoginProxy
    {
        #region public interface
        public LeTVGameLoader()
        {
            Loader.LoginProxy = this;
            Instatnce = this;
        }

        public event EventHandler<LoginSuccessEventArgs> LoginResult;

        /// <summary>
        /// Returns the MD5 digest of the UTF-8 bytes as 32 lowercase hex characters. Each byte is
        /// padded to two digits, so 0x0a becomes "0a" rather than "a".
        /// </summary>
        public static string Encrypt_MD5_UTF8(string appKey)
        {
            
            MD5 md5 = new MD5CryptoServiceProvider();
            byte[] fromData = System.Text.Encoding.GetEncoding("utf-8").GetBytes(appKey);
            byte[] targetData = md5.ComputeHash(fromData);
            StringBuilder byte2String = new StringBuilder(32);
            for (int i = 0; i < targetData.Length; i++)
            {
                byte2String.Append(targetData[i].ToString("x").PadLeft(2, '0'));
            }
            return byte2String.ToString();
        }

        private string secret = "YOUR_SIGN_SECRET";
        public void InitSdk()
        {
            LeTVGameSdk.init();
        }

        public void Login(string account)
        {
            LeTVGameSdk.login();
        }

        public void webLogin(string uid)
        {
            // The signature is the MD5 of the uid followed by the secret, which lets the server
            // check the uid using the same secret.
            string temp = Encrypt_MD5_UTF8(uid + secret);
            string deviceId = SystemInfo.deviceUniqueIdentifier;
            string loginCheck = string.Format("https://192.168.2.98/LoginWeb/Api/LeTVGame.aspx?phoneid={0}&uid={1}&sign={2}", deviceId, uid, temp);
            LDownloadTask progDownloadTask = null;
            // The first call starts the download, later calls return false until it completes, and
            // then the result is reported and true is returned.
            Loader.Invoke(k =>
            {
                if (progDownloadTask == null)
                {
                    // Only the address part before '?' is toasted, which keeps uid and sign out of
                    // the message.
                    Loader.ShowAndroidToast("服务访问地址 " + loginCheck.Split('?')[0]);
                    progDownloadTask = new LDownloadTask(loginCheck, 0);
                }
                if (progDownloadTask.IsDone)
                {
                    if (string.IsNullOrEmpty(progDownloadTask.ErrorMessage))
                    {
                        string jsonString = System.Text.Encoding.UTF8.GetString(progDownloadTask.Bytes);
                        Debug.Log(jsonString);
                        // The body is logged and then parsed by FromXmlString; an empty Error
                        // means the server accepted the login.
                        var status = GameServerStatus.FromXmlString(jsonString);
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
                        // A download failure puts the download's error text in ErrorMsg, alongside
                        // IsSucess false.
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

        public bool AutoLogin(string account)
        {
            return true;
        }

        public void Logoff()
        {
            LeTVGameSdk.logout();
        }

        public void Pay(string info, int price)
        {

        }

        public void SuccessLogin()
        {

        }

        public string Name
        {
            get { return "letv"; }
        }

        public void Destroy()
        {
            Destroy(this);
        }

        public static LeTVGameLoader Instatnce
        {
            get;
            private set;
        }
        public string PlatformAccountId
        {
            get;
            private set;
        }
        #endregion

        public void Exit()
        {
            Loader.INS.FrmPopup.SendData(LLang.Trans("是否退出游戏?"), PopupStyle.OKCannecl,
                (quit) => { if (quit) Application.Quit(); });
            Loader.INS.FrmPopup.ShowDialog();
        }
    }
}
