/*
 * Modal prompt that shows a message with up to two buttons and reports the player's choice through
 * a callback. SendData sets the text, the callback and which buttons appear. A click closes the
 * prompt, then calls the callback with true for confirm or false for cancel. Showing and closing
 * run the Loader.TopIn and Loader.TopOut animations.
 */
using UnityEngine;
using System;

public class LFrmPopupPrompt : LFrmBase
{
    /// <summary>
    /// 背景图
    /// </summary>
    private LImage m_imgBackground;
    /// <summary>
    /// 标题图
    /// </summary>
    private LImage m_imgTitle;
    /// <summary>
    /// 文本
    /// </summary>
    private LTextArea m_textArea;
    private LButtonZoom m_btnSure;
    private LButtonZoom m_btnCannecl;

    /// <summary>
    /// Replaced on each SendData call; when it is null, a click only closes the prompt.
    /// </summary>
    private Action<bool> m_callbacl;
    public LFrmPopupPrompt()
    {
        //初始化组件
        m_textArea = new LTextArea(this);
        m_textArea.X = 110;
        m_textArea.Y = 140;
        m_textArea.FontColor = new Color(70 / 255f, 41 / 255f, 0, 1);
        m_textArea.Width = 450;
        m_textArea.LineSpan = 6;
        m_textArea.AutoWidth = false;
        m_textArea.AllowMultiLine = true;
        m_textArea.FontScale = new Vector2(1.15f, 1.15f);

        m_imgBackground = LContent.LoadImage(LContent.PATH_UI + "floatmessage/其他提示_02.png");
        m_imgTitle = LContent.LoadImage(LContent.PATH_UI + "floatmessage/提示文字_02.png");

        m_btnSure = new LButtonZoom(this, LContent.LoadImage(LContent.PATH_UI + "floatmessage/确定.png"));
        m_btnSure.X = 410;
        m_btnSure.Y = 350;
        m_btnSure.Click += delegate(object s, EventArgs e)
        {
            // Close runs before the callback, so the prompt is already closing when the caller
            // reacts.
            Close();

            if (m_callbacl != null)
            {
                m_callbacl(true);
            }
        };

        m_btnCannecl = new LButtonZoom(this, LContent.LoadImage(LContent.PATH_UI + "floatmessage/取消.png"));
        m_btnCannecl.X = 110;
        m_btnCannecl.Y = 350;
        m_btnCannecl.Click += delegate(object s, EventArgs e)
        {
            Close();

            if (m_callbacl != null)
            {
                m_callbacl(false);
            }
        };

        //初始化属性
        X = 0;
        // Centres the frame vertically; e.g. a logical height of 720 and a 400-high background
        // give Y = 160.
        Y = (Loader.LOGIC_HEIGHT - m_imgBackground.Height) / 2;
        Width = m_imgBackground.Width;
        Height = m_imgBackground.Height;
    }

    public void SendData(string message, PopupStyle style, Action<bool> callback)
    {
        m_callbacl = callback;
        m_textArea.Text = message;

        // Cannecl shows only cancel, OK shows only confirm and OKCannecl shows both; a hidden
        // button is also disabled.
        m_btnCannecl.IsEnable = m_btnCannecl.IsVisval = (style == PopupStyle.Cannecl || style == PopupStyle.OKCannecl);
        m_btnSure.IsEnable = m_btnSure.IsVisval = (style == PopupStyle.OK || style == PopupStyle.OKCannecl);

        // A lone button moves to x = 276 and otherwise returns to its paired position, because an
        // earlier call may have moved it.
        if (style == PopupStyle.OK)
        {
            m_btnSure.X = 276;
        }
        else
        {
            m_btnSure.X = 410;
        }


        if (style == PopupStyle.Cannecl)
        {
            m_btnCannecl.X = 276;
        }
        else
        {
            m_btnCannecl.X = 110;
        }
    }



    protected override bool OnShowing()
    {
        Loader.TopIn(380, this);
        return base.OnShowing();
    }

    protected override bool OnClosing()
    {
        Loader.TopOut(280, this);
        return base.OnClosing();
    }

    protected override void OnUpdate(int milliseconds)
    {
        m_btnCannecl.Update(milliseconds);
        m_btnSure.Update(milliseconds);
    }

    protected override void OnDraw(LGraphics g)
    {
        g.Draw(m_imgBackground, X, Y);
        g.Draw(m_imgTitle, X + 268, Y + 80);
        m_textArea.Draw(g);
        m_btnCannecl.Draw(g);
        m_btnSure.Draw(g);
    }
}
