using System.Collections.Generic;

/// <summary>
/// 绘制图片对象的最小单位
/// 多个图片工厂公用一个图片集
/// 这里的图片工厂只能完全绘制一次小图
/// （如果相对于小图实行范围的显示与隐藏，则需啊哟在unity引擎里作这方面的专门考虑才会提现出减轻Framecost的意义）
/// </summary>
public class LImage
{
	/// <summary>
	/// 图片存放路径
	/// </summary>
	public string Inculde
	{
		get;
		internal set;
	}
	public bool IsSheetTexture
	{
		get;
		internal set;
	}
	/// <summary>
	/// 图片工厂列表
	/// </summary>
	public List<LImageSheet> Sheets
	{
		get;
		private set;
	}
	/// <summary>
	/// 图片宽度
	/// </summary>
	public int Width
	{
		get;
		internal set;
	}
	/// <summary>
	/// 图片高度
	/// </summary>
	public int Height
	{
		get;
		internal set;
	}
	/// <summary>
	/// 初始化
	/// </summary>
	public LImage()
	{
		Sheets = new List<LImageSheet>();
	}
}
