namespace Assets.Script
{
    /// <summary>
    /// 登录窗体状态
    /// </summary>
    public enum LoginFofrmStatus
    {
        /// <summary>
        /// 加载中
        /// </summary>
        Loading,
        /// <summary>
        /// 等待平台登录
        /// </summary>
        WaitPlatformLogin,
        /// <summary>
        /// 等待进入游戏
        /// </summary>
        WaitEnterGame,
    }
}
