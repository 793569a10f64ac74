// Stand-in for com.unity3d.player.UnityPlayer's currentActivity on the device (not rebuilt):
// showToast prints "toast: TEXT"; Login answers LJLoginProxy's onLoginSuccess, or onLoginFailed
// for an empty account; getMainifestMetaData reads the setting of the meta-data's name.
using System;
using LitJson;
using UnityEngine;

namespace JavaSide
{
    static class UnityPlayer
    {
        public static void Register()
        {
            var activity = new AndroidJavaObject(Activity);
            // Any static member other than currentActivity gives null in this stub, whereas Unity
            // throws an AndroidJavaException for a field the Java class lacks.
            AndroidJavaClass.Register("com.unity3d.player.UnityPlayer", (member, args) => member == "currentActivity" ? activity : null);
        }

        static object Activity(string method, object[] args)
        {
            switch (method)
            {
                case "showToast":
                    Console.WriteLine("toast: " + args[0]);
                    break;
                case "Login":
                    var json = new JsonData();
                    json["customparams"] = (string)args[0];
                    var account = Device.Account;
                    if (string.IsNullOrEmpty(account))
                    {
                        json["failtips"] = "no account";
                        PlayerLoop.UnitySendMessage(Device.ObjectName, "onLoginFailed", json.ToJson());
                        break;
                    }
                    json["username"] = account;
                    json["uid"] = ChannelSdk.Uid(account).ToString();
                    json["channelid"] = "lj";
                    json["productcode"] = "adv";
                    json["token"] = Guid.NewGuid().ToString("N");
                    json["channeluid"] = account;
                    json["channellabel"] = "lj";
                    PlayerLoop.UnitySendMessage(Device.ObjectName, "onLoginSuccess", json.ToJson());
                    break;
                case "getMainifestMetaData":
                    return Environment.GetEnvironmentVariable((string)args[0]);
            }
            // A method name not handled above returns null here, whereas Unity throws an
            // AndroidJavaException for a method the Java object lacks.
            return null;
        }
    }
}
