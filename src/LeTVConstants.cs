// LeTV常量定义
public class LeTVConstants {
     
    // 屏幕方向
    public const int ORIENTATION_PORTRAIT = 0;
    public const int ORIENTATION_LANDSCAPE = 1;
     
    // 回调类型
    public const string CALLBACKTYPE_InitSDK = "InitSDK";
    /// <summary>
    /// The callback dispatcher matches these strings against callbackType. Pay and ExitSDK have
    /// constants but no case there, so those callbacks are only logged.
    /// </summary>
    public const string CALLBACKTYPE_Login = "Login";
    public const string CALLBACKTYPE_Pay = "Pay";
    public const string CALLBACKTYPE_ChangeAccount = "ChangeAccount";
    public const string CALLBACKTYPE_ExitSDK = "ExitSDK";
    public const string CALLBACKTYPE_BackToMain = "BackToMain";
}
