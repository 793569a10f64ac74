/*
 * Drives a login in which the Android activity shows the platform login and then hands the user's
 * parameters back as JSON, to be checked against the game's login server. Login and AutoLogin
 * differ only in the customparams tag they pass to the activity. That tag comes back in the
 * success JSON and is forwarded to the server. The success handler builds the query, polls a
 * download until it finishes and raises LoginResult with either the server status or an error
 * text.
 */
using UnityEngine;
using System.Text;
using System;
using LitJson;

namespace Assets.Script.LoginProxy
{
    class LJLoginProxy : MonoBehaviour, ILoginProxy
    {
        public LJLoginProxy()
        {
            Loader.LoginProxy = this;
        }

        public event EventHandler<LoginSuccessEventArgs> LoginResult;

        public string Name
        {
            get { return "lj"; }
        }

        public void InitSdk()
        {
            
        }

        public bool AutoLogin(string account)
        {
            // The tag "auto" or "manual" travels through the activity and returns as the
            // customparams field of the success JSON.
            CallActivityLogin("auto");
            return true;
        }

        public void Login(string account)
        {
            CallActivityLogin("manual");
        }

        public void Logoff()
        {
            // The UnityPlayer class handle and the current activity are both JNI references, so
            // the using blocks release them after the single call.
            using (var unityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (var activity = unityClass.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    activity.Call("Logout", string.Empty);
                }
            }
        }

        private void CallActivityLogin(string customparams)
        {
            using (var unityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (var activity = unityClass.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    activity.Call("Login", customparams);
                }
            }
        }

        //登陆成功回调函数，用户参数可在此函数中获得
        private void onLoginSuccess(string msg)
        {
            // The JSON must hold all eight named fields; they are URL-escaped into the query, and
            // the device identifier is appended as phoneid.
            var json = JsonMapper.ToObject(msg);
            string deviceId = SystemInfo.deviceUniqueIdentifier;
            string loginCheck = "https://203.0.113.10:8080/Api/LJLogin.aspx?" + GetParam(json, "username", "uid", "channelid", "productcode", "token", "channeluid", "customparams", "channellabel");
            loginCheck += "&phoneid=" + deviceId;
            LDownloadTask progDownloadTask = null;
            // The callback is built for repeated calls. The first call creates the download, later
            // calls return false until it is done, and the call that sees it done reports the
            // result and returns true.
            Loader.Invoke(k =>
            {
                if (progDownloadTask == null)
                {
                    // Only the part before '?' is shown, so the query holding the token stays out
                    // of the toast.
                    Loader.ShowAndroidToast("服务器访问地址 " + loginCheck.Split('?')[0]);
                    progDownloadTask = new LDownloadTask(loginCheck, 0);
                }
                if (progDownloadTask.IsDone)
                {
                    if (string.IsNullOrEmpty(progDownloadTask.ErrorMessage))
                    {
                        string jsonString = System.Text.Encoding.UTF8.GetString(progDownloadTask.Bytes);
                        // The body is decoded as UTF-8 and handed to FromXmlString; an empty Error
                        // counts as a successful login.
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
                            Debug.LogError(status.Error);
                            if (LoginResult != null)
                            {                                
                                LoginResult(this, new LoginSuccessEventArgs() { ErrorMsg = status.Error, IsSucess = false });                              
                            }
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

        //登陆失败回调函数，msg为出错提示信息，使用json格式吗，提示内容和自定义参数均放在json串中。
        private void onLoginFailed(string msg)
        {//先解析msg，然后做出相应的提示	
            Debug.Log("onLoginFailed" + msg);
            var json = LitJson.JsonMapper.ToObject(msg);
            // Both casts need string values in the JSON. The toast shows the raw message plus the
            // two fields taken from it.
            String failtips = (string)(json)["failtips"];
            String customparams = (string)(json)["customparams"];
            Loader.ShowAndroidToast(msg + " failtips:" + failtips + " customparmas:" + customparams);

        }

        /// <summary>
        /// Joins name=value pairs with '&amp;'. For names uid and token with values 42 and "a b",
        /// the result is uid=42&amp;token=a%20b. The length check keeps an empty names list from
        /// removing a character at index -1.
        /// </summary>
        private string GetParam(JsonData json, params string[] names)
        {
            StringBuilder sb = new StringBuilder();
            foreach(string name in names)
            {
                sb.AppendFormat("{0}={1}&", name, Uri.EscapeDataString(Convert.ToString(json[name])));
            }
            if (sb.Length > 0)
                sb.Remove(sb.Length - 1, 1);
            return sb.ToString();
        }

        public void Exit()
        {
        }
    }
}
