/*
 * Receives JSON messages from the QiHu360 SDK and routes them by callbackType. data is used as a
 * plain string. For Login that string is the access token itself, passed unchanged to
 * QiHu360GameLoader.Instatnce.DoLogin to start the server login. Init is logged and forwarded to
 * setMessage, and change-account is logged. No case routes Pay messages. Each log line goes to
 * both a toast and the console.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using LitJson;
using Assets.Script;
using Assets.Script.LoginProxy;

public class QiHu360CallbackMessage : MonoBehaviour
{

    private static Dictionary<string, int> _payOrderIndex = new Dictionary<string, int>();

    public void OnQiHu360Callback(string jsonstr)
    {
        log("QiHu360CallbackMessage - OnQiHu360Callback message: jsonstr=" + jsonstr);
        JsonData jsonObj = JsonMapper.ToObject(jsonstr);
        string callbackType = (string)jsonObj["callbackType"];
        int code = (int)jsonObj["code"];
        // data stays a JsonData. The string casts below require it to be a JSON string, so an
        // object or number in that field throws InvalidCastException.
        var jsonOrder = jsonObj["data"];

        switch (callbackType)
        {
            case QiHu360Constants.CALLBACKTYPE_InitSDK:
                OnInitResult(code, (string)jsonOrder);
                break;
            case QiHu360Constants.CALLBACKTYPE_Login:
                OnLoginResult(code, (string)jsonOrder);
                break;
            case QiHu360Constants.CALLBACKTYPE_ChangeAccount:
                OnChangeAccountCallback(code, (string)jsonOrder);
                break;
        }
    }

    private void OnInitResult(int code, string msg)
    {
        log(String.Format("QiHu360CallbackMessage - OnInitResult: code={0}, msg={1}", code, msg));
        // Calls setMessage on components of this GameObject. Unity logs an error if none of them
        // has that method.
        this.SendMessage("setMessage", String.Format("QiHu360CallbackMessage - OnInitResult: code={0}, msg={1}", code, msg));

        if (code == QiHu360StatusCode.INIT_SUCCESS)
        {
            log("init succeeded");
        }
        else
        {
            log(String.Format("Failed initing Fentevan game sdk, code={0}, msg={1}", code, msg));
        }
    }

    private void OnLoginResult(int code, string msg)
    {
        log(String.Format("QiHu360CallbackMessage - OnLoginResult: code={0}, msg={1}", code, msg));
        this.SendMessage("setMessage", String.Format("QiHu360CallbackMessage - OnLoginResult: code={0}, msg={1}", code, msg));
        if (code == QiHu360StatusCode.LOGIN_SUCCESS)
        {
            // When this SDK reports success, the data string is the access token.
            string accessToken = msg;

            log("login succeeded");
            log(String.Format("QiHu360CallbackMessage - OnLoginResult: code={0}", code));
            // Instatnce must already be set by constructing QiHu360GameLoader, otherwise this
            // throws NullReferenceException.
            QiHu360GameLoader.Instatnce.DoLogin(accessToken);

        }
        else
        {
            log(String.Format("Failed login, code={0}, msg={1}", code, msg));
        }

    }

    /// <summary>
    /// Turns every UTF-8 byte into %xx using lowercase hex. For example "a b" becomes "%61%20%62",
    /// and an empty string stays empty.
    /// </summary>
    public static string UrlEncode(string str)
    {
        StringBuilder sb = new StringBuilder();
        byte[] byStr = System.Text.Encoding.UTF8.GetBytes(str);
        for (int i = 0; i < byStr.Length; i++)
        {
            sb.Append(@"%" + byStr[i].ToString("x2"));
        }

        return (sb.ToString());
    }

    private void OnLogout(int code, string msg)
    {
    }

    private void OnPayCallback(int code, JsonData jsonOrder)
    {
        log(String.Format("QiHu360CallbackMessage - OnPayCallback: code={0}", code));
        Debug.Log(String.Format("QiHu360CallbackMessage - OnPayCallback: code={0}", code));
        if (code == QiHu360StatusCode.PAY_SUCCESS)
        {
        }
        else if (code == QiHu360StatusCode.PAY_FAIL)
        {

        }
    }

    private void OnChangeAccountCallback(int code, string msg)
    {
        log(String.Format("QiHu360CallbackMessage - OnChangeAccountCallback: code={0}", code));
        Debug.Log(String.Format("QiHu360CallbackMessage - OnChangeAccountCallback: code={0}", code));
    }

    private void OnExitSDK(int code, string msg)
    {
    }

    /// <summary>
    /// Each message goes to Loader.ShowAndroidToast and also to the Unity console.
    /// </summary>
    private void log(string msg)
    {
        Loader.ShowAndroidToast(msg);
        MonoBehaviour.print(msg);
    }
}

public class QiHu360Constants
{
    public const int LOGLEVEL_ERROR = 0;
    public const int LOGLEVEL_WARN = 1;
    public const int LOGLEVEL_DEBUG = 2;
    public const int ORIENTATION_PORTRAIT = 0;
    public const int ORIENTATION_LANDSCAPE = 1;
    //callback type
    public const String CALLBACKTYPE_InitSDK = "InitSDK";
    /// <summary>
    /// These strings are compared with callbackType in OnQiHu360Callback.
    /// </summary>
    public const String CALLBACKTYPE_Login = "Login";
    public const String CALLBACKTYPE_Pay = "Pay";
    public const String CALLBACKTYPE_ChangeAccount = "ChangeAccount";
}
