// 百度常量定义
public class BaiduConstants {
     
    // log
    public const int LOGLEVEL_ERROR = 0;
    public const int LOGLEVEL_WARN = 1;
    public const int LOGLEVEL_DEBUG = 2;
     
    // 屏幕方向
    public const int ORIENTATION_PORTRAIT = 0;
    public const int ORIENTATION_LANDSCAPE = 1;
     
    // 回调类型
    public const string CALLBACKTYPE_InitSDK = "InitSDK";
    /// <summary>
    /// These strings must match the callbackType values in the SDK's JSON, since
    /// BaiduCallbackMessage switches on them.
    /// </summary>
    public const string CALLBACKTYPE_Login = "Login";
    public const string CALLBACKTYPE_Pay = "Pay";
    public const string CALLBACKTYPE_ChangeAccount = "ChangeAccount";
}
