/*
 * Draws one text string centered on a point relative to the parent frame, with an optional
 * background image drawn first.
 */
using UnityEngine;
internal class LCenterTextArea : LComponentBase
{
    string m_text = string.Empty;
    LImage background;
    int bgX, bgY;
    public LCenterTextArea(LFrmBase parent, int layerDepth = 110)
        : base(parent)
    {
        LayerDepth = layerDepth;
        FontColor = Color.white;
        FontScale = Vector2.one;
    }

    public string Text
    {
        get { return m_text; }
        set { m_text = value; }
    }

    public Color FontColor { get; set; }

    public int LayerDepth { get; set; }

    protected override void OnDraw(LGraphics g)
    {
        float x = Parent.X + X;
        float y = Parent.Y + Y;

        // The background is drawn before the text at the same layer depth; bgX and bgY shift only
        // the image.
        if (background != null)
            g.Draw(background, x + bgX, y + bgY, LayerDepth);

        g.CenterText(m_text, x, y, FontColor, null, 0, FontScale, LayerDepth);
    }

    /// <summary>
    /// Passing null removes the background, because OnDraw skips a null image.
    /// </summary>
    public void SetBackgound(LImage image, int x = 0, int y = 0)
    {
        background = image;
        bgX = x;
        bgY = y;
    }

    public Vector2 FontScale { get; set; }
}
