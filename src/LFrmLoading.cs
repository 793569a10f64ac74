/*
 * Full-screen busy overlay that claims LInput.handleObject on every update and draws a dimmed
 * backdrop with the loading image spinning about its centre.
 */
using UnityEngine;

/// <summary>
/// loading.
/// </summary>
public class LFrmLoading : LFrmBase
{
	private LImage m_loading;

	private int m_angle = 0;

	public LFrmLoading()
	{
		m_loading = LContent.LoadImage(LContent.PATH_UI + "floatmessage/Loading.png");
	}

	protected override void OnUpdate (int milliseconds)
	{
		LInput.handleObject = this;
		// Turns 8 degrees per update whatever the elapsed time, and wraps to 0 once past 360.
		m_angle += 8;
		if(m_angle>360)
		{
			m_angle=0;
		}
	}

	protected override void OnDraw (LGraphics g)
	{
		LPrimitives2D.FillRectangle(g, new Rect(-100,-100,Loader.LOGIC_WIDTH+200,Loader.LOGIC_HEIGHT+200),new Color(0,0,0,0.4f));
		g.Draw(m_loading,(Loader.LOGIC_WIDTH-m_loading.Width)/2,(Loader.LOGIC_HEIGHT-m_loading.Height)/2,Color.white,new Vector2(m_loading.Width/2,m_loading.Height/2),m_angle,Vector2.one);

	}
}
