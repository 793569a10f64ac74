/*
 * Base for screen windows: subclasses supply OnUpdate and OnDraw, and Update and Draw call them
 * only while IsVisable is true. Show and ShowDialog run the OnShowing check and then LoadResource
 * before marking the window visible, and ShowDialog also makes it modal. InternalClose takes the
 * reverse path through OnClosing, UnloadResource and OnClosed. The position, size and offset
 * setters keep a cached rectangle that Draw passes to the graphics object as the scale reference.
 * Opacity and Scale are applied around each draw and restored afterwards.
 */
using System;
using UnityEngine;

/// <summary>
/// 窗体基类
/// </summary>
public abstract class LFrmBase
{
	public event EventHandler<EventArgs> Closed;
    public float Opacity
    {
        get { return m_opacity; }
        set { m_opacity = value; }
    }
    public float Scale
    {
        get { return m_scale; }
        set { m_scale = value; }
    }
    private float m_opacity = 1f;
    private float m_scale = 1f;
    public int Width
    {
        get { return m_width; }
        set { m_width = value; ComputeBounds(); }
    }
    public int Height
    {
        get { return m_height; }
        set { m_height = value; ComputeBounds();  }
    }
    /// <summary>
    /// Total time passed to Update while visible; the shown code never resets it, so it keeps
    /// counting across hides and re-shows.
    /// </summary>
    public int ElapseMilliseconds { get; private set; }
    public float X
    {
        // Returns the stored position plus the integer offset, so changing OffsetX or OffsetY
        // moves the window and its bounds without touching the stored position.
        get { return m_x + OffsetX; }
        set { m_x = value; ComputeBounds();  }
    }
    public float Y
    {
        get { return m_y + OffsetY; }
        set { m_y = value; ComputeBounds();  }
    }
    private float m_x, m_y;
    private int m_width, m_height;
    /// <summary>
    /// X轴偏移
    /// </summary>
    public int OffsetX
    {
        get { return m_offsetX; }
        set { m_offsetX = value; ComputeBounds(); }
    }
    /// <summary>
    /// Y轴偏移
    /// </summary>
    public int OffsetY
    {
        get { return m_offsetY; }
        set { m_offsetY = value; ComputeBounds(); }
    }
    private int m_offsetX, m_offsetY;
    public bool Modal { get; internal set; }
    /// <summary>
    /// Rebuilt by every position, size and offset setter from the offset-adjusted X and Y; changing
    /// Opacity or Scale does not rebuild it.
    /// </summary>
    Rect m_bounds;
    protected LFrmBase()
    {
    }
    private void ComputeBounds()
    {
        m_bounds = new Rect(X, Y, Width, Height);
    }

    public void Update(int milliseconds)
    {
        if (IsVisable)
        {
            //如果是模态子窗体且当前无控件接管输入则接管输入
            if (Modal && LInput.handleObject == null)
                LInput.handleObject = this;
            ElapseMilliseconds += milliseconds;
            OnUpdate(milliseconds);
        }
    }
    public void Draw(LGraphics g)
    {
        if (IsVisable)
        {
            // A modal window first calls FillScreen with opacity forced to 1, then puts the
            // caller's opacity back before its own layer settings are applied.
            if (Modal)
            {
                var old = g.Opacity;
                g.Opacity = 1;
                g.FillScreen();
                g.Opacity = old;
            }
            //获取原比例值
            var oldOpacity = g.Opacity;
            var oldScale = g.Scale;
            var oldScaleRef = g.ScaleReference;
            //设置该层的比例值
            g.Scale = Scale;
            g.Opacity = Opacity;
            g.ScaleReference = m_bounds;
            //绘制分离
            OnDraw(g);
            // Text queued during OnDraw is flushed here, while this window's opacity, scale and
            // reference rectangle are still set.
            g.FlushTexts();
            //恢复之前的比例值
            g.Opacity = oldOpacity;
            g.Scale = oldScale;
            g.ScaleReference = oldScaleRef;
        }
    }
    /// <summary>
    /// 更新
    /// </summary>
    /// <param name="milliseconds">毫秒数</param>
    protected abstract void OnUpdate(int milliseconds);
    /// <summary>
    /// 绘制
    /// </summary>
    /// <param name="g">画笔</param>
    protected abstract void OnDraw(LGraphics g);
    /// <summary>
    /// 是否可见
    /// </summary>
    public bool IsVisable
    {
        get;
        set;
    }
    /// <summary>
    /// 显示非模态窗口 (主窗体)
    /// </summary>
    public void Show()
    {
        // If OnShowing returns false or LoadResource fails, the window keeps its previous state
        // and OnShowed does not run; OnLoaded is not called on this path either.
        if (OnShowing())
        {
            if (LoadResource())
            {
                Modal = false;
                IsVisable = true;
                OnShowed();
            }
        }
    }
    /// <summary>
    /// 显示模态窗口 (子窗体)
    /// </summary>
    public void ShowDialog()
    {
        if (OnShowing())
        {
            if (LoadResource())
            {
                Modal = true;
                IsVisable = true;
                OnShowed();
            }
        }
    }
    /// <summary>
    /// 窗体关闭
    /// </summary>
    public void Close()
    {
        // Only OnClosing runs here; hiding, UnloadResource and the Closed event happen in
        // InternalClose.
        if (OnClosing())
        {

        }
    }
    /// <summary>
    /// 内部显示事件调用
    /// </summary>
    internal void InternalShowed()
    {
        OnShowed();
    }
    internal void InternalClose()
    {
        if (OnClosing())
        {
            IsVisable = false;
            UnloadResource();
            OnClosed();
        }
    }
    /// <summary>
    /// 正在显示
    /// </summary>
    /// <returns></returns>
    protected virtual bool OnShowing() { return true; }
    /// <summary>
    /// 已显示
    /// </summary>
    protected virtual void OnShowed() { }
    /// <summary>
    /// 正在关闭
    /// </summary>
    /// <returns></returns>
    protected virtual bool OnClosing() { return true; }

    /// <summary>
    /// 加载完成
    /// </summary>
    protected internal virtual void OnLoaded() { }
    /// <summary>
    /// 关闭完成
    /// </summary>
    protected virtual void OnClosed()
    {
        // An override that does not call this base method keeps the Closed event from being
        // raised.
        if (Closed != null)
            Closed(this, EventArgs.Empty);
    }

    /// <summary>
    /// 卸载资源
    /// </summary>
    protected internal virtual void UnloadResource() { }
    /// <summary>
    /// 加载资源
    /// </summary>
    protected internal virtual bool LoadResource() { return true; }
}
