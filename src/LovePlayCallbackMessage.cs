/*
 * Receives LovePlay SDK callbacks as JSON and routes them by callbackType. Init results are
 * logged, and a successful login passes the SDK's message to LovePlayGameLoader.webLogin. An
 * account change reuses the login handler, and BackToMain logs the player out to the login form.
 * Every handler also toasts its message.
 */
using LitJson;
using UnityEngine;
using System.Collections.Generic;
using Assets.Script.LoginProxy;
 
public class LovePlayCallbackMessage : MonoBehaviour {
    private static Dictionary<string, int> keyCodeCallbacks = new Dictionary<string, int>();
 
    ///////////////////////////////////////////////////////////
    /// LovePlay Game Sdk - callback
    // SDK回调信息
    public void OnLovePlayCallback(string jsonstr)
    {
        log("UnityClient OnLovePlayCallback - OnLovePlayCallback message: jsonstr=" + jsonstr);
        // code must be a JSON integer and data a JSON string, otherwise the casts throw; unknown
        // callback types are only logged.
        JsonData jd = JsonMapper.ToObject(jsonstr);
        
        string callbackType = (string)jd["callbackType"];
        int code = (int)jd["code"];
        JsonData data = jd["data"];
        switch (callbackType) {
            case LovePlayConstants.CALLBACKTYPE_InitSDK:
                OnInitResult(code, (string)data);
                break;
            case LovePlayConstants.CALLBACKTYPE_Login:
                OnLoginResult(code, (string)data);
                break;
            case LovePlayConstants.CALLBACKTYPE_ChangeAccount:
                OnChangeAccountCallback(code, (string)data);
                break;
            case LovePlayConstants.CALLBACKTYPE_BackToMain:
                OnBackToMain();
                break;
        }
    }

    private void OnBackToMain()
    {
        Loader.INS.FrmLogin.LogoffForm();
    }
     
    //SDK初始化返回函数
    private void OnInitResult(int code, string msg) {
        log(string.Format("OnLovePlayCallback - OnInitResult: code={0}, msg={1}", code, msg));
        // The text goes to any component on the same GameObject that has a setMessage method.
        SendMessage("setMessage", string.Format("OnLovePlayCallback - OnInitResult: code={0}, msg={1}", code, msg));
        if (code == LovePlayStatusCode.INIT_SUCCESS) {
            // 初始化SDK成功
        } else {
            log(string.Format("Failed initing LovePlay game sdk, code={0}, msg={1}",  code, msg));
        }
    }
     
    //用户登录返回函数
    private void OnLoginResult(int code, string msg) {
        log(string.Format("OnLovePlayCallback - OnLoginResult: code={0}, msg={1}", code, msg));
        SendMessage("setMessage", string.Format("OnLovePlayCallback - OnLoginResult: code={0}, msg={1}", code, msg));
        // Success and failure codes come from LovePlayStatusCode; any code other than success or
        // LOGIN_FAIL falls to the generic failure log.
        if (code == LovePlayStatusCode.LOGIN_SUCCESS) {
            // 登录成功
            Assets.Script.LoginProxy.LovePlayGameLoader.Instatnce.webLogin(msg);
        }  else if (code == LovePlayStatusCode.LOGIN_FAIL) {
            log("login UI exit, back to game UI");
        } else {
            log(string.Format("Failed login, code={0}, msg={1}",  code, msg));
        }
    }

    private void OnLogout(int code, string msg) {
    }

     
    //用户切换返回函数
    private void OnChangeAccountCallback(int code, string msg) {
        log(string.Format("OnLovePlayCallback - OnChangeAccountCallback: code={0}", code));
        Debug.Log(string.Format("OnLovePlayCallback - OnChangeAccountCallback: code={0}", code));
        // Treating an account switch as a login result means a successful switch starts a new web
        // login.
        OnLoginResult(code, msg);
    }
     
     
 
    // log函数
    private void log(string msg) {
        // Each message is both toasted on the device and printed to the console.
        Loader.ShowAndroidToast(msg);
        print(msg);
    }
}
