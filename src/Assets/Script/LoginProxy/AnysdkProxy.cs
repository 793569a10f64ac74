/*
 * Defines the shared callback type names and result codes for AnySdk, plus a MonoBehaviour login
 * proxy that registers itself as the game's active login provider when it is constructed. Init,
 * login, logout and teardown are passed on to the AnySdk wrapper. The server reply given to
 * webLogin is parsed here and reported to subscribers through the LoginResult event. Exit tears
 * the SDK down, while the other exit path asks the player to confirm before quitting.
 */
using System;
using UnityEngine;
using LitJson;
using System.Security.Cryptography;
 
//常量定义
public class AnySdkConstants {
     
    // log
    public const int LOGLEVEL_ERROR = 0;
    public const int LOGLEVEL_WARN = 1;
    public const int LOGLEVEL_DEBUG = 2;
     
    // 屏幕方向
    public const int ORIENTATION_PORTRAIT = 0;
    public const int ORIENTATION_LANDSCAPE = 1;
     
    // 回调类型
    public const string CALLBACKTYPE_InitSDK = "InitSDK";
    public const string CALLBACKTYPE_Login = "Login";
    public const string CALLBACKTYPE_Pay = "Pay";
    public const string CALLBACKTYPE_ChangeAccount = "ChangeAccount";
    public const string CALLBACKTYPE_ExitSDK = "ExitSDK";
    public const string CALLBACKTYPE_BackToMain = "BackToMain";
}
 
//code 定义
class AnySdkStatusCode {
     
    // init
    public const int INIT_SUCCESS = 1;
    /// <summary>
    /// Success is 1 and failure -1 here, unlike the Baidu codes where success is 0, so each result
    /// must be compared against its own platform's class.
    /// </summary>
    public const int INIT_FAIL = -1;
     
    // login
    public const int LOGIN_SUCCESS = 1;
    public const int LOGIN_FAIL = -1;
     
    // pay
    public const int PAY_SUCCESS = 1;
    public const int PAY_FAIL = -1;
}





namespace Assets.Script.LoginProxy
{
    class AnySdkGameLoader : MonoBehaviour, ILoginProxy
    {
        #region public interface
        public AnySdkGameLoader()
        {
            // Registering in the constructor makes this instance both the loader's current proxy
            // and the static Instatnce; a later instance overwrites both.
            Loader.LoginProxy = this;
            Instatnce = this;
        }

        public event EventHandler<LoginSuccessEventArgs> LoginResult;

        public void Destroy()
        {
            Destroy(this);
        }

        public void InitSdk()
        {
            AnySdk.init();
        }

        public void Login(string account)
        {
            AnySdk.login();
        }

        public void Logoff()
        {
            AnySdk.logout();
        }

        public bool AutoLogin(string account)
        {
            return true;
        }

        public void webLogin(string msg)
        {
            // msg is already the server reply, so no request is made. An empty Error means success
            // and the parsed status is passed on; otherwise only the error text is sent, with
            // IsSucess false. With no subscribers, nothing is reported.
            var status = GameServerStatus.FromXmlString(msg);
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

        public void Pay(string info, int price)
        {

        }

        public void SuccessLogin()
        {
           
        }

        public string Name
        {
            get { return "anysdk"; }
        }

        public static AnySdkGameLoader Instatnce
        {
            get;
            private set;
        }
        #endregion

        public void Exit()
        {
            AnySdk.destroy();
        }

        public void Exit_dalvatra()
        {
            // Asks for confirmation first; the application quits only if the player picks OK.
            Loader.INS.FrmPopup.SendData(LLang.Trans("是否退出游戏?"), PopupStyle.OKCannecl,
                (quit) => { if (quit) Application.Quit(); });
            Loader.INS.FrmPopup.ShowDialog();
        }
    }
}
