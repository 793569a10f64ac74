/*
 * Adds a scale animation to the image button: a press shrinks it toward EnterScaleRate, a click
 * grows it toward ClickScaleRate, and with no timer running it eases back to 1, where a pending
 * click fires Click. The animation half of OnUpdate runs first and consumes m_timeLeft, and the
 * input half sets m_timeLeft and m_mode to start animations. With AllInClicked set, only the click
 * animates, and it plays both phases from one timer.
 */
using System;
using UnityEngine;

public class LButtonZoom : LButton
{
	#region 字段

	/// <summary>
	/// -1 when idle, 0 while the press shrink runs, and 1 once a click is pending; mode 1 at scale
	/// 1 is what fires Click.
	/// </summary>
	int m_mode;
	//按钮缩放动画剩余时间
	int m_timeLeft;
	new int m_layerDepth;
	//按钮当前缩放比例
	float m_currentScale;
	Vector2 m_origin;
	#endregion

	#region 构造函数
	//-------------------------------------------------------------------------
	public LButtonZoom(LFrmBase parent, LImage normal, LImage disenable = null, int layerDepth = 0) : base( parent, normal, normal, disenable, layerDepth )
	{
		// Normal is passed as both images, so pressing shows no new picture and the scale is the
		// only feedback.
		EnterScaleRate = 0.9f;
		ClickScaleRate = 1.05f;
		m_layerDepth = layerDepth;
		m_currentScale = 1f;
		m_mode = -1;
		m_origin=new Vector2(m_normal.Width/2f,m_normal.Height/2f);
		float bx = Parent.X + X;
		float by = Parent.Y + Y;
		Bounds = new Rect( bx, by, m_normal.Width, m_normal.Height);
		DownAnimationTime = 260;
		UpAnimationTime = 150;
	}

	#endregion

	#region properties
	
	/// <summary>
	/// 鼠标按下时的缩放比例
	/// </summary>
	public float EnterScaleRate
	{
		get;
		set;
	}

	/// <summary>
	/// 按钮点击事件结束时缩放系数。
	/// </summary>
	public float ClickScaleRate
	{
		get;
		set;
	}

	/// <summary>
	/// 按钮缩小动画时间
	/// </summary>
	public int DownAnimationTime
	{
		get;
		set;
	}

	/// <summary>
	/// 按钮放大动画时间
	/// </summary>
	public int UpAnimationTime
	{
		get;
		set;
	}
	
	/// <summary>
	/// 按钮的缩放系数。正常状态为1.
	/// </summary>
	public float CurrentScale
	{
		get { return m_currentScale; }
	}

	/// <summary>
	/// 按钮图像层深。
	/// </summary>
	public int LayerDepth
	{
		get { return m_layerDepth; }
	}
	
	/// <summary>
	/// 按钮缩放动画是否包含缩放效果结束动画。
	/// </summary>
	public bool AllInClicked
	{
		get;
		set;
	}
	#endregion

	#region 方法
	//-------------------------------------------------------------------------

	/// <summary>
	/// 更新UI逻辑。每帧都会被调用。
	/// </summary>
	/// <param name="milliseconds">两帧之间的时间间隔。</param>
	protected override void OnUpdate( int milliseconds )
	{
			//缩放动画
			if (m_timeLeft>0)
			{
				m_timeLeft-=milliseconds;
				if (AllInClicked==true)
				{
					// One timer spans both phases, and while more than UpAnimationTime remains it
					// eases toward EnterScaleRate. With the defaults and 16 ms frames the timer
					// goes from 410 to 394, percent is (394 - 150) / 260 ≈ 0.94, and a scale of 1
					// becomes about 0.906.
					bool isBig=m_timeLeft>UpAnimationTime;
					var targetScale=isBig?EnterScaleRate:ClickScaleRate;
					var animationTime=isBig?DownAnimationTime:UpAnimationTime;
					var percent=(float)(m_timeLeft-(isBig?UpAnimationTime:0))/animationTime;					
					m_currentScale+=(targetScale-m_currentScale)*percent;
					if (isBig)
					{
						if (m_currentScale<targetScale)
						{
							m_currentScale=targetScale;
						}
					}
					else
					{
						if (m_currentScale>targetScale)
						{
							m_currentScale=targetScale;
						}
					}
				}
				else
				{
					if (m_timeLeft<=0)
					{
						// While the button is still held the timer is pinned at 1, so this branch
						// keeps stepping by 1 / animation time and the ease back to 1 waits for
						// release.
						m_timeLeft=m_isPressed?1:0;
					}
					var targetScale=m_mode==0?EnterScaleRate:ClickScaleRate;
					var animationTime=m_mode==0?DownAnimationTime:UpAnimationTime;
					var percent=(float)m_timeLeft/animationTime;
					
					m_currentScale += (targetScale - m_currentScale) * percent;
					
					if (m_mode==0)
					{
						if (m_currentScale<targetScale)
						{
							m_currentScale=targetScale;
						}
					}
					else
					{
						if (m_currentScale>targetScale)
						{
							m_currentScale=targetScale;
						}
					}
				}
			}
			else
			{
				if (m_currentScale != 1f)
				{
					// Each frame covers about 95% of the gap to 1 and snaps within 0.01; from 1.05
					// one step gives about 1.0024, which then snaps to 1.
					m_currentScale += (1f - m_currentScale) / 1.05f;
					if (Math.Abs(m_currentScale-1)<0.01)
					{
						m_currentScale=1f;
					}
				}
				else
				{
					// Click fires only after the scale has returned to 1, not on the mouse event
					// itself.
					if (m_mode == 1)
					{
						Debug.Log("zoom button click event.");
						m_mode=-1;
						FireClick();
					}
				}
			}

		if( LInput.handleObject == null ||
				Parent.Modal && LInput.handleObject == Parent )
		{
			int mx				= LInput.MouseX;
			int my				= LInput.MouseY;

			if( LInput.MouseType == LMouseType.Down )
			{
				if( Bounds.Contains( new Vector2( mx, my ) ) == true )
				{
					LInput.handleObject		= this;
					m_isPressed				= true;
					
					// The shrink starts only from idle and only without AllInClicked; in that mode
					// a press animates nothing.
					if ( ! AllInClicked && m_mode != 0 && m_mode != 1 )
					{
						m_timeLeft = this.DownAnimationTime;
						m_mode=0;
					}
				}
			}
			else if( LInput.MouseType == LMouseType.Clicked )
			{
				if( Bounds.Contains( new Vector2( mx, my ) ) == true )
				{
					LInput.handleObject		= this;
					// Without AllInClicked a pressed click starts the grow phase once; with it,
					// each pressed click restarts the combined timer.
					if (!AllInClicked && m_mode!=1 && m_isPressed == true)
					{
						m_timeLeft = UpAnimationTime;
						m_mode=1;
					}
					else if (AllInClicked && m_isPressed==true)
					{
						m_timeLeft=DownAnimationTime+UpAnimationTime;
						m_mode=1;
					}
				}
			}
			else if( LInput.MouseType == LMouseType.Up )
			{
				m_isPressed					= false;
			}
			else if( LInput.MouseType == LMouseType.Pressed )
			{
				if( Bounds.Contains( new Vector2( mx, my ) ) == false )
				{
					m_isPressed				= false;
					if (m_mode == 0)
					{
						m_mode = -1;
					}
				}
			}
		}
	}

	/// <summary>
	/// 绘制之。每帧都会被调用。
	/// </summary>
	/// <param name="g">绘图系统实用工具的引用。</param>
	protected override void OnDraw( LGraphics g )
	{
		float bx = Parent.X + X;// X position of this button
		float by = Parent.Y + Y;// Y position of this button
		Bounds = new Rect( bx, by, m_normal.Width, m_normal.Height);

		LImage img = null;
		if (IsEnable)
		{
			img = m_isPressed ? m_pressed : m_normal;
		}
		else
		{
			if ( m_disenable == null )
				img = m_isPressed ? m_pressed : m_normal;
			else
				img = m_disenable;
		}

			// Keeps the scaled image centered on the unscaled rectangle: a 100-wide image at scale
			// 0.9 gives xf = bx + 5.
			float xf = bx - img.Width * ( m_currentScale- 1f ) / 2f;
			float yf = by - img.Height * ( m_currentScale- 1f ) / 2f;

			g.Draw( img, xf, yf, Color.white, m_origin, m_layerDepth, Vector2.one * m_currentScale, 0 );
		//绘制文字
		if ( ! string.IsNullOrEmpty( Text ))
		{
			if ( FontColor.a != 0 )
			{
				g.Text( Text, xf + (img.Width - m_textSize.x) / 2f,
				yf + (img.Height - m_textSize.y) / 2f );
			}				
		}
	}
	//-------------------------------------------------------------------------
	#endregion
}
