/*
 * Text label that caches a line layout and size, recomputing them when the text, password masking,
 * auto width, font scale or multi-line flag changes. Single-line layout cuts the text at Width and
 * appends "..", while multi-line layout wraps per character and at line breaks. Password mode lays
 * out asterisks instead of the text. Setting Width alone triggers no relayout, so a new Width
 * takes effect only with the next change to one of those properties.
 */
using UnityEngine;
public class LTextArea : LComponentBase
{
    string m_text;
    /// <summary>
    /// The cached layout: overall size, plus the lines with their vertical offsets from the top.
    /// </summary>
    private class MulitLineData
    {
        public Vector2 Size { get; set; }
        public MulitLine[] Lines { get; set; }
    }
    private class MulitLine
    {
        public float Y { get; set; }
        public string Text { get; set; }
    }
    private MulitLineData m_mulitTexts;
    bool m_autoWidth = true;
    Vector2 m_textSize;
    Rect m_drawRect = new Rect();
    Rect m_rect;
    bool m_customRect;
    int m_layerDepth;
    bool m_allowMultiLine;
    bool m_isPassword;
    /// <summary>
    /// Holds one '*' per character of m_text and is rebuilt by Text in password mode and by
    /// IsPassword.
    /// </summary>
    string m_passwordStr;
    Vector2 m_fontScale;

    public LTextArea(LFrmBase frm, int layerDepth = 110)
        : base(frm)
    {
        // Because AutoWidth is on by default, this width is replaced by the measured text width as
        // soon as text is set.
        Width = 100;
        FontColor = Color.white;
        m_layerDepth = layerDepth;
        FontScale = Vector2.one;
        LineSpan = 4;

    }

    public int LayerDepth { get { return m_layerDepth; } }

    public string Text
    {
        get { return m_text; }
        set
        {
            // Assigning the same text again skips the mask rebuild and the relayout.
            if (m_text != value)
            {
                m_text = value;
                if (IsPassword)
                {
                    m_passwordStr = string.Empty;
                    for (int i = 0; i < (m_text ?? string.Empty).Length; i++)
                    {
                        m_passwordStr += "*";
                    }
                }
                ComputeTextSize();
            }
        }
    }

    public bool AutoWidth
    {
        get { return m_autoWidth; }
        set
        {
            if (m_autoWidth != value)
            {
                m_autoWidth = value;
                ComputeTextSize();
            }
        }
    }

    public bool IsPassword
    {
        get { return m_isPassword; }
        set
        {
            if (m_isPassword != value)
            {
                m_isPassword = value;
                m_passwordStr = new string('*', (m_text ?? string.Empty).Length);
                ComputeTextSize();
            }
        }
    }

    public Color FontColor { get; set; }
    public Vector2 FontScale
    {
        get { return m_fontScale; }
        set
        {
            if (m_fontScale != value)
            {
                m_fontScale = value;
                ComputeTextSize();
            }
        }
    }
    public Rect Bounds
    {
        // Once a Bounds is assigned it is always returned; otherwise this is the rectangle
        // recorded at the last draw, which is empty before the first one.
        get { return m_customRect ? m_rect : m_drawRect; }
        set
        {
            m_rect = value;
            m_customRect = true;
        }
    }
    public bool AllowMultiLine
    {
        get { return m_allowMultiLine; }
        set
        {
            if (m_allowMultiLine != value)
            {
                m_allowMultiLine = value;
                ComputeTextSize();
            }
        }
    }

    public float Width { get; set; }

    protected override void OnUpdate(int milliseconds)
    {
    }

    public int LineSpan { get; set; }

    protected override void OnDraw(LGraphics g)
    {
        float x = Parent.X + X;
        float y = Parent.Y + Y;
        if (m_mulitTexts != null && m_mulitTexts.Lines.Length > 0)
        {
            for (int i = 0; i < m_mulitTexts.Lines.Length; i++)
            {
                MulitLine line = m_mulitTexts.Lines[i];
                // LineSpan adds spacing per line index on top of the layout offsets; e.g. offsets
                // 0, 20 and 40 with LineSpan 4 draw at 0, 24 and 48.
                g.Text(line.Text, x, y + line.Y + i * LineSpan, FontColor, Vector2.zero, 0, FontScale, m_layerDepth);
            }
        }

        m_drawRect = new Rect(x, y, m_textSize.x, m_textSize.y);
    }

    /// <summary>
    /// Keeps characters while their scaled widths fit; the first one that would overflow is
    /// replaced by ".." and the rest are dropped. E.g. with Width 50 and 10-wide characters,
    /// "abcdefg" becomes "abcde..". The size width counts only the kept characters.
    /// </summary>
    private MulitLineData ClipText(string text, float maxLineWidth)
    {
        float x = 0;
        float tempHeight = 0;
        string line = string.Empty;
        for (int i = 0; i < text.Length; i++)
        {
            var ch = text[i];
            Vector2 s = LGraphics.MeasureString(ch.ToString());
            float w = s.x * FontScale.x;
            if (x + w > maxLineWidth)
            {
                line += "..";
                break;
            }
            else
            {
                line += ch;
                x += w;
                if (tempHeight < s.y)
                    tempHeight = s.y;
            }
        }
        MulitLineData ret = new MulitLineData();
        ret.Size = new Vector2(x, tempHeight * FontScale.y);
        ret.Lines = new MulitLine[] { new MulitLine() { Y = 0, Text = line } };
        return ret;
    }

    private MulitLineData WrapText(string text, float maxLineWidth)
    {
        // A non-positive width yields no lines and zero size.
        if (maxLineWidth <= 0)
        {
            return new MulitLineData() { Lines = new MulitLine[0], Size = Vector2.zero };
        }
        float lineX = 0;
        float offsetY = 0;
        float lineHeight = 0;
        string line = string.Empty;
        System.Collections.Generic.List<MulitLine> lines = new System.Collections.Generic.List<MulitLine>();
        for (int i = 0; i < text.Length; i++)
        {
            // A line break closes the current line. A following break character of either kind is
            // consumed too, so "\r\n" and also "\n\n" count as one break.
            if (text[i] == '\r' || text[i] == '\n')
            {
                lines.Add(new MulitLine() { Text = line, Y = offsetY });
                // lineHeight is never reset, so each line advances by the tallest glyph seen so
                // far, times FontScale.y.
                offsetY += lineHeight * FontScale.y;
                lineX = 0;
                line = string.Empty;

                if (i < text.Length - 1)
                {
                    char vl = text[i + 1];
                    if (vl == '\r' || vl == '\n') i++;
                }
                else break;
            }
            else
            {
                var s = LGraphics.MeasureString(text[i].ToString());
                float w = lineX + s.x * FontScale.x;
                // When the next character would overflow a non-empty line, the line is closed and
                // i-- revisits the character on a new line. Because of the length check, a
                // character wider than Width still goes alone on its own line.
                if (w > maxLineWidth && line.Length > 0)
                {
                    lines.Add(new MulitLine() { Text = line, Y = offsetY });
                    offsetY += lineHeight * FontScale.y;
                    lineX = 0;
                    line = string.Empty;
                    i--;
                }
                else if (i == text.Length - 1)
                {
                    // The last character closes the final line, so trailing text without a break
                    // is kept.
                    line += text[i];
                    float lh = s.y;
                    if (lh > lineHeight) lineHeight = lh;
                    lines.Add(new MulitLine() { Text = line, Y = offsetY });
                    offsetY += lineHeight * FontScale.y;
                    lineX = 0;
                    line = string.Empty;
                }
                else
                {
                    line += text[i];
                    lineX = w;
                    float lh = s.y;
                    if (lh > lineHeight) lineHeight = lh;
                }
            }
        }

        // The reported width is the full wrap width, not the widest line.
        return new MulitLineData() { Size = new Vector2(maxLineWidth, offsetY), Lines = lines.ToArray() };
    }

    public int GetTextHeight()
    {
        // Rounds the layout height up; LineSpan spacing is not part of it.
        return (int)Mathf.Ceil(m_textSize.y);
    }

    private void ComputeTextSize()
    {
        // Empty text, or an empty mask in password mode, gives an empty layout with zero size.
        bool hasText = true;
        if (IsPassword)
        {
            if (string.IsNullOrEmpty(m_passwordStr))
            {
                m_mulitTexts = new MulitLineData() { Lines = new MulitLine[0] };
                m_textSize = Vector2.zero;
                hasText = false;
            }
        }
        else if (string.IsNullOrEmpty(m_text))
        {
            m_mulitTexts = new MulitLineData() { Lines = new MulitLine[0] };
            m_textSize = Vector2.zero;
            hasText = false;
        }
        if (hasText)
        {
            if (AutoWidth)
            {
                float measureWidth = LGraphics.MeasureString(IsPassword ? m_passwordStr : m_text).x * FontScale.x;

                // Auto width adds a 2-unit margin over the measured string width.
                Width = measureWidth + 2;
            }
            m_mulitTexts = AllowMultiLine ? WrapText(IsPassword ? m_passwordStr : m_text, Width) : ClipText(IsPassword ? m_passwordStr : m_text, Width);
            m_textSize = m_mulitTexts.Size;
        }
    }
}
