/// <summary>
/// 指针状态: Down on the first pressed frame, Pressed while held, Clicked on the release frame.
/// </summary>
public enum LMouseType
{
    None,
    Down,
    Pressed,
    Clicked,
    Up,
}
