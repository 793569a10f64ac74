using UnityEngine;
/// <summary>
/// 组件基类。所有的UI组件都继承自该类。
/// </summary>
public abstract class LComponentBase : System.IDisposable
{
	#region 字段
	//-------------------------------------------------------------------------

	float					m_opacity	= 1.0f;
	bool					m_isEnable = true;
	bool					m_isVisual = true;
	#endregion

	#region 构造函数
	//-------------------------------------------------------------------------

	/// <summary>
	/// 构造函数。所有的UI组件都必须属于一个父窗体LFrmBase。
	/// </summary>
	public LComponentBase( LFrmBase parent )
	{
			Parent		= parent;
	}

	#endregion

	#region 属性
	//-------------------------------------------------------------------------

	/// <summary>
	/// 返回该组件被创建后所存活的毫秒数。
	/// 由Update()方法来刷新。
	/// </summary>
	public int ElapseMilliseconds
	{
			get;
			private set;
	}

	/// <summary>
	/// 该UI组件的不透明度。
	/// </summary>
	public float Opacity
	{
			get { return m_opacity; }
			set { m_opacity = value; }
	}
	/// <summary>
	/// 组件的缩放参数
	/// </summary>
	public virtual Vector2 Scale
	{
			get;
			set;
	}

	/// <summary>
	/// X坐标。
	/// </summary>
	public virtual float X
	{
			get;
			set;
	}

	/// <summary>
	/// Y坐标。
	/// </summary>
	public virtual float Y
	{
			get;
			set;
	}

	/// <summary>
	/// 获取该组件的父窗体。
	/// </summary>
	public LFrmBase Parent
	{
			get;
			private set;
	}

	/// <summary>
	/// 该组件使能。禁止状态下无法使用。
	/// </summary>
	public virtual bool IsEnable
	{
		get { return m_isEnable; }
		set { m_isEnable = value; }
	}
	/// <summary>
	/// 是否可见
	/// </summary>
	public virtual bool IsVisval
	{
		get { return m_isVisual;}
		set { m_isVisual=value;}
	}
	//-------------------------------------------------------------------------
	#endregion

	#region 方法
	//-------------------------------------------------------------------------

	/// <summary>
	/// 析构器。
	/// </summary>
	~LComponentBase()
	{
			Dispose();
	}

	/// <summary>
	/// 更新该UI组件的Logic。
	/// 注意：派生类务必要重写OnUpdate函数，而不是Update()。
	/// </summary>
	/// <param name="milliseconds">两帧之间的时间间隔。</param>
	public void Update( int milliseconds )
	{
			ElapseMilliseconds += milliseconds;

			if (IsEnable)
			{
				OnUpdate(milliseconds);
			}
			
	}

	/// <summary>
	/// 绘制该UI组件。
	/// </summary>
	/// <param name="g">绘图系统的引用。</param>
	public void Draw( LGraphics g )
	{
			g.Opacity = Opacity * Parent.Opacity;
			Draw( g, 0, 0 );
			g.Opacity = Parent.Opacity;
	}

	/// <summary>
	/// 绘制该UI组件。
	/// 注意：派生类务必要重写OnDraw函数，而不是Draw()。
	/// </summary>
	/// <param name="g">绘图系统的引用。</param>
	public void Draw( LGraphics g, float offsetX, float offsetY )
	{
		if (!IsVisval)
			return;
		if ( !IsEnable )
				g.Mode = LDrawMode.Grey;
			
			X += offsetX;
			Y += offsetY;
			OnDraw( g );
			X -= offsetX;
			Y -= offsetY;

			g.Mode = LDrawMode.Normal;	
	}

	/// <summary>
	/// 更新该UI组件的内部逻辑。
	/// 每帧都会被调用。
	/// </summary>
	/// <param name="milliseconds">两帧之间的时间间隔。</param>
	protected virtual void OnUpdate( int milliseconds )
	{
	}

	/// <summary>
	/// 绘制该UI组件的可视化外观。
	/// 每帧都会被调用。
	/// </summary>
	/// <param name="g">绘图系统的引用。</param>
	protected virtual void OnDraw( LGraphics g )
	{
	}

	/// <summary>
	/// 释放掉该组件所引用的图片及窗体。
	/// </summary>
	public virtual void Dispose()
	{
	}

	//-------------------------------------------------------------------------
	#endregion
}
