/*
 * Draws a progress bar by clipping the value image horizontally to the fraction Value of MaxWidth,
 * after an optional background. Mode picks the part kept: 0, 1 or any unlisted value keep the left
 * part, 2 keeps the right part, and 3 keeps the unfilled remainder from the left.
 */
using UnityEngine;
public class LProgressBarMask : LComponentBase
{
    private LImage m_imgValue;
    private LImage m_imgBackValue;

    public LProgressBarMask(LFrmBase parent, LImage imgValue)
        : base(parent)
    {
        m_imgValue = imgValue;
        // A FixedValue of -1 turns stepping off.
        FixedValue = -1;
        StartLocationX = 0;
        MaxWidth = imgValue.Width;
        Scale = Vector2.one;
    }

    public float Value
    { get; set; }

    public float FixedValue
    { get; set; }

    public int StartLocationX { get; set; }

    public float MaxWidth { get; set; }

    public int Height
    {
        get
        {
            if (m_imgBackValue != null)
            {
                return m_imgBackValue.Height;
            }
            else
            {
                return m_imgValue.Height;
            }
        }
    }

    public int Mode { get; set; }

    protected override void OnUpdate(int milliseconds)
    {
    }



    protected override void OnDraw(LGraphics g)
    {

        int x = (int)(X + Parent.X);
        int y = (int)(Y + Parent.Y);
        if (m_imgBackValue != null)
            g.Draw(m_imgBackValue, x, y);
        // A positive FixedValue steps Value down to a multiple of it, rounding up when the
        // remainder exceeds 95% of a step; e.g. with a step of 0.25, 0.49 gives 0.5 and 0.4 gives
        // 0.25.
        float v = FixedValue > 0 ?
        (int)(Value / FixedValue + ((Value % FixedValue > FixedValue * 0.95) ? 1 : 0)) * FixedValue : Value;

        switch (Mode)
        {
            default:
                // The clip spans the whole logical height, so it limits the bar only horizontally;
                // its width scales with Scale.x and the graphics scale.
                g.Clip(x + StartLocationX, 0, (int)(v * MaxWidth * Scale.x * g.Scale), (int)(Loader.LOGIC_HEIGHT));
                break;
            case 1:
                g.Clip(x + StartLocationX, 0, (int)(v * MaxWidth * Scale.x * g.Scale), (int)(Loader.LOGIC_HEIGHT));
                break;
            case 2:
                g.Clip(x + StartLocationX + (int)((1 - v) * MaxWidth * Scale.x * g.Scale), 0, (int)(v * MaxWidth * Scale.x * g.Scale), (int)(Loader.LOGIC_HEIGHT));
                break;
            case 3:
                g.Clip(x + StartLocationX, 0, (int)((1 - v) * MaxWidth * Scale.x * g.Scale), (int)(Loader.LOGIC_HEIGHT));
                break;
        }
        g.Draw(m_imgValue, x, y, Color.white, Vector2.zero, 0, Scale);
        g.EndClip();
    }
}
