/*
 * Receives LeTV SDK callbacks as JSON, reads callbackType, code and data, and routes them. Init
 * results are logged. A successful login passes the SDK's message to LeTVGameLoader.webLogin for
 * server checking. Account changes reuse the login handler, and BackToMain logs the player out to
 * the login form.
 */
using LitJson;
using UnityEngine;
using System.Collections.Generic;
using Assets.Script.LoginProxy;
 
public class LeTVCallbackMessage : MonoBehaviour {
    private static Dictionary<string, int> keyCodeCallbacks = new Dictionary<string, int>();
 
    ///////////////////////////////////////////////////////////
    /// LeTV Game Sdk - callback
    // SDK回调信息
    public void OnLeTVCallback(string jsonstr)
    {
        log("UnityClient OnLeTVCallback - message: jsonstr=" + jsonstr);
        // code must be a JSON integer and data a JSON string for the casts to succeed, even though
        // BackToMain reads neither.
        JsonData jd = JsonMapper.ToObject(jsonstr);
        
        string callbackType = (string)jd["callbackType"];
        int code = (int)jd["code"];
        JsonData data = jd["data"];
        switch (callbackType) {
            case LeTVConstants.CALLBACKTYPE_InitSDK:
                OnInitResult(code, (string)data);
                break;
            case LeTVConstants.CALLBACKTYPE_Login:
                OnLoginResult(code, (string)data);
                break;
            case LeTVConstants.CALLBACKTYPE_ChangeAccount:
                OnChangeAccountCallback(code, (string)data);
                break;
            case LeTVConstants.CALLBACKTYPE_BackToMain:
                OnBackToMain();
                break;
        }
    }

    private void OnBackToMain()
    {
        // Returns the UI to the login form through the loader's logoff step.
        Loader.INS.FrmLogin.LogoffForm();
    }
     
    //SDK初始化返回函数
    private void OnInitResult(int code, string msg) {
        log(string.Format("OnLeTVCallback - OnInitResult: code={0}, msg={1}", code, msg));
        SendMessage("setMessage", string.Format("OnLeTVCallback - OnInitResult: code={0}, msg={1}", code, msg));
        if (code == LeTVStatusCode.INIT_SUCCESS) {
            // 初始化SDK成功
        } else {
            log(string.Format("Failed initing LeTV game sdk, code={0}, msg={1}",  code, msg));
        }
    }
     
    //用户登录返回函数
    private void OnLoginResult(int code, string msg) {
        log(string.Format("OnLeTVCallback - OnLoginResult: code={0}, msg={1}", code, msg));
        SendMessage("setMessage", string.Format("OnLeTVCallback - OnLoginResult: code={0}, msg={1}", code, msg));
        // Success is 1 in LeTVStatusCode. The data string becomes webLogin's uid argument, which
        // is signed and sent to the server. LOGIN_ILLEGAL (-2) reaches the generic failure log.
        if (code == LeTVStatusCode.LOGIN_SUCCESS) {
            // 登录成功
            Assets.Script.LoginProxy.LeTVGameLoader.Instatnce.webLogin(msg);
        }  else if (code == LeTVStatusCode.LOGIN_FAIL) {
            log("login UI exit, back to game UI");
        } else {
            log(string.Format("Failed login, code={0}, msg={1}",  code, msg));
        }
    }

    private void OnLogout(int code, string msg) {
    }
     
     
    //用户切换返回函数
    private void OnChangeAccountCallback(int code, string msg) {
        log(string.Format("OnLeTVCallback - OnChangeAccountCallback: code={0}", code));
        Debug.Log(string.Format("OnLeTVCallback - OnChangeAccountCallback: code={0}", code));
        // An account switch is handled exactly like a new login result, so a success triggers a
        // fresh server check.
        OnLoginResult(code, msg);
    }
     

 
    // log函数
    private void log(string msg) {
        Loader.ShowAndroidToast(msg);
        print(msg);
    }
}
