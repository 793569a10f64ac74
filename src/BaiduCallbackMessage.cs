/*
 * Receives the Baidu SDK's callbacks as JSON strings and reads callbackType, code and data. Init,
 * login and account-change results are routed to handlers that log them as toasts and console
 * output. A successful login fetches the access token from the SDK and hands it to the Baidu
 * loader. An account change is treated as a fresh login result.
 */
using LitJson;
using UnityEngine;
using System.Collections.Generic;
using Assets.Script.LoginProxy;


 
public class BaiduCallbackMessage : MonoBehaviour {
    private static Dictionary<string, int> keyCodeCallbacks = new Dictionary<string, int>();
 
    ///////////////////////////////////////////////////////////
    /// Baidu Game Sdk - callback
    // SDK回调信息
    public void OnBaiduGameSdkCallback(string jsonstr)
    {
        log("BaiduCallbackMessage - OnBaiduGameSdkCallback message: jsonstr=" + jsonstr);
        // The casts need code to be a JSON integer and data a JSON string, or LitJson throws. A
        // callbackType with no case, such as Pay, is only logged.
        JsonData jd = JsonMapper.ToObject(jsonstr);
        
        string callbackType = (string)jd["callbackType"];
        int code = (int)jd["code"];
        JsonData data = jd["data"];
        switch (callbackType) {
            case BaiduConstants.CALLBACKTYPE_InitSDK:
                OnInitResult(code, (string)data);
                break;
            case BaiduConstants.CALLBACKTYPE_Login:
                OnLoginResult(code, (string)data);
                break;
            case BaiduConstants.CALLBACKTYPE_ChangeAccount:
                OnChangeAccountCallback(code, (string)data);
                break;
        }
    }
     
    //SDK初始化返回函数
    private void OnInitResult(int code, string msg) {
        log(string.Format("BaiduCallbackMessage - OnInitResult: code={0}, msg={1}", code, msg));
        // SendMessage delivers the text to any component on this GameObject that has a setMessage
        // method.
        SendMessage("setMessage", string.Format("BaiduCallbackMessage - OnInitResult: code={0}, msg={1}", code, msg));
        if (code == BaiduStatusCode.INIT_SUCCESS) {
            // 初始化SDK成功
            log("init succeeded C#1");
        } else {
            log(string.Format("Failed initing Baidu game sdk, code={0}, msg={1}",  code, msg));
        }
    }
     
    //用户登录返回函数
    private void OnLoginResult(int code, string msg) {
        log(string.Format("BaiduCallbackMessage - OnLoginResult: code={0}, msg={1}", code, msg));
        SendMessage("setMessage", string.Format("BaiduCallbackMessage - OnLoginResult: code={0}, msg={1}", code, msg));
        // Codes are compared with BaiduStatusCode, where success is 0. A cancel (-20) matches
        // neither branch and ends in the generic failure log.
        if (code == BaiduStatusCode.LOGIN_SUCCESS) {
            // 登录成功
			string sid = BaiduGameSdk.getLoginAccessToken();
            log("login succeeded");
            // DoLogin receives the access token read from the SDK, not the callback's msg.
            BaiduGameLoader.Instatnce.DoLogin(sid);
        }
        else if (code == BaiduStatusCode.LOGIN_FAIL) {
            log("login UI exit, back to game UI");
        } else {
            log(string.Format("Failed login, code={0}, msg={1}",  code, msg));
        }
    }

    private void OnLogout(int code, string msg) {
    }
     
    //用户支付返回函数
    private void OnPayCallback(int code, LitJson.JsonData jsonOrder) {
        log(string.Format("BaiduCallbackMessage - OnPayCallback: code={0}", code));
        Debug.Log(string.Format("BaiduCallbackMessage - OnPayCallback: code={0}", code));
        if (code == BaiduStatusCode.PAY_SUCCESS) {
            // 支付成功
            string orderId = (string)jsonOrder["orderId"];      // 订单号
            int orderAmount = (int)jsonOrder["orderAmount"];        // 订单总价，单位：分
            string payWayName = (string)jsonOrder["payWayName"];    // 支付方式名称
             
            log(string.Format("UCCallbackMessage - received order info: orderId={0}, orderAmount={1:0.00}, payWayName={2}",
                     orderId,
                     orderAmount,
                     payWayName));
        }
    }
     
    //用户切换返回函数
    private void OnChangeAccountCallback(int code, string msg) {
        log(string.Format("BaiduCallbackMessage - OnChangeAccountCallback: code={0}", code));
        Debug.Log(string.Format("BaiduCallbackMessage - OnChangeAccountCallback: code={0}", code));
        // Reusing the login handler means a switched account goes through the same token and
        // DoLogin path.
        OnLoginResult(code, msg);
    }
     
    // 退出SDK
    private void OnExitSDK(int code, string msg) {
    }
 
    // log函数
    private void log(string msg) {
        // Every log line is also shown as an Android toast, so each callback is visible on the
        // device.
        Loader.ShowAndroidToast(msg);
        print(msg);
    }
}
