/*
 * Timed message banner near the top of the screen: SetMessage fills a wrapping text area and sizes
 * a translucent backdrop to fit it. The countdown starts only when OnLoaded is called. Once more
 * than 2000 ms of updates have passed, it calls Loader.TopOut with 280 and this window, then calls
 * Close.
 */
using UnityEngine;

/// <summary>
/// 顶部浮动提示
/// </summary>
public class LFrmFloatingPrompt : LFrmBase
{
    private const int STOP_TIMER = 2000;
    private int m_timer;
    private int m_bgHeight;
    private Color m_bgColor;
    private bool m_beginTimer;
    private LTextArea m_textArea;
    private LImage m_tipImage;

    public LFrmFloatingPrompt()
    {
        m_textArea = new LTextArea(this);
        m_textArea.X = 160;
        m_textArea.Y = 60;
        m_textArea.FontColor = new Color (1,252/255f,196/255f);
        m_textArea.Width = 425;
        m_textArea.LineSpan = 6;
        m_textArea.AllowMultiLine = true;
        m_textArea.FontScale = new Vector2(1.15f, 1.15f);

        m_tipImage = LContent.LoadImage(LContent.PATH_UI + "floatmessage/提示_02.png");

        m_bgColor = new Color(0, 0, 0, 0.6f);

        X = 0;
		// Scales 552 on a 1280-high layout to the logical height; for example, a LOGIC_HEIGHT of
		// 1280 gives 552.
		Y = 552f * Loader.LOGIC_HEIGHT / Loader.LOGIC_DEFAULT_HEIGHT;
    }

	public void SetMessage(string message)
	{
		m_textArea.Text = message;
		// Backdrop height is the text height plus the text top (60) plus 26; for example, 40 units
		// of text gives 126.
		m_bgHeight = (int)(m_textArea.GetTextHeight() + m_textArea.Y + 26);
	}

    protected override void OnUpdate(int milliseconds)
    {
        if (m_beginTimer)
        {
            m_timer += milliseconds;
            if (m_timer > STOP_TIMER)
            {
                m_timer = 0;
                m_beginTimer = false;
                Loader.TopOut(280, this);
                //关闭自己
                Close();
            }
        }
    }
    protected override bool OnShowing()
    {
        // Showing a banner that is already visible hides it and clears the timer, so the countdown
        // restarts from zero at the next OnLoaded.
        if (IsVisable)
        {
            IsVisable = false;
        }
        m_timer = 0;
        m_beginTimer = false;

        return true;
    }
    protected override void OnDraw(LGraphics g)
    {
        LPrimitives2D.FillRectangle(g, X, Y, Loader.LOGIC_WIDTH, m_bgHeight, m_bgColor);
        g.Draw(m_tipImage, X, Y);
        m_textArea.Draw(g);

    }
    /// <summary>
    /// Does not call the base method, so the Closed event is never raised for this banner.
    /// </summary>
    protected override void OnClosed()
    {
        m_beginTimer = false;
    }
    protected internal override void OnLoaded()
    {
        m_beginTimer = true;
    }
}
