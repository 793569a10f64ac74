/*
 * Receives JSON messages from the Tencent SDK and routes them by callbackType. Login data is a
 * nested JSON object, and its openid, openkey, userip, platformType and mid fields go to
 * TencentGameLoader.Instatnce.webLogin. A change-account message is parsed into the same shape and
 * reuses the login handler, so switching accounts starts a fresh server login. Init results are
 * logged and forwarded to setMessage, and each log goes to a toast and the console.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using Assets.Script;
using Assets.Script.LoginProxy;

public class TencentCallbackMessage : MonoBehaviour
{

    private static Dictionary<string, int> _payOrderIndex = new Dictionary<string, int>();

    public void OnTencentCallback(string jsonstr)
    {
        log("UnityClient TencentCallbackMessage - OnTencentCallback message: jsonstr=" + jsonstr);
        JsonData jsonObj = JsonMapper.ToObject(jsonstr);
        string callbackType = (string)jsonObj["callbackType"];
        int code = (int)jsonObj["code"];
        var jsonOrder = jsonObj["data"];

        switch (callbackType)
        {
            case TencentConstants.CALLBACKTYPE_InitSDK:
                OnInitResult(code, (string)jsonOrder);
                break;
            case TencentConstants.CALLBACKTYPE_Login:
                // Re-parsing data.ToString() gives the nested object its own JsonData. Only the
                // Login case does this.
                JsonData order = JsonMapper.ToObject(jsonObj["data"].ToString());
                OnLoginResult(code, order);
                break;
            case TencentConstants.CALLBACKTYPE_ChangeAccount:
                // For ChangeAccount, data must be a JSON string whose text is itself JSON, because
                // OnChangeAccountCallback parses it.
                OnChangeAccountCallback(code, (string)jsonOrder);
                break;
        }
    }

    private void OnInitResult(int code, string msg)
    {
        log(String.Format("TencentCallbackMessage - OnInitResult: code={0}, msg={1}", code, msg));
        this.SendMessage("setMessage", String.Format("TencentCallbackMessage - OnInitResult: code={0}, msg={1}", code, msg));
        if (code == TencentStatusCode.INIT_SUCCESS)
        {
        }
        else
        {
            log(String.Format("Failed initing Tencent game sdk, code={0}, msg={1}", code, msg));
        }
    }

    private void OnLoginResult(int code, JsonData jsonOrder)
    {
        log(String.Format("TencentCallbackMessage - OnLoginResult: code={0}", code));
        Debug.Log(String.Format("TencentCallbackMessage - OnLoginResult: code={0}", code));
        if (code == TencentStatusCode.LOGIN_SUCCESS)
        {
            var openid = (string)jsonOrder["openid"];
            var openkey = (string)jsonOrder["openkey"];
            var userip = (string)jsonOrder["userip"];
            // platformType must be a JSON integer and is sent to the server as decimal text. The
            // other four fields must be JSON strings.
            var platformType = (int)jsonOrder["platformType"];
            var mid = (string)jsonOrder["mid"];
            log("login success");
            // Instatnce must already be set by constructing TencentGameLoader, otherwise this
            // throws NullReferenceException.
            TencentGameLoader.Instatnce.webLogin(openid, openkey, userip, platformType.ToString(), mid);

        }
    }

    private void OnLogout(int code, string msg)
    {
    }

    private void OnPayCallback(int code, JsonData jsonOrder)
    {
        log(String.Format("AnySdkCallbackMessage - OnPayCallback: code={0}", code));
        Debug.Log(String.Format("AnySdkCallbackMessage - OnPayCallback: code={0}", code));
        if (code == TencentStatusCode.PAY_SUCCESS)
        {
            // A successful order needs orderId and payWayName as strings and orderAmount as an
            // integer. The format {1:0.00} prints the amount with two decimals, so 6 appears as
            // 6.00.
            string orderId = (string)jsonOrder["orderId"];
            int orderAmount = (int)jsonOrder["orderAmount"];
            string payWayName = (string)jsonOrder["payWayName"];

            log(String.Format("UCCallbackMessage - received order info: orderId={0}, orderAmount={1:0.00}, payWayName={2}", orderId, orderAmount, payWayName));
        }
        else if (code == TencentStatusCode.PAY_FAIL)
        {

        }
    }

    private void OnChangeAccountCallback(int code, string msg)
    {
        log(String.Format("AnySdkCallbackMessage - OnChangeAccountCallback: code={0}", code));
        Debug.Log(String.Format("AnySdkCallbackMessage - OnChangeAccountCallback: code={0}", code));
        // The change-account code is passed on unchanged, so only LOGIN_SUCCESS, which is 1, leads
        // to a new webLogin.
        OnLoginResult(code, JsonMapper.ToObject(msg));
    }

    private void OnExitSDK(int code, string msg)
    {
    }

    private void log(string msg)
    {
        Loader.ShowAndroidToast(msg);
        MonoBehaviour.print(msg);
    }
}

public class TencentConstants
{
    public const int LOGLEVEL_ERROR = 0;
    public const int LOGLEVEL_WARN = 1;
    public const int LOGLEVEL_DEBUG = 2;
    public const int ORIENTATION_PORTRAIT = 0;
    public const int ORIENTATION_LANDSCAPE = 1;
    //callback type
    public const String CALLBACKTYPE_InitSDK = "InitSDK";
    public const String CALLBACKTYPE_Login = "Login";
    public const String CALLBACKTYPE_Pay = "Pay";
    public const String CALLBACKTYPE_ChangeAccount = "ChangeAccount";
}
