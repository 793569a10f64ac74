using UnityEngine;

/// <summary>
/// 绘图步骤
/// </summary>
public class LGraphicsStep
{
	public LGraphicsStep()
	{
	}

	public LTexture Texture
	{
		get;
		set;
	}
	public LTexture AlphaTexture
	{
		get;
		set;
	}
	/// <summary>
	/// corresponds to the techincal UV position of Unity.
	/// </summary>
	public Vector2 TopLeftUV
	{
		get;
		set;
	}
	/// <summary>
	/// corresponds to the techincal UV position of Unity.
	/// </summary>
	public Vector2 BottomRightUV
	{
		get;
		set;
	}
	public Vector3[] Conrners
	{
		get;
		set;
	}
	public Color Tint
	{
		get;
		set;
	}
	public Color Tint2
	{
		get;
		set;
	}
	public int LayerDepth
	{
		get;
		set;
	}
}
