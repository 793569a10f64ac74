/// <summary>
/// 指针状态: Down on the first pressed frame, Pressed while held, Clicked on the release frame.
/// Up is the pointer at rest, the state LInput gives as None; the buttons leave their pressed
/// state on it, so that a zoom button's click fires once its animation ends.
/// </summary>
public enum LMouseType
{
    None,
    Up = None,
    Down,
    Pressed,
    Clicked,
}
