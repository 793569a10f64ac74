using System;

namespace Assets.Script.LoginProxy
{
    /// <summary>
    /// 渠道登录代理: one per publishing channel. The component sets itself as Loader.LoginProxy;
    /// its channel SDK's answer comes back as LoginResult.
    /// </summary>
    public interface ILoginProxy
    {
        /// <summary>
        /// 渠道名
        /// </summary>
        string Name { get; }

        event EventHandler<LoginSuccessEventArgs> LoginResult;

        void InitSdk();

        void Login(string account);

        bool AutoLogin(string account);

        void Logoff();

        void Exit();
    }
}
