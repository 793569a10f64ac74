/*
 * Static wrapper that calls the Baidu SDK's Java class by method name and passes the arguments
 * through unchanged. The two getters read values from that class and are meant for use after a
 * successful login.
 */
using UnityEngine;
 
// 百度游戏sdk代理类
public class BaiduGameSdk : MonoBehaviour {
     
    private const string SDK_JAVA_CLASS = "cn.baidu.gamesdk.unity3d.BaiduGameSdk";
     

     
    //百度SDK-登录
    public static void login(bool enableGameAccount, string gameAccountTitle) {
        callSdkApi("login", new object[] { enableGameAccount, gameAccountTitle } );      
    }
     
    //初始化
    public static void init() {
        callSdkApi("initSDK", new object[] { });      
    }
     
    // 获取登录用户的uid，需要在登录成功后使用
    public static string getLoginUid() {
        log("Unity3D getLoginUid calling...");
        using (var actClass = new AndroidJavaClass(SDK_JAVA_CLASS)) {
            // A new class handle is made for each call and disposed afterwards; the Java method's
            // return value is passed back as a string.
            return actClass.CallStatic<string>("getLoginUid");
        }
    }
     
    // 获取登录用户的access token，需要在登录成功后使用
    public static string getLoginAccessToken() {
        log("Unity3D getLoginAccessToken calling...");
        using (var actClass = new AndroidJavaClass(SDK_JAVA_CLASS)) {
            return actClass.CallStatic<string>("getLoginAccessToken");
        }
    }
     
    // 注销账号
    public static void logout() {
        callSdkApi("logout", new object[] { });
    }
     
    // 销毁游戏sdk，释放资源
    public static void destroy() {
        callSdkApi("destroy", new object[] { });
    }
 
    // 调用java API
    private static void callSdkApi(string apiName, params object[] args) {
        using (var actClass = new AndroidJavaClass(SDK_JAVA_CLASS)) {
            // The name must match a static method of SDK_JAVA_CLASS that takes these arguments;
            // nothing is returned to C#.
            actClass.CallStatic(apiName, args);
        }
    }
     
    // 打印log
    private static void log(string msg) {
        print(msg);
    }
}
