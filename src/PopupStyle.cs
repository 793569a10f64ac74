/// <summary>
/// 弹出框按钮样式
/// </summary>
public enum PopupStyle
{
    OK,
    Cannecl,
    OKCannecl,
}
