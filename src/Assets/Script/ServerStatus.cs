namespace Assets.Script
{
    /// <summary>
    /// 服务器状态
    /// </summary>
    public enum ServerStatus
    {
        /// <summary>
        /// 流畅
        /// </summary>
        Normal,
        /// <summary>
        /// 爆满
        /// </summary>
        Busy,
        /// <summary>
        /// 新服
        /// </summary>
        New,
        /// <summary>
        /// 维护中
        /// </summary>
        Close,
    }
}
