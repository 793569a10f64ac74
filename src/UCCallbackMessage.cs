/*
 * Receives the UC SDK's callbacks as JSON strings carrying callbackType, code and data, and passes
 * InitSDK and Login to their handlers; any other callbackType is ignored. A code of 1 means
 * success: init then sets UCGameSdk.IsSdkInitFinish, and login passes the data string to
 * UCGame.Instatnce.DoLogin. Every message is shown as a toast and printed.
 */
using LitJson;
using UnityEngine;
using UCGameSDK;
using Assets.Script.LoginProxy;

public class UCCallbackMessage : MonoBehaviour {

    ///////////////////////////////////////////////////////////
    /// UC Game Sdk - callback
    // SDK回调信息
    public void OnUCGameSdkCallback(string jsonstr)
    {
        log("UnityClient UCCallbackMessage - OnUCGameSdkCallback message: jsonstr=" + jsonstr);
        JsonData jd = JsonMapper.ToObject(jsonstr);

        string callbackType = (string)jd["callbackType"];
        // LitJson's explicit casts throw when a field holds another JSON type, so code must be a
        // JSON int, and data must be a JSON string for both handled types.
        int code = (int)jd["code"];
        JsonData data = jd["data"];
        switch (callbackType) {
            case "InitSDK":
                OnInitResult(code, (string)data);
                break;
            case "Login":
                OnLoginResult(code, (string)data);
                break;
        }
    }

    //SDK初始化返回函数
    private void OnInitResult(int code, string msg) {
        log(string.Format("UCCallbackMessage - OnInitResult: code={0}, msg={1}", code, msg));
        if (code == 1) {
            // 初始化SDK成功, UCGame.AutoLogin 等待它
            UCGameSdk.IsSdkInitFinish = true;
        } else {
            log(string.Format("Failed initing UC game sdk, code={0}, msg={1}", code, msg));
        }
    }

    //用户登录返回函数
    private void OnLoginResult(int code, string msg) {
        log(string.Format("UCCallbackMessage - OnLoginResult: code={0}, msg={1}", code, msg));
        // UCGame 在调用登录前关闭了登录按钮
        Loader.INS.FrmLogin.SetLoginEnable(true);
        // The login button is enabled again before the code is checked, so it can be used after a
        // failed login too.
        if (code == 1) {
            // 登录成功
            UCGame.Instatnce.DoLogin(msg);
        } else {
            log(string.Format("Failed login, code={0}, msg={1}", code, msg));
        }
    }

    // log函数
    private void log(string msg) {
        Loader.ShowAndroidToast(msg);
        print(msg);
    }
}
