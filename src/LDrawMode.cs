/// <summary>
/// 绘制模式
/// </summary>
public enum LDrawMode
{
    Normal,
    /// <summary>
    /// 灰色 (禁止状态)
    /// </summary>
    Grey,
}
