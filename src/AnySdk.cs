/*
 * Each public method logs, then calls the matching static method on the AnySDK Java class with no
 * arguments; nothing is returned to the caller.
 */
using UnityEngine;

public class AnySdk : MonoBehaviour {
    private const string SDK_JAVA_CLASS = "cn.anysdk.gamesdk.unity3d.AnySdk";

    public static void init() {
        log("Unity3D init calling...");
        callSdkApi("initSDK", new object[] { });
    } 

    public static void login() { 
        log("Unity3D login calling...");
        callSdkApi("login", new object[] { });
    } 

    public static void logout() { 
        log("Unity3D logout calling...");
        callSdkApi("logout", new object[] { });
    }

    public static void destroy() {
        log("Unity3D destroy calling...");
        callSdkApi("destroy", new object[] { });
    }

    private static void callSdkApi(string apiName, params object[] args) {
        // A new Java class handle is made for each call and disposed right after.
        using (AndroidJavaClass jct = new AndroidJavaClass(SDK_JAVA_CLASS)) {
            jct.CallStatic(apiName, args);
        } 
    } 

    private static void log(string msg) 
    { 
        print(msg);
    }
}
