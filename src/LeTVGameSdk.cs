/*
 * Static wrapper around the LeTV SDK's Java class. Each public call prints a trace line and then
 * calls a static Java method by name with no arguments; init maps to initSDK.
 */
using UnityEngine;
 
// 乐视游戏sdk代理类
public class LeTVGameSdk : MonoBehaviour {
     
    private const string SDK_JAVA_CLASS = "cn.letv.gamesdk.unity3d.LeTVSDK";
     
    //初始化
    public static void init() {
        log("Unity3D init calling...");
        callSdkApi("initSDK", new object[] { });      
    }
     
     
    // 用户登录
    public static void login() {
        log("Unity3D login calling...");
        callSdkApi("login", new object[] { } );
    }
     
    // 注销账号
    public static void logout() {
        log("Unity3D logout calling...");
        callSdkApi("logout", new object[] { });
    }
     
    // 销毁游戏sdk，释放资源
    public static void destroy() {
        log("Unity3D destroy calling...");
        callSdkApi("destroy", new object[] { });
    }
 
    // 调用java API
    private static void callSdkApi(string apiName, params object[] args) {
        // A fresh class handle is created per call and released by the using block; the name must
        // match a static method on SDK_JAVA_CLASS.
        using (var actClass = new AndroidJavaClass(SDK_JAVA_CLASS)) {
            actClass.CallStatic(apiName, args);
        }
    }
     
    // 打印log
    public static void log(string msg) {
        print(msg);
    }
}
