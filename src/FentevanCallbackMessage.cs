/*
 * Receives JSON messages from the Fentevan SDK and routes them by their callbackType field. Each
 * message carries an integer code and a data field. A successful login takes accessToken and uid
 * from data, percent-encodes the token and hands both to FentevanGameLoader.Instatnce.DoLogin,
 * which starts the server login. Init, pay and change-account messages are only logged, and init
 * is also forwarded to setMessage. Each log line goes to both an Android toast and the Unity
 * console.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using LitJson;
using Assets.Script;
using Assets.Script.LoginProxy;

public class FentevanCallbackMessage : MonoBehaviour
{

    private static Dictionary<string, int> _payOrderIndex = new Dictionary<string, int>();

    public void OnFentevanCallBack(string jsonstr)
    {
        log("FentevanCallbackMessage - OnFentevanCallback message: jsonstr=" + jsonstr);
        JsonData jsonObj = JsonMapper.ToObject(jsonstr);
        // callbackType must be a JSON string and code a JSON integer, otherwise the LitJson casts
        // throw InvalidCastException.
        string callbackType = (string)jsonObj["callbackType"];
        int code = (int)jsonObj["code"];
        // data is re-parsed as JSON for every message before the switch runs. Init and
        // ChangeAccount receive its raw text instead of the parsed form.
        var jsonOrder = JsonMapper.ToObject(jsonObj["data"].ToString());

        // Any callbackType not listed here is ignored.
        switch (callbackType)
        {
            case FentevanConstants.CALLBACKTYPE_InitSDK:
                OnInitResult(code, jsonObj["data"].ToString());
                break;
            case FentevanConstants.CALLBACKTYPE_Login:
                OnLoginResult(code, jsonOrder);
                break;
            case FentevanConstants.CALLBACKTYPE_Pay:
                OnPayCallback(code, jsonOrder);
                break;
            case FentevanConstants.CALLBACKTYPE_ChangeAccount:
                OnChangeAccountCallback(code, jsonObj["data"].ToString());
                break;
        }
    }

    private void OnInitResult(int code, string msg)
    {
        log(String.Format("FentevanCallbackMessage - OnInitResult: code={0}, msg={1}", code, msg));
        // SendMessage calls setMessage on components of this GameObject. With the default options,
        // Unity logs an error if no component has that method.
        this.SendMessage("setMessage", String.Format("FentevanCallbackMessage - OnInitResult: code={0}, msg={1}", code, msg));
        if (code == FentevanStatusCode.INIT_SUCCESS)
        {
            log("init succeeded");
        }
        else
        {
            log(String.Format("Failed initing Fentevan game sdk, code={0}, msg={1}", code, msg));
        }
    }

    private void OnLoginResult(int code, JsonData jsonOrder)
    {
        log(String.Format("FentevanCallBackMessage - OnLoginResult: code={0}, msg={1}", code, jsonOrder));
        this.SendMessage("setMessage", String.Format("FentevanCallBackMessage - OnLoginResult: code={0}, AccessToken={1}", code, jsonOrder));
        if (code == FentevanStatusCode.LOGIN_SUCCESS)
        {
            log("abc");
            // uid must be a JSON integer for the cast to work. It is turned back into decimal text
            // for the query, while the token is percent-encoded first.
            var accessToken = jsonOrder["accessToken"].ToString();
            var uid = (int)jsonOrder["uid"];
            log("efg");
            log(String.Format("FentevanCallBackMessage - OnLoginResult: code={0}", uid));
            // Instatnce must already be set by constructing FentevanGameLoader, otherwise this
            // line throws NullReferenceException.
            FentevanGameLoader.Instatnce.DoLogin(uid.ToString(), UrlEncode(accessToken));
          
        }
        else
        {
            log(String.Format("Failed login, code={0}, msg={1}", code, jsonOrder));
        }

    }

    /// <summary>
    /// Percent-encodes every UTF-8 byte, not only reserved ones, using lowercase hex. For example
    /// "a+" becomes "%61%2b" and "é" becomes "%c3%a9". An empty string gives an empty result, and a
    /// null string throws inside GetBytes.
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
        log(String.Format("FentevanCallbackMessage - OnPayCallback: code123={0}", code));
        Debug.Log(String.Format("FentevanCallbackMessage - OnPayCallback: code123={0}", code));
        if (code == FentevanStatusCode.PAY_SUCCESS)
        {

        }
        else if (code == FentevanStatusCode.PAY_FAIL)
        {

        }
    }

    private void OnChangeAccountCallback(int code, string msg)
    {
        log(String.Format("FentevanCallbackMessage - OnChangeAccountCallback: code={0}", code));
        Debug.Log(String.Format("FentevanCallbackMessage - OnChangeAccountCallback: code={0}", code));
    }

    private void OnExitSDK(int code, string msg)
    {
    }

    /// <summary>
    /// Sends each message to Loader.ShowAndroidToast as well as to the Unity console.
    /// </summary>
    private void log(string msg)
    {
        Loader.ShowAndroidToast(msg);
        MonoBehaviour.print(msg);
    }
}

public class FentevanConstants
{
    public const int LOGLEVEL_ERROR = 0;
    public const int LOGLEVEL_WARN = 1;
    public const int LOGLEVEL_DEBUG = 2;
    public const int ORIENTATION_PORTRAIT = 0;
    public const int ORIENTATION_LANDSCAPE = 1;
    //callback type
    public const String CALLBACKTYPE_InitSDK = "InitSDK";
    /// <summary>
    /// These strings are compared with the callbackType field in OnFentevanCallBack.
    /// </summary>
    public const String CALLBACKTYPE_Login = "Login";
    public const String CALLBACKTYPE_Pay = "Pay";
    public const String CALLBACKTYPE_ChangeAccount = "ChangeAccount";
}
