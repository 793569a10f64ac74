/*
 * Stand-in for the downloaded game program (a separate program, not rebuilt): AdvGame.Game with
 * what Loader reaches by reflection and no more. LoadResources brings the content up to date
 * through the loader's content API, as the game does, and calls after from Update, on the main
 * thread. LoginPlatfromServer sends the token and this program's version to the game server over
 * HTTP and, from Update, calls onLogin for "ok" and onLoginFailed with any other reply or error.
 */
using System;
using UnityEngine;

namespace AdvGame
{
    public class Game : MonoBehaviour
    {
        private volatile bool m_contentsUpdated;
        private Action m_afterLoad;
        private WWW m_login;
        private string m_server;
        private Action m_onLogin;
        private Action<string> m_onLoginFailed;

        public bool FromLoader { get; set; }

        public void SetPlatformProxy2(string name, string channelId)
        {
            Debug.Log(string.Format("game: platform {0}, channel {1}", name, channelId));
        }

        public void LoadResources(string resourceAddress, Action<float, string> progress, Action after)
        {
            m_afterLoad = after;
            LContent.RequestContents((index, count, loadedBytes, totalBytes) =>
                progress((float)index / count, string.Format("正在更新资源 {0}/{1}", index, count)),
                () => m_contentsUpdated = true);
        }

        public string GetVersion()
        {
            return GetType().Assembly.GetName().Version.ToString();
        }

        public void LoginPlatfromServer(string host, int port, string token, Action onLogin, Action<string> onLoginFailed)
        {
            m_server = host + ":" + port;
            m_onLogin = onLogin;
            m_onLoginFailed = onLoginFailed;
            m_login = new WWW(string.Format("http://{0}/login?token={1}&version={2}", m_server, Uri.EscapeDataString(token), GetVersion()));
        }

        void Update()
        {
            if (m_contentsUpdated && m_afterLoad != null)
            {
                var after = m_afterLoad;
                m_afterLoad = null;
                after();
            }

            if (m_login != null && m_login.isDone)
            {
                var reply = m_login.error ?? m_login.text;
                m_login = null;
                if (reply == "ok")
                {
                    Debug.Log("game: entered " + m_server);
                    m_onLogin();
                }
                else
                {
                    m_onLoginFailed(reply);
                }
            }
        }
    }
}
