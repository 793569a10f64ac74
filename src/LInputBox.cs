/*
 * Single-line text entry that pairs a text area for the typed value with a placeholder area shown
 * while the value is empty; both are moved and sized together. A click inside the box opens the
 * platform on-screen keyboard. While that keyboard shows for this box, its text is copied into
 * Text every frame. A static field records which box owns the keyboard, so only one box receives
 * its text at a time.
 */
using UnityEngine;
public class LInputBox : LComponentBase
{
    /// <summary>
    /// Set by a click inside Bounds and cleared right after the keyboard is requested, so each
    /// click requests it at most once.
    /// </summary>
    bool m_isAttached;

    LImage m_background;
    float m_offsetX;
    LTextArea m_textArea;
    LTextArea m_tipsArea;
    Vector2 m_inputSize;

    public LInputBox(LFrmBase parent, LImage background, float offsetX)
        : base(parent)
    {
        m_background = background;
        m_offsetX = offsetX;
        m_tipsArea = new LTextArea(parent);
        m_tipsArea.AutoWidth = false;
        m_textArea = new LTextArea(parent);
        m_textArea.AutoWidth = false;
        // The text areas are 80 narrower than the background; with AutoWidth off, this is the
        // width single-line text is clipped to.
        Width = m_background.Width - 80;
        m_inputSize = new Vector2(m_background.Width, m_background.Height);
        TipsFontColor = Color.gray;
    }
    public LInputBox(LFrmBase parent, int inputWidth, int inputHeight)
        : base(parent)
    {
        // Without a background nothing is drawn behind the text, and m_offsetX stays 0.
        m_inputSize = new Vector2(inputWidth, inputHeight);
        m_tipsArea = new LTextArea(parent);
        m_tipsArea.AutoWidth = false;
        m_textArea = new LTextArea(parent);
        m_textArea.AutoWidth = false;
        Width = m_inputSize.x - 80;
        TipsFontColor = Color.gray;
    }

    public bool IsPassword
    {
        get { return m_textArea.IsPassword; }
        set { m_textArea.IsPassword = value; }
    }

    public string Text
    {
        get
        {
            return m_textArea.Text;
        }
        set
        {
            m_textArea.Text = value;
        }
    }

    public Color FontColor
    {
        get { return m_textArea.FontColor; }
        set { m_textArea.FontColor = value; }
    }

    public Rect Bounds
    {
        get { return m_textArea.Bounds; }
        set
        {
            m_textArea.Bounds = value;
            m_tipsArea.Bounds = value;
        }
    }

    public override float X
    {
        get { return m_textArea.X; }
        set
        {
            m_textArea.X = value;
            m_tipsArea.X = value;
        }
    }

    public override float Y
    {
        get { return m_textArea.Y; }
        set
        {
            m_textArea.Y = value;
            m_tipsArea.Y = value;
        }
    }

    public float Width
    {
        get { return m_textArea.Width; }
        set { m_textArea.Width = value; m_tipsArea.Width = value; }
    }

    /// <summary>
    /// Enabling forwards only to the text area, not to the placeholder.
    /// </summary>
    public override bool IsEnable
    {
        get
        {
            return m_textArea.IsEnable;
        }
        set
        {
            m_textArea.IsEnable = value;
        }
    }

    public string Tips
    { get { return m_tipsArea.Text; } set { m_tipsArea.Text = value; } }

    public Color TipsFontColor
    { get { return m_tipsArea.FontColor; } set { m_tipsArea.FontColor = value; } }

    protected override void OnUpdate(int milliseconds)
    {
        float px = Parent.X + X;
        float py = Parent.Y + Y;
        // Bounds is rebuilt every frame from the parent-relative position and the input size,
        // replacing any value a caller set.
        Bounds = new Rect(px, py, m_inputSize.x, m_inputSize.y);
        m_tipsArea.Update(milliseconds);
        m_textArea.Update(milliseconds);
        int mouseX = LInput.MouseX;
        int mouseY = LInput.MouseY;
        // A click while another object holds the input leaves the attachment unchanged; a click
        // outside the box clears it.
        if (LInput.handleObject == null || (Parent.Modal && LInput.handleObject == Parent))
        {
            if (LInput.MouseType == LMouseType.Clicked)
            {
                m_isAttached = Bounds.Contains(new Vector2(mouseX, mouseY));
            }
        }
        if (m_isAttached)
        {
            // Opens a new keyboard seeded with the current text unless one is already showing for
            // this box.
            if (!TouchScreenKeyboard.visible || catchInputBox != this)
            {
                keyboard = TouchScreenKeyboard.Open(Text, TouchScreenKeyboardType.Default, false, false, IsPassword);
            }
            catchInputBox = this;
            m_isAttached = false;
        }
        if (TouchScreenKeyboard.visible && catchInputBox == this)
        {
            // Once the keyboard closes, Text keeps the last copied value.
            Text = keyboard.text;
        }
    }

    protected override void OnDraw(LGraphics g)
    {
        if (m_background != null)
        {
            g.Draw(m_background, Bounds.x, Bounds.y);
        }
        // The placeholder is drawn only when the text is empty; either one is centered vertically
        // within Bounds.
        if (!string.IsNullOrEmpty(m_textArea.Text))
        {
            Vector2 size = LGraphics.MeasureString(m_textArea.Text);
            float py = (Bounds.height - size.y) / 2;
            m_textArea.Draw(g, m_offsetX, py);
        }
        else if (!string.IsNullOrEmpty(m_tipsArea.Text))
        {
            Vector2 size = LGraphics.MeasureString(m_tipsArea.Text);
            float py = (Bounds.height - size.y) / 2;
            m_tipsArea.Draw(g, m_offsetX, py);
        }
    }

    private TouchScreenKeyboard keyboard;
    private static LInputBox catchInputBox;
}
