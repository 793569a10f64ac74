/// <summary>
/// 图片组件: draws its Image at the parent's position plus its own.
/// </summary>
public class LCImage : LComponentBase
{
    public LCImage(LFrmBase parent)
        : base(parent)
    {
    }

    public LImage Image { get; set; }

    protected override void OnDraw(LGraphics g)
    {
        g.Draw(Image, Parent.X + X, Parent.Y + Y);
    }
}
