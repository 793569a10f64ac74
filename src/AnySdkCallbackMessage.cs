/*
 * Receives JSON callback strings from the login SDK and reads callbackType, code and data with
 * LitJson. Login and account-change results go to AnySdkGameLoader.Instatnce.webLogin, exit to
 * Exit_dalvatra, and back-to-main to the login form's LogoffForm. Every log line is also shown as
 * an Android toast.
 */
using UnityEngine;
using LitJson;
using System;

public class AnySdkCallbackMessage : MonoBehaviour
{
    public void OnAnySdkCallback(String jsonstr)
    {
        log("UnityClient AnySdkCallbackMessage - OnAnySdkCallback message received");
        // Expects callbackType and data as strings and code as an int; other JSON types make the
        // casts throw. Unknown callbackType values are ignored.
        JsonData json = JsonMapper.ToObject(jsonstr);
        String callbackType = (String)json["callbackType"];
        int code = (int)json["code"];
        JsonData data = json["data"];
        switch (callbackType)
        {
            case AnySdkConstants.CALLBACKTYPE_InitSDK:
                this.OnInitResult(code, (String)data);
                break;
            case AnySdkConstants.CALLBACKTYPE_Login:
                this.OnLoginResult(code, (String)data);
                break;
            case AnySdkConstants.CALLBACKTYPE_ChangeAccount:
                this.OnChangeAccountCallback(code, (String)data);
                break;
            case AnySdkConstants.CALLBACKTYPE_ExitSDK:
                this.OnExitSDK(code, (String)data);
                break;
            case AnySdkConstants.CALLBACKTYPE_BackToMain:
                this.OnBackToMain();
                break;
        }
    }

    private void OnBackToMain()
    {
        // Needs Loader.INS and its FrmLogin, so this message must arrive after Loader's
        // resource-load callback has built the forms.
        Loader.INS.FrmLogin.LogoffForm();
    }

    private void OnInitResult(int code, string msg)
    {
        log(String.Format("AnySdkCallbackMessage - OnInitResult: code={0}, msg={1}", code, msg));
        // Unity's SendMessage logs an error if no component on this GameObject has setMessage.
        SendMessage("setMessage", String.Format("AnySdkCallbackMessage - OnInitResult: code={0}, msg={1}", code, msg));
        if (code == AnySdkStatusCode.INIT_SUCCESS)
        {
        }
        else
        {
            log(String.Format("Failed initing Baidu game sdk, code={0}, msg={1}", code, msg));
        }
    }

    private void OnLoginResult(int code, string msg)
    {
        log(String.Format("AnySdkCallbackMessage - OnLoginResult: code={0}", code));
        SendMessage("setMessage", String.Format("AnySdkCallbackMessage - OnLoginResult: code={0}, msg={1}", code, msg));
        // Code 1 passes the data string to webLogin, -1 is logged as leaving the login UI, and any
        // other code is logged as a failure.
        if (code == AnySdkStatusCode.LOGIN_SUCCESS)
        {
            Assets.Script.LoginProxy.AnySdkGameLoader.Instatnce.webLogin(msg);
        }
        else if (code == AnySdkStatusCode.LOGIN_FAIL)
        {
            log("login UI exit, back to game UI");
        }
        else
        {
            log(String.Format("Failed login, code={0}, msg={1}", code, msg));
        }
    }

    private void OnLogout(int code, string msg)
    {
    }

    private void OnPayCallback(int code, JsonData jsonOrder)
    {
        log(String.Format("AnySdkCallbackMessage - OnPayCallback: code={0}", code));
        Debug.Log(String.Format("AnySdkCallbackMessage - OnPayCallback: code={0}", code));
        if (code == AnySdkStatusCode.PAY_SUCCESS)
        {
            String orderId = (String)jsonOrder["orderId"];
            int orderAmount = (int)jsonOrder["orderAmount"];
            String payWayName = (String)jsonOrder["payWayName"];
            log(String.Format("UCCallbackMessage - received order info: orderId={0}, orderAmount={1:0.00}, payWayName={2}", orderId, orderAmount, payWayName));
        }
        else if (code == AnySdkStatusCode.PAY_FAIL)
        {
        }
    }

    private void OnChangeAccountCallback(int code, string msg)
    {
        log(String.Format("AnySdkCallbackMessage - OnChangeAccountCallback: code={0}", code));
        Debug.Log(String.Format("AnySdkCallbackMessage - OnChangeAccountCallback: code={0}", code));
        // Account changes reuse the login path, so the same code meanings apply.
        OnLoginResult(code, msg);
    }

    private void OnExitSDK(int code, string msg)
    {
        log(String.Format("AnySdkCallbackMessage - OnExitSDK: code={0}", code));
        Debug.Log(String.Format("AnySdkCallbackMessage - OnExitSDK: code={0}", code));
        // Exit is forwarded whatever the code is.
        Assets.Script.LoginProxy.AnySdkGameLoader.Instatnce.Exit_dalvatra();
    }

    private void log(String msg)
    {
        // Every log pops a toast on Android; elsewhere ShowAndroidToast falls back to
        // Debug.LogError.
        Loader.ShowAndroidToast(msg);
        print(msg);
    }
}
