/*
 * A static bridge to the QiHu360 Java SDK class, where each method calls one static Java method by
 * name through a short-lived AndroidJavaClass. login passes its two arguments as boxed values.
 * setUserId forwards the platform account id that QiHu360GameLoader receives from the login
 * server. Only destroy prints a line before making its call.
 */
using System;
using UnityEngine;

public class QiHu360GameSdk : MonoBehaviour
{
    private static readonly string SDK_JAVA_CLASS = "cn.qihu360.gamesdk.unity3d.QiHu360GameSdk";

    public static void login(Boolean enableGameAccount, string gameAccountTitle)
    {
        callSdkApi("login", enableGameAccount, gameAccountTitle);
    }

    public static void setUserId(string userId)
    {
        callSdkApi("setUserId", userId);
    }

    public static void init()
    {
        callSdkApi("initSDK");
    }

    public static void logout()
    {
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
