/*
 * Stand-in for a channel SDK's Java class (a sign-in service, not rebuilt). It answers as the
 * channel's callback receiver parses: a UnitySendMessage of JSON {"callbackType", "code", "data"}
 * to the receiver's method. initSDK answers InitSDK with the receiver's success code; login
 * answers Login with its success code and the data that receiver reads, for the SDK_ACCOUNT
 * account, or with its failure code when that is empty; where the receiver handles them, logout
 * answers BackToMain and destroy answers ExitSDK. Other calls do nothing.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using LitJson;
using UnityEngine;

namespace JavaSide
{
    class ChannelSdk
    {
        public static readonly ChannelSdk[] All =
        {
            new ChannelSdk("cn.baidu.gamesdk.unity3d.BaiduGameSdk", "OnBaiduGameSdkCallback", 0, 0, -21, (account, args) => "login ok"),
            new ChannelSdk("cn.qihu360.gamesdk.unity3d.QiHu360GameSdk", "OnQiHu360Callback", 10, 1, -1, (account, args) => account),
            new ChannelSdk("cn.fentevan.gamesdk.unity3d.FentevanGameSdk", "OnFentevanCallBack", 10, 1, -1,
                (account, args) => Json("accessToken", account, "uid", Uid(account))) { m_initData = "{}", m_failData = "{}" },
            new ChannelSdk("cn.tencent.gamesdk.unity3d.TencentGameSdk", "OnTencentCallback", 1, 1, -1,
                (account, args) => Json("openid", account, "openkey", Guid.NewGuid().ToString("N"), "userip", "127.0.0.1",
                    "platformType", (string)args[0] == "wx" ? 2 : 1, "mid", Uid(account).ToString())) { m_failData = "{}" },
            new ChannelSdk("cn.letv.gamesdk.unity3d.LeTVSDK", "OnLeTVCallback", 10, 1, -1, (account, args) => account) { m_logoutBacksToMain = true },
            new ChannelSdk("cn.loveplay.gamesdk.unity3d.LovePlaySdk", "OnLovePlayCallback", 10, 1, -1, (account, args) => account) { m_logoutBacksToMain = true },
            new ChannelSdk("cn.anysdk.gamesdk.unity3d.AnySdk", "OnAnySdkCallback", 1, 1, -1, (account, args) => FetchAnySdkLogin(account))
            {
                m_logoutBacksToMain = true,
                m_destroyExits = true
            },
            new ChannelSdk("cn.uc.gamesdk.unity3d.UCGameSdk", "OnUCGameSdkCallback", 1, 1, -1, (account, args) => account),
        };

        readonly string m_className;
        readonly string m_callback;
        readonly int m_initSuccess;
        readonly int m_loginSuccess;
        readonly int m_loginFail;
        readonly Func<string, object[], string> m_loginData;
        string m_initData = "init ok";
        string m_failData = "login failed";
        bool m_logoutBacksToMain;
        bool m_destroyExits;

        ChannelSdk(string className, string callback, int initSuccess, int loginSuccess, int loginFail, Func<string, object[], string> loginData)
        {
            m_className = className;
            m_callback = callback;
            m_initSuccess = initSuccess;
            m_loginSuccess = loginSuccess;
            m_loginFail = loginFail;
            m_loginData = loginData;
        }

        public void Register()
        {
            AndroidJavaClass.Register(m_className, Call);
        }

        object Call(string method, object[] args)
        {
            var account = Device.Account;
            switch (method)
            {
                case "initSDK":
                    Send("InitSDK", m_initSuccess, m_initData);
                    break;
                case "login":
                    if (string.IsNullOrEmpty(account))
                    {
                        Send("Login", m_loginFail, m_failData);
                        break;
                    }
                    // On a thread of its own, as an SDK's login UI: AnySDK's waits for the login server.
                    Task.Run(() => Send("Login", m_loginSuccess, m_loginData(account, args)));
                    break;
                case "logout":
                    if (m_logoutBacksToMain)
                        Send("BackToMain", 0, "");
                    break;
                case "destroy":
                    if (m_destroyExits)
                        Send("ExitSDK", 0, "");
                    break;
                case "getLoginUid":
                case "getLoginAccessToken":
                    return account;
            }
            return null;
        }

        void Send(string callbackType, int code, string data)
        {
            var json = new JsonData();
            json["callbackType"] = callbackType;
            json["code"] = code;
            json["data"] = data;
            PlayerLoop.UnitySendMessage(Device.ObjectName, m_callback, json.ToJson());
        }

        /// <summary>
        /// The account's number in the SDK, the same for every run.
        /// </summary>
        public static int Uid(string account)
        {
            return account.Aggregate(17, (hash, c) => unchecked(hash * 31 + c)) & 0x7fffffff;
        }

        static string Json(params object[] pairs)
        {
            var json = new JsonData();
            for (int i = 0; i < pairs.Length; i += 2)
            {
                json[(string)pairs[i]] = pairs[i + 1] is int ? new JsonData((int)pairs[i + 1]) : new JsonData((string)pairs[i + 1]);
            }
            return json.ToJson();
        }

        /// <summary>
        /// AnySDK hands the game the login server's reply itself: fetched through the proxy.
        /// </summary>
        static string FetchAnySdkLogin(string account)
        {
            var www = new WWW("https://login.example/login/api/AnySdkGame.aspx?uid=" + Uri.EscapeDataString(account));
            while (!www.isDone)
            {
                Thread.Sleep(5);
            }
            return www.error == null ? www.text : new XElement("GameServerStatus", new XElement("Error", www.error)).ToString();
        }
    }
}
