/*
 * A clickable image button: OnUpdate rebuilds the hit rectangle each frame and turns LInput mouse
 * states into a pressed flag and the Click event. OnDraw paints the normal, pressed or disabled
 * image with centered text. Input counts only while no object owns LInput.handleObject, or while a
 * modal parent owns it, and a press inside the button claims it.
 */
using System;
using UnityEngine;

/// <summary>
/// 按钮。
/// </summary>
public class LButton :LComponentBase
{
	#region 字段
	//-------------------------------------------------------------------------
	public const int DEFAULT_ANIMATION_TIMER = 300;
	protected int			m_layerDepth;
	protected bool			m_isPressed;
	string					m_text;
	protected Vector2			m_textSize;
	protected LImage		m_normal	= null;
	protected LImage		m_pressed	= null;
	protected LImage		m_disenable	= null;
	bool					m_customRect;

	#endregion

	#region 构造函数
	//-------------------------------------------------------------------------
	public LButton( LFrmBase parent, LImage normal, LImage pressed, LImage disenable = null, int layerDepth = 0 ) :
			base( parent )
	{
		// Both images are required: Bounds takes its size from normal and OnDraw swaps in pressed,
		// so a null for either throws here.
		if (normal == null || pressed == null)
		{
			throw new System.Exception();
		}
		m_normal			= normal;
		m_pressed			= pressed;
		m_disenable			= disenable;
		m_layerDepth		= layerDepth;
		FontColor			= Color.white;

		// Bounds is in screen space, the parent's origin plus this component's offset, and
		// OnUpdate rebuilds it every frame so that moves take effect.
		float bx = Parent.X + X;
		float by = Parent.Y + Y;
		Bounds				= new Rect(bx, by, m_normal.Width, m_normal.Height);
	}

	#endregion

	#region 事件
	//-------------------------------------------------------------------------

	/// <summary>
	/// 当用户使用了鼠标点击按钮时，触发该事件。
	/// </summary>
	public event EventHandler		Click;

	#endregion

	#region 属性
	//-------------------------------------------------------------------------

	/// <summary>
	/// 返回当前鼠标左键是否按下在又弹起在按钮范围内。
	/// </summary>
	public bool IsPressed
	{
			get { return m_isPressed; }
	}

	/// <summary>
	/// 按钮上显示的文字。
	/// </summary>
	public string Text
	{
			get { return m_text; }
			set
			{
					// Remeasures only when the text changes; null or empty text gets a zero size.
					if( m_text != value )
					{
							m_text = value;
							if( string.IsNullOrEmpty( m_text ) )
									m_textSize = Vector2.zero;
							else
									m_textSize = LGraphics.MeasureString( m_text );
					}
			}
	}

	/// <summary>
	/// 按钮上文字的颜色。
	/// </summary>
	public Color FontColor
	{
		get;
		set;
	}

	/// <summary>
	/// 该按钮控件的区域，按钮依据此区域，进行鼠标单击交互。
	/// </summary>
	public Rect Bounds
	{
			get;
			protected set;
	}

	/// <summary>
	/// 离开按下态。
	/// </summary>
	public void LeavePressedState()
	{
		// Lets outside code cancel a press so that a following Clicked event inside Bounds does
		// not fire Click.
		m_isPressed=false;
	}

	/// <summary>
	/// 附属数据
	/// </summary>
	public object Tag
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
			// by default, i take the size from image.
			float bx = Parent.X + X;
			float by = Parent.Y + Y;

		Bounds = new Rect(bx, by, m_normal.Width, m_normal.Height);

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
							}
					}
					else if( LInput.MouseType == LMouseType.Clicked )
					{
							if( Bounds.Contains( new Vector2( mx, my ) ) == true )
							{
									// The press must have begun inside, so a press that started
									// elsewhere and was released here fires nothing.
									if( m_isPressed == true )
									{
										LInput.handleObject		= this;

											FireClick();
									}			
							}
					}
					else if( LInput.MouseType == LMouseType.Up )
					{
							m_isPressed					= false;
					}
					else if( LInput.MouseType == LMouseType.Pressed )
					{
							// Dragging out while held cancels the press, and moving back in does
							// not restore it, so that gesture gives no click.
							if( Bounds.Contains( new Vector2( mx, my ) ) == false )
							{
									m_isPressed				= false;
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
			if (IsEnable)
			{
				g.Draw( m_isPressed ? m_pressed : m_normal, bx, by, m_layerDepth );
			}
			else
			{
				// With no disabled image the normal or pressed image is drawn; the base Draw has
				// already put the graphics into grey mode for a disabled component.
				if( m_disenable == null )
					g.Draw( m_isPressed ? m_pressed : m_normal, bx, by, m_layerDepth );
				else
					g.Draw( m_disenable ,bx, by, m_layerDepth );
			}
		
			if (!string.IsNullOrEmpty( Text))
			{
				if (FontColor.a!=0)
				{
					// Centers the label on Bounds: a 100-wide button with 40-wide text puts the
					// text 30 to the right of Bounds.x.
					g.Text( Text, Bounds.x + ( Bounds.width - m_textSize.x ) / 2f,
						Bounds.y + ( Bounds.height - m_textSize.y ) / 2f, FontColor);
				}				
			}
	}

	/// <summary>
	/// 触发Click事件。
	/// </summary>
	protected void FireClick()
	{
			if( Click != null )
					Click( this, EventArgs.Empty );
	}

	//-------------------------------------------------------------------------
	#endregion
}
