/*
 * Version notice panel with a scrolling body and an OK button. Show must run before the first
 * Update or Draw, because it builds the text areas those methods loop over. It creates one text
 * area per content string, stacks them in a single-row list view and sets the scroll height. It
 * then fades the panel in while sliding it down from above, and calls OnLoaded when the slide
 * ends. The OK button slides it back up and hides it without going through Close.
 */
using System;
using UnityEngine;


public class LFrmNotice : LFrmBase
{
	private string m_title;





	private LImage m_background;
	private LImage imgTitle;

	private LImage imgVersionBG;
	private LTextArea[] m_textAreas;

	private LButtonZoom m_btnOk;

	private LDataListView m_dataListView;
	private Action m_callback;

	private string baseFolder;


	public void Show(string title, string[] content, Action callback = null)
	{
		m_callback = callback;


		var app = Loader.INS.GetVersion();
		if (!string.IsNullOrEmpty(app))
		{
			// The title is the client version behind a translated prefix; the given title is used
			// only when no version is available.
			app = LLang.Trans("V ") + app;
		}else
		{
			app = title;
		}
		this.m_title = app;

		int offset = 0;
		m_textAreas = new LTextArea[content.Length];
		for (int i = 0; i < content.Length; i++)
		{
			LTextArea textArea = new LTextArea(this, 110);
			textArea.Width = m_dataListView.DrawSize.x;
			textArea.AllowMultiLine = true;
			textArea.AutoWidth = false;
			textArea.FontColor = new Color(80 / 255.0f, 64 / 255.0f, 34 / 255.0f);
			textArea.Text = content[i];
			textArea.X = m_dataListView.X;
			textArea.Y = m_dataListView.Y + offset;
			textArea.LineSpan = 8;

			m_textAreas[i] = textArea;

			// Each area starts 15 units above the previous area's bottom; for example, text
			// heights 100 and 60 put the second area at 85 and make the scroll height 130.
			offset += textArea.GetTextHeight() - 15;
		}
		m_dataListView.DataSize = new Vector2(m_dataListView.DrawSize.x, offset);

		IsVisable = true;
		LTweenLite.To(0, 1f, 1000, LBack.EaseInOut, rate =>
		{
			Opacity = rate;
			// At rate 0 the panel sits Height plus 30 above its place and ends 30 above it; the
			// completion callback then snaps it to 0.
			OffsetY = (int)(-this.Height * (1 - rate)) - 30 ;
		}, () =>
		{
			OffsetY = 0;
			Opacity = 1;
			OnLoaded();
		});

	}


	public LFrmNotice()
	{
		baseFolder = LContent.PATH_UI + "login/";

		m_dataListView = new LDataListView(this);
		m_dataListView.DrawSize = m_dataListView.InputSize = new Vector2(450, 388);
		m_dataListView.ColumnShowCount = 1;
		// With a single data row, DrawData runs once per draw and draws every text area shifted by
		// the current scroll offset.
		m_dataListView.GetDataLength += () => { return 1; };
		m_dataListView.X = 140; m_dataListView.Y = 530;
		m_dataListView.MAX_OVER_Y = 50;
		m_dataListView.ScrollSpeed = 1.2f;
		m_dataListView.SpeedTimes = 3;
		m_dataListView.ScrollSpeedx2 = 3.2f;
		m_dataListView.ScrollTriggerDistance = 30;
		m_dataListView.EnableXScroll =false;
		m_dataListView.EnableYScroll = true;
		m_dataListView.DrawData += (g, x, y, index) =>
		{
			for (int i = 0; i < m_textAreas.Length; i++)
			{
				m_textAreas[i].Draw(g, -m_dataListView.OffsetX, -m_dataListView.OffsetY);
			}
		};


		m_background = LContent.LoadImage(baseFolder + "版本公告-1280_01.png");
		imgTitle = LContent.LoadImage(baseFolder + "版本公告文字_01.png");


		imgVersionBG = LContent.LoadImage(baseFolder + "版本好文字底_01.png");

		m_btnOk = new LButtonZoom(this, LContent.LoadImage(baseFolder + "ConfirmButton.png"));
		m_btnOk.X = (m_background.Width - m_btnOk.Bounds.width) / 2;
		m_btnOk.Y = 996;
		m_btnOk.Click += (s, e) =>
		{
			IsVisable = true;
			LTweenLite.To(0, 1f, 680, LLinear.EaseIn, rate =>
				{
					// Slides from 0 to minus Height and leaves OffsetY there; the tween in the
					// next Show resets it.
					OffsetY = (int)(-this.Height * rate);

				}, () =>
				{
					IsVisable = false;
				});
		};

	


		X = (Loader.LOGIC_WIDTH - m_background.Width) / 2;
		// The aspect-based amount from GetRate raises the panel by up to 160 on wider screens.
		Y = (Loader.LOGIC_HEIGHT - 700) / 2 - 360 - GetRate(160, 0);


		Height = m_background.Height;
	}

	/// <summary>
	/// Maps the screen's width/height ratio to a value: above 0.75 gives shortVlaue, below 0.56525
	/// gives hightValue, and in between it interpolates linearly; for example, 0.65625 with (160,
	/// 0) gives 80.
	/// </summary>
	private float GetRate(int shortVlaue, int hightValue)
	{
		float current = ((float)Screen.width / (float)Screen.height);
		if (current > 0.75f)
		{
			return shortVlaue;
		}else if (current < 0.56525)
		{
			return hightValue;
		}

		return (0.75f - current) / 0.1875f * (hightValue - shortVlaue) + shortVlaue;
	}

	protected override void OnUpdate(int milliseconds)
	{
		for (int i = 0; i < m_textAreas.Length; i++)
		{
			m_textAreas[i].Update(milliseconds);
		}
		m_btnOk.Update(milliseconds);
		m_dataListView.Update(milliseconds);
		LInput.handleObject = this;
	}

	protected override void OnDraw(LGraphics g)
	{
		LPrimitives2D.FillRectangle(g, new Rect(-100, -100, Loader.LOGIC_WIDTH + 200, Loader.LOGIC_HEIGHT + 200), new Color(0, 0, 0, 0.5f));

		g.Draw(m_background, X, Y);
		g.Draw(imgTitle, X + 266, Y + 380);
		g.Draw(imgVersionBG, X + 220, Y + 470);
		g.CenterText(m_title,
			X + 380,
			Y + 488,
			new Color(1, 222f/255f, 0f),
			null, 0, null, 110);
		m_dataListView.Draw(g);
		m_btnOk.Draw(g);
	}
}
