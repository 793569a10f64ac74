/*
 * A static bridge to the LovePlay Java SDK class. Each public method prints a line, then calls one
 * static Java method by name. callSdkApi creates an AndroidJavaClass for each call and disposes it
 * straight after, so no Java handle is kept between calls. None of the calls pass arguments.
 */
using Assets.Script;
using UnityEngine;

public class LovePlayGameSdk : MonoBehaviour
{
    private static readonly string SDK_JAVA_CLASS = "cn.loveplay.gamesdk.unity3d.LovePlaySdk";

    public static void init()
    {
        log("Unity3D init calling...");
        callSdkApi("initSDK");
    }

    public static void login()
    {
        log("Unity3D login calling...");
        callSdkApi("login");
    }

    public static void logout()
    {
        log("Unity3D logout calling...");
        callSdkApi("logout");
    }

    public static void destroy()
    {
        log("Unity3D destroy calling...");
        callSdkApi("destroy");
    }

    private static void callSdkApi(string apiName, params object[] args)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass(SDK_JAVA_CLASS))
        {
            jc.CallStatic(apiName, args);
        }
    }

    private static void log(string msg)
    {
        MonoBehaviour.print(msg);
    }
}
