/*
 * Replacement for UC's own Unity bridge (outside code that can't be had), with only the members
 * UCGame calls. Each forwards to the SDK's Java class through AndroidJavaClass, as the project's
 * BaiduGameSdk does; the SDK answers through UCCallbackMessage, which sets IsSdkInitFinish once
 * the SDK reports init success.
 */
using UnityEngine;

namespace UCGameSDK
{
    public class UCGameSdk
    {
        private const string SDK_JAVA_CLASS = "cn.uc.gamesdk.unity3d.UCGameSdk";

        public static bool IsSdkInitFinish { get; set; }

        public static void setLogLevel(int logLevel)
        {
            callSdkApi("setLogLevel", logLevel);
        }

        public static void setOrientation(int orientation)
        {
            callSdkApi("setOrientation", orientation);
        }

        public static void initSDK(bool debugMode, int logLevel, int cpId, int gameId, int serverId, string serverName,
            bool enablePayHistory, bool enableLogout)
        {
            callSdkApi("initSDK", debugMode, logLevel, cpId, gameId, serverId, serverName, enablePayHistory, enableLogout);
        }

        public static void setLoginUISwitch(int loginUISwitch)
        {
            callSdkApi("setLoginUISwitch", loginUISwitch);
        }

        public static void login(bool enableGameAccount, string gameAccountTitle)
        {
            callSdkApi("login", enableGameAccount, gameAccountTitle);
        }

        public static void logout()
        {
            callSdkApi("logout");
        }

        public static void exitSDK()
        {
            callSdkApi("exitSDK");
        }

        private static void callSdkApi(string apiName, params object[] args)
        {
            using (var sdkClass = new AndroidJavaClass(SDK_JAVA_CLASS))
            {
                sdkClass.CallStatic(apiName, args);
            }
        }
    }
}
