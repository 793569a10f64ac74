/*
 * Queues 2D textured quads during a frame and turns them into one mesh per run of same-texture
 * quads. Callers bracket a frame with Begin and End (or CallDraw). Begin resets the pools and
 * rebuilds the logical-to-clip-space matrix when the screen size changes. Each Draw overload
 * applies scale, offset, opacity, rotation and the active clip, then records a pooled
 * LGraphicsStep. InternalEnd sorts the steps by layer depth and has InternalFlush pack each
 * same-texture run into a pooled Mesh wrapped in an LTextureFlushStep, which Flush later replays.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using AdvGame.Utils;

/// <summary>
/// 画布
/// 用于绘制图像
/// </summary>
public class LGraphics
{
	/// <summary>
	/// DPI刘海屏补偿基数
	/// </summary>
	public const float MIN_DPI = 1f;

	/// <summary>
	/// DPI刘海屏最大补偿值
	/// </summary>
	public const float MAX_DPI = 0.5619792f;

	/// <summary>
	/// 最开始设定的步骤数量
	/// </summary>
	const int INIT_SPRITE_COUNT = 256;

	public static readonly Rect EmptyRect = new Rect(0, 0, 0, 0);
	/// <summary>
	/// 屏幕宽高比
	/// </summary>
	public static float DPI = 0f;
	/// <summary>
	/// 屏幕实际可见区域
	/// </summary>
	public static float DPI_FIXED = 0f;
	/// <summary>
	/// Default FillScreen color when none is passed: black at half alpha.
	/// </summary>
	static readonly Color MASK_COLOR = new Color(0,0,0,0.5f);
	/// <summary>
	/// Changes how Draw rebuilds the corners of a clipped, unrotated quad; see the clip branch
	/// there.
	/// </summary>
	public static bool PageFold = false;
	public static Color DEBUG_GREEN_COLOR = new Color(0f, 1f, 0f, 0.35f);
	public static Color DEBUG_RED_COLOR = new Color(1f, 0f, 0f, 0.35f);
	/// <summary>
	/// Screen pixels per logical unit across the width, set in Begin; it stays -1 until the first
	/// Begin.
	/// </summary>
	public static float GuiScaleFactor = -1f;
	/// <summary>
	/// Set by Begin and cleared only by End; texture draws made while it is false are dropped.
	/// </summary>
	bool m_hasBegun;
	/// <summary>
	/// Radian angle of the last rotated draw, kept so that a repeat of the same angle reuses
	/// m_cachedRotationMatrix without recomputing sin and cos.
	/// </summary>
	double m_lastRotation;
	/// <summary>
	/// Null until the first Begin, which forces the first build of the projection matrix.
	/// </summary>
	Matrix4x4? m_cachedTransformMatrix;
	Matrix4x4? m_cachedRotationMatrix;
	/// <summary>
	/// Static, so every instance shares the matrix built by whichever instance's Begin last rebuilt
	/// it; InternalFlush multiplies each corner by it.
	/// </summary>
	static Matrix4x4 m_modelViewProjectionMatrix;
	/// <summary>
	/// Mesh draws built by InternalFlush; Begin clears the list and Flush replays it.
	/// </summary>
	List<LTextureFlushStep> m_flushSteps;
	/// <summary>
	/// Quads queued since the last End or CallDraw, in call order.
	/// </summary>
	List<LGraphicsStep> m_steps;
	/// <summary>
	/// Clip rectangles saved by nested Clip calls, restored one per EndClip.
	/// </summary>
	Stack<Rect> m_clipStack;

	/// <summary>
	/// Begin calls Restart on these pools before the frame's GetOne calls hand their objects out
	/// again.
	/// </summary>
	LObjectPool<Mesh> m_meshPool;
	LObjectPool<LGraphicsStep> m_stepPool;
	LObjectPool<LTextureFlushStep> m_flushPool;

	public LGraphics()
	{
		Init();
	}

	public Matrix4x4 MVP
	{
		get { return m_modelViewProjectionMatrix; }
	}

	/// <summary>
	/// INTERNAL USE ONLY
	/// </summary>
	public bool ScaleInCenter
	{
		get;
		internal set;
	}

	/// <summary>
	/// INTERNAL USE ONLY
	/// </summary>
	public float Opacity
	{
		get;
		internal set;
	}
	/// <summary>
	/// 缩放值，只影响x，y两点坐标，不影响缩放器材的尺寸
	/// </summary>
	public float Scale
	{
		get;
		internal set;
	}
	/// <summary>
	/// 相对于哪个矩形总进行缩放
	/// </summary>
	public Rect? ScaleReference
	{
		get;
		internal set;
	}

	/// <summary>
	/// 绘制模式
	/// </summary>
	public LDrawMode Mode
	{
		get;
		set;
	}

	/// <summary>
	/// Shader
	/// </summary>
	public Shader Shader
	{
		get;
		private set;
	}

	/// <summary>
	/// 几何图形
	/// </summary>
	public Mesh Mesh
	{
		get;
		private set;
	}

	/// <summary>
	/// 材质
	/// </summary>
	public Material Material
	{
		get;
		private set;
	}

	/// <summary>
	/// 变性矩阵
	/// </summary>
	public Matrix4x4 TransformMatrix
	{
		get;
		private set;
	}

	public static int DrawOffsetX
	{
		get;
		set;
	}

	public static int DrawOffsetY
	{
		get;
		set;
	}

	/// <summary>
	/// 释放
	/// </summary>
	public void Release()
	{
		// Destroys every pooled mesh plus the Mesh and Material, then nulls the collections, so a
		// later Begin would throw on the missing pools.
		foreach (var mesh in m_meshPool.GetAll())
			UnityEngine.Object.Destroy(mesh);
		UnityEngine.Object.Destroy(Mesh);
		UnityEngine.Object.Destroy(Material);

		m_steps = null;
		m_flushSteps = null;
		m_flushPool = null;
		m_stepPool = null;
		m_meshPool = null;
		m_clipStack = null;
		Shader = null;
		Material = null;
	}

	/// <summary>
	/// 初始化
	/// </summary>
	private void Init()
	{
		m_steps = new List<LGraphicsStep>();
		m_flushSteps = new List<LTextureFlushStep>();
		m_flushPool = new LObjectPool<LTextureFlushStep>(50);
		m_stepPool = new LObjectPool<LGraphicsStep>(500);
		m_meshPool = new LObjectPool<Mesh>(30);
		m_clipStack = new Stack<Rect>();
		TransformMatrix = Matrix4x4.identity;
		// The shader is chosen per platform; the Material built from it is assigned to every flush
		// step.
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			Shader = Shader.Find("IOS_SolidVertexColor");
		}
		else
			Shader = Shader.Find("SolidVertexColor");
		Mesh = new Mesh();
		// DontSave keeps this runtime mesh out of saved scenes; Release destroys it explicitly.
		Mesh.hideFlags = HideFlags.DontSave;
		Material = new Material(Shader);
		Mode = LDrawMode.Normal;
		// Scale 1 makes the LImage Draw skip reference scaling.
		Scale = 1f;
	}

	public void Clear(Color color)
	{
		GL.Clear(false, false, color);
	}

	/// <summary>
	/// 填充整个屏幕
	/// </summary>
	/// <param name="color"></param>
	/// <param name="color2"></param>
	public void FillScreen(Color? color = null, Color? color2 = null)
	{
		// Fills m_fillLogicBounds, which reaches past the logical area by delta on each side and
		// one unit vertically, so the side margins are masked too; color2 defaults to color,
		// giving a flat fill.
		Color c = (color != null) ? color.Value : MASK_COLOR;
		LPrimitives2D.FillRectangle(this, m_fillLogicBounds, c, color2 ?? c, 0);
	}

	/// <summary>
	/// 开始
	/// </summary>
	public void Begin()
	{
		m_hasBegun = true;
		// Text layering from FlushTexts restarts at zero every frame.
		layerBaseValue = 0;

		// Restart the pools before any GetOne this frame; emptying m_flushSteps means Flush
		// replays only this frame's meshes.
		m_stepPool.Restart();
		m_flushPool.Restart();
		m_meshPool.Restart();
		m_flushSteps.Clear();
		InternalBegin();
		// Needs a main camera; if Camera.main is null this line throws.
		Camera.main.transform.position = new Vector3(1f, -1f, -1f);
		// The projection is rebuilt only on the first Begin or after the screen size changes.
		if (!m_cachedTransformMatrix.HasValue || Screen.width != m_viewportWidth || Screen.height != m_viewprotHeight)
		{
			m_viewportWidth = Screen.width;
			m_viewprotHeight = Screen.height;
			// Width over height as floats, e.g. 1280x1024 gives 1.25.
			DPI = m_viewportWidth / m_viewprotHeight;
			DPI_FIXED = 1f;
			// At a ratio below 1 (taller than wide), DPI_FIXED stays 1; exactly 1 also gives 1
			// through the else branch.
			if (DPI < MIN_DPI)
			{
			}
			else
			{
				// The visible fraction shrinks as the ratio rises, floored at MAX_DPI: 1.25 gives
				// max(MAX_DPI, 0.75) = 0.75, while 1920x1080 (1.78) gives 0.22, so MAX_DPI wins.
				DPI_FIXED = Math.Max(MAX_DPI, MIN_DPI - (DPI - MIN_DPI));
			}

			// With a logical width of 960, 1280x1024 gives 960 / 1.25 / 0.75 = 1024 logical rows.
			Loader.LOGIC_HEIGHT = Loader.LOGIC_WIDTH / DPI / DPI_FIXED;
			m_logicBounds = new Rect(0, 0, Loader.LOGIC_WIDTH, Loader.LOGIC_HEIGHT);
			// Fill margin per side; DPI_FIXED 0.75 and width 960 give 180.
			float delta = DPI_FIXED * Loader.LOGIC_WIDTH / 4f;
			m_fillLogicBounds = new Rect(-delta, -1, Loader.LOGIC_WIDTH + delta * 2, Loader.LOGIC_HEIGHT + 2);
			m_screenBounds = new Rect(0, 0, m_viewportWidth, m_viewprotHeight);
			GuiScaleFactor = m_viewportWidth / Loader.LOGIC_WIDTH;
			Matrix4x4 ret = new Matrix4x4();
			// Because GuiScaleFactor is width / LOGIC_WIDTH, this is about 2 * DPI_FIXED /
			// LOGIC_WIDTH, so the logical width spans about 2 * DPI_FIXED clip units. The negative
			// y term makes logical y grow downward on screen.
			ret[0] = 2.0f * (m_viewportWidth > 0 ? DPI_FIXED / (m_viewportWidth - 1) : 0) * GuiScaleFactor;
			ret[5] = 2.0f * (m_viewprotHeight > 0 ? -DPI_FIXED / (m_viewprotHeight - 1) : 0) * GuiScaleFactor;
			ret[10] = 1f;
			ret[15] = 1f;
			ret[3] = -1f;
			ret[7] = 1f;
			ret[11] = -1f;
			m_cachedTransformMatrix = ret;
			// TransformMatrix is the identity set in Init, so the MVP equals the cached
			// projection.
			m_modelViewProjectionMatrix = m_cachedTransformMatrix.Value * TransformMatrix;
		}
	}
	void InternalBegin()
	{
	}

	/// <summary>
	/// Draws an LSprite.
	/// </summary>
	/// <param name="image">The drawn LImage instance.</param>
	/// <param name="x">The x-axis coordinate in logical space where the upper-left corner of the LImage will be drawn.</param>
	/// <param name="y">The y-axis coordinate in logical space where the upper-left corner of the LImage will be drawn.</param>
	/// <param name="layerDepth">A depth value used to sort sprites when drawn </param>
	public void Draw(LImage image, float x, float y, int layerDepth)
	{
		Draw(image, x, y, Color.white, layerDepth);
	}

	public void Draw(LImage image, float x, float y, Color color, int layerDepth, Color? color2 = null)
	{
		Draw(image, x, y, color, Vector2.zero, 0, Vector2.one, layerDepth, color2: color2);
	}

	/// <summary>
	/// find the path: LImage -> LImageSheet -> Texture
	/// </summary>
	/// <param name="image"></param>
	/// <param name="x">The x-axis coordinate in logical space where the upper-left corner of the LImage will be drawn.</param>
	/// <param name="y">The y-axis coordinate in logical space where the upper-left corner of the LImage will be drawn.</param>
	/// <param name="color"></param>
	/// <param name="origin"></param>
	/// <param name="rotation"></param>
	/// <param name="scale"></param>
	/// <param name="layerDepth"></param>
	/// <param name="sourceRectangle"></param>
	public void Draw(LImage image, float x = 0, float y = 0, Color? color = null, Vector2? origin = null, double rotation = 0, Vector2? scale = null, int layerDepth = 0, Rect? sourceRectangle = null, Color? color2 = null)
	{
		// A null image draws nothing. Only Sheets[0] is used, so an image with no sheets throws.
		if (image == null)
			return;
		//find the texture of image
		LImageSheet imageSheet = image.Sheets[0];
		LTexture texture = LContent.LoadTexture(imageSheet.TextureInculde);
		LTexture alphaTexture = LContent.LoadTexture(texture.AlphaTexture);
		// Saved because reference scaling may rewrite m_clipRect for this draw only; it is
		// restored at the end.
		Rect r = m_clipRect;
		if (Scale != 1f)
		{
			if (ScaleReference != null)
			{
				if (ScaleReference.Value.width > 0)
				{
					if (ScaleReference.Value.height > 0)
					{
						// Position scales about the reference's top-left: reference x 100, x 150
						// and Scale 2 give 100 + 50 * 2 = 200.
						x = ScaleReference.Value.x + (x - ScaleReference.Value.x) * Scale;
						y = ScaleReference.Value.y + (y - ScaleReference.Value.y) * Scale;
						// The active clip is scaled about the same point so that it stays aligned
						// with the moved image.
						if (m_enableClip)
						{
							m_clipRect = new Rect(
								ScaleReference.Value.x + (m_clipRect.xMin - ScaleReference.Value.x) * Scale,
								ScaleReference.Value.y + (m_clipRect.yMin - ScaleReference.Value.y) * Scale,
								m_clipRect.width * Scale,
								m_clipRect.height * Scale);
						}

					}
				}
			}
		}
		// Size scaling applies even without a reference: scale (1,1), Scale 2 and DrawScale
		// (0.5,0.5) give (1,1).
		scale = (scale == null ? Vector2.one : scale.Value) * Scale;
		scale = new Vector2(
			scale.Value.x * imageSheet.DrawScale.x,
			scale.Value.y * imageSheet.DrawScale.y);

		// For rotation, the pivot is shifted by the sheet's negative X and Y offset.
		if (rotation % 360 != 0)
		{
			origin = origin == null ? Vector2.zero : origin.Value;
			origin = new Vector2(-imageSheet.X + origin.Value.x, -imageSheet.Y + origin.Value.y);
		}

		Rect sourceRect;
		// sourceRectangle is relative to the sheet bounds; width and height are each clamped to
		// the smaller of the requested size and the bounds size.
		if (sourceRectangle != null)
		{
			sourceRect = new Rect(
				imageSheet.Bounds.x + sourceRectangle.Value.x,
				imageSheet.Bounds.y + sourceRectangle.Value.y,
				sourceRectangle.Value.width < imageSheet.Bounds.width ? sourceRectangle.Value.width : imageSheet.Bounds.width,
				imageSheet.Bounds.height < sourceRectangle.Value.height ? imageSheet.Bounds.height : sourceRectangle.Value.height);


			// The sheet's X and Y trim offset is scaled and added to the position.
			Draw(texture, alphaTexture, x + imageSheet.X * scale.Value.x, y + imageSheet.Y * scale.Value.y, color, origin, rotation, scale, layerDepth, sourceRect, color2);
		}
		else
		{
			Draw(texture, alphaTexture, x + imageSheet.X * scale.Value.x, y + imageSheet.Y * scale.Value.y, color, origin, rotation, scale, layerDepth, imageSheet.Bounds, color2);
		}
		m_clipRect = r;
	}

	/// <summary>
	/// Draws a texture.
	/// </summary>
	/// <param name="texture"></param>
	/// <param name="x"></param>
	/// <param name="y"></param>
	/// <param name="color"></param>
	/// <param name="origin"></param>
	/// <param name="rotation"></param>
	/// <param name="scale"></param>
	/// <param name="layerDepth"></param>
	/// <param name="sourceRectangle"></param>
	/// <param name="color2"></param>
	public void Draw(LTexture texture, LTexture alphaTexture, float x = 0, float y = 0, Color? color = null,
		Vector2? origin = null, double rotation = 0, Vector2? scale = null, int layerDepth = 0,
		Rect? sourceRectangle = null, Color? color2 = null)
	{
		// Draws are dropped outside Begin/End, with no texture, or while the texture is not yet
		// loaded.
		if (!m_hasBegun || texture == null || !texture.IsDone)
			return;
		// Adds the FlushTexts base, so later batches sort after earlier ones.
		layerDepth += layerBaseValue;
		x += DrawOffsetX;
		y += DrawOffsetY;
		color = color == null ? Color.white : color.Value;
		// color2 colors the bottom two corners; when omitted it equals color, giving a flat tint.
		color2 = color2 != null ? color2 : color;
		origin = origin == null ? Vector2.zero : origin.Value;
		scale = scale == null ? Vector2.one : scale.Value;
		// Defaults to the whole texture, so from here on sourceRectangle is never null.
		sourceRectangle = sourceRectangle != null ? sourceRectangle : new Rect(0, 0, texture.Width, texture.Height);
		// Opacity multiplies only the alpha of both tints.
		if (Opacity != 1)
		{
			color = new Color(color.Value.r, color.Value.g, color.Value.b, color.Value.a * Opacity);
			color2 = new Color(color2.Value.r, color2.Value.g, color2.Value.b, color2.Value.a * Opacity);
		}





		// Size in logical units is the source size times scale: 32x16 texels at scale 2 gives
		// 64x32.
		Vector2 bottomRight = new Vector2(x + sourceRectangle.Value.width * scale.Value.x,
			y + sourceRectangle.Value.height * scale.Value.y);

		//制图步骤结构
		LGraphicsStep step = m_stepPool.GetOne();
		//STEP.x y z w的图象轮廓
		step.Conrners = new Vector3[4];
		// Corner order is top-left, top-right, bottom-right, bottom-left, with y growing downward;
		// InternalFlush and the clip checks below rely on this order.
		step.Conrners[0] = new Vector3(x, y, 0);
		step.Conrners[1] = new Vector3(bottomRight.x, y, 0);
		step.Conrners[2] = new Vector3(bottomRight.x, bottomRight.y, 0);
		step.Conrners[3] = new Vector3(x, bottomRight.y, 0);

		// Tint goes to corners 0 and 1 and Tint2 to corners 2 and 3 (see InternalFlush).
		step.Tint = color.Value;
		step.Tint2 = color2.Value;
		//纹理素材
		step.Texture = texture;
		//透明图素材
		step.AlphaTexture = alphaTexture;
		step.LayerDepth = layerDepth;

		//UV标记
		//STEP.UV
		if (sourceRectangle != null)
		{
			// The v values are swapped between the two UVs: source (32,0,32,64) on a 128x64
			// texture gives TopLeftUV (0.25,1) and BottomRightUV (0.5,0).
			float left = sourceRectangle.Value.x;
			float top = sourceRectangle.Value.y;
			step.BottomRightUV = new Vector2((left + sourceRectangle.Value.width) * texture.OneOverWidth,
				top * texture.OneOverHeight);
			step.TopLeftUV = new Vector2(left * texture.OneOverWidth,
				(top + sourceRectangle.Value.height) * texture.OneOverHeight);
		}
		else
		{
			step.TopLeftUV = Vector2.zero;
			step.BottomRightUV = Vector2.one;
		}
		//制图角度（方向）
		var isRotate = rotation % 360 != 0;
		//几何运算式制图
		if (isRotate)
		{
			//角度转换为弧度
			rotation = (rotation / 360.0) * Math.PI * 2;

			//Save many caculations when using same rotation
			if (m_lastRotation != rotation || !m_cachedRotationMatrix.HasValue)
			{
				// Standard 2D rotation terms: 90 degrees becomes π/2, giving cos 0 and sin 1.
				Matrix4x4 m = Matrix4x4.identity;
				m[0] = (float)Math.Cos(rotation);
				m[1] = (float)Math.Sin(rotation);
				m[4] = -m[1];
				m[5] = m[0];
				m_cachedRotationMatrix = m;
				m_lastRotation = rotation;
			}

			var matrix = m_cachedRotationMatrix;
			// Each corner turns about the top-left plus origin; at 90 degrees the offset (10,0)
			// becomes (0,10), which is clockwise on screen.
			float dx = x + origin.Value.x;
			float dy = y + origin.Value.y;
			for (int i = 0; i < 4; i++)
			{
				Vector2 vertex = new Vector2(
					step.Conrners[i].x - dx,
					step.Conrners[i].y - dy);

				Vector2 result = new Vector2(vertex.x * matrix.Value[0] + vertex.y * matrix.Value[4] + matrix.Value[12],
					vertex.x * matrix.Value[1] + vertex.y * matrix.Value[5] + matrix.Value[13]);

				step.Conrners[i].x = result.x + dx;
				step.Conrners[i].y = result.y + dy;
			}
		}
		//矩形紧缩式制图（定位出矩形范围，对该范围进行剪裁）贴图显示要用的有效区域
		float left1 = step.Conrners[0].x;
		// Corners 0 and 2 bound the quad only when it is unrotated, which is why rotated quads
		// skip the clip and empty checks.
		float right1 = step.Conrners[2].x;
		float top1 = step.Conrners[0].y;
		float bottom1 = step.Conrners[2].y;
		//定位紧缩
		if (!isRotate)
		{
			if (m_enableClip)
			{
				bool needClip = false;
				int lClip = 0, tClip = 0, rClip = 0, bClip = 0;

				// Overhang on each side, truncated to whole units: a quad from x 90 to 150 with
				// clip xMin 100 gives lClip 10.
				if (left1 < m_clipRect.xMin)
				{
					lClip = (int)(m_clipRect.xMin - left1);
					needClip = true;
				}
				if (top1 < m_clipRect.yMin)
				{
					tClip = (int)(m_clipRect.yMin - top1);
					needClip = true;
				}
				if (right1 > m_clipRect.xMax)
				{
					rClip = (int)(right1 - m_clipRect.xMax);
					needClip = true;
				}
				if (bottom1 > m_clipRect.yMax)
				{
					bClip = (int)(bottom1 - m_clipRect.yMax);
					needClip = true;
				}

				if (needClip)
				{
					// The quad moves in by the left and top overhang while the source rectangle
					// loses the overhang of all four sides, e.g. 10 texels off the left at scale
					// 1.
					x += lClip;
					y += tClip;

					if (sourceRectangle == null)
					{
						sourceRectangle = new Rect(0, 0, texture.Width, texture.Height);
					}

					sourceRectangle = new Rect(sourceRectangle.Value.xMin + lClip, sourceRectangle.Value.yMin + tClip,
						sourceRectangle.Value.width - rClip - lClip, sourceRectangle.Value.height - bClip - tClip);

					bottomRight = new Vector2(x + sourceRectangle.Value.width * scale.Value.x,
						y + sourceRectangle.Value.height * scale.Value.y);
					// With PageFold the corners are inset once more by the left, top and right
					// amounts and pushed down by bClip; otherwise the trimmed rectangle is used as
					// is.
					if (PageFold)
					{
						step.Conrners[0] = new Vector3(x + lClip, y + tClip, 0);
						step.Conrners[1] = new Vector3(bottomRight.x - rClip, y + tClip, 0);
						step.Conrners[2] =
							new Vector3(bottomRight.x - rClip, bottomRight.y + bClip, 0);
						step.Conrners[3] = new Vector3(x + lClip, bottomRight.y + bClip, 0);
					}
					else
					{
						step.Conrners[0] = new Vector3(x, y, 0);
						step.Conrners[1] = new Vector3(bottomRight.x, y, 0);
						step.Conrners[2] = new Vector3(bottomRight.x, bottomRight.y, 0);
						step.Conrners[3] = new Vector3(x, bottomRight.y, 0);
					}
					// UVs are recomputed from the trimmed source rectangle with the same swapped-v
					// layout as above.
					float left2 = sourceRectangle.Value.x;
					float top2 = sourceRectangle.Value.y;
					step.BottomRightUV = new Vector2((left2 + sourceRectangle.Value.width) * texture.OneOverWidth,
						top2 * texture.OneOverHeight);
					step.TopLeftUV = new Vector2(left2 * texture.OneOverWidth,
						(top2 + sourceRectangle.Value.height) * texture.OneOverHeight);
					//重新计算定位范围（为了最小化表达区域）
					left1 = step.Conrners[0].x;
					right1 = step.Conrners[2].x;
					top1 = step.Conrners[0].y;
					bottom1 = step.Conrners[2].y;
				}
			}
		}
		//再次执行一次定位范围的局部检测，如果贴图显示的有效区域超过目标区域，那么返回不操作
		//脱离纹理制图的有效区域
		if ((!isRotate) && (left1 >= right1 || top1 >= bottom1))
		{
			// An unrotated quad clipped away entirely, or of zero size, is not queued.
			return;
		}
		m_steps.Add(step);
	}

	public void CenterText(string text, float x = 0, float y = 0, Color? color = null, Vector2? origin =
		null, double rotation = 0, Vector2? scale = null, int layerDepth = 110, Color? color2 = null)
	{
		// Centers on the unscaled measured size, because MeasureString ignores scale.
		if (string.IsNullOrEmpty(text))
			return;

		Vector2 size = MeasureString(text);
		Text(text,
			x - size.x / 2,
			y - size.y / 2,
			color,
			origin,
			rotation,
			scale,
			layerDepth,
			color2);
	}

	public void YCenterText(string text, float x = 0, float y = 0, Color? color = null, Vector2? origin =
		null, double rotation = 0, Vector2? scale = null, int layerDepth = 110, Color? color2 = null)
	{
		if (string.IsNullOrEmpty(text))
			return;

		Vector2 size = MeasureString(text);
	}

	/// <summary>
	/// Centers horizontally only; y stays the top edge.
	/// </summary>
	public void HCenterText(string text, float x = 0, float y = 0, Color? color = null, Vector2? origin =
		null, double rotation = 0, Vector2? scale = null, int layerDepth = 110, Color? color2 = null)
	{
		if (string.IsNullOrEmpty(text))
			return;

		Vector2 size = MeasureString(text);
		Text(text,
			x - size.x / 2,
			y,
			color,
			origin,
			rotation,
			scale,
			layerDepth,
			color2);
	}

	public void Text(string text, float x = 0, float y = 0, Color? color = null, Vector2? origin =
		null, double rotation = 0, Vector2? scale = null, int layerDepth = 110, Color? color2 = null)
	{
		if (string.IsNullOrEmpty(text))
			return;

		scale = scale == null ? Vector2.one : scale.Value;
		float left = x;
		//筛选每一个字符，获得对应的纹理，按照顺序进行绘制渲染
		int h = 0;
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			// Glyphs are looked up per character; a character with no glyph advances 10 unscaled
			// units and draws nothing.
			LGlyphImage glyphImage = LContent.LoadFontImage(c);
			if (glyphImage == null)
			{
				left = left + 10;
				continue;
			}
			else
			{
				Draw(glyphImage, left, y, color, origin, rotation, scale, layerDepth, color2: color2);
				// The advance scales with scale.x, so scale (2,1) doubles the letter spacing.
				left = left + glyphImage.HorizontalAdvance * scale.Value.x;
				if (h < glyphImage.Height)
					h = glyphImage.Height;
			}
		}
	}

	public void ImageText(string text, float x, float y, Dictionary<char, LImage> imgs, int layerDepth = 0, Color? color = null, Color? color2 = null, int space = 0)
	{
		if (string.IsNullOrEmpty(text))
			return;

		float left = x;
		int height = 0;
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			LImage image;
			// TryGetValue leaves image null for a character with no entry, which takes the 10-unit
			// gap below; a null dictionary throws here.
			imgs.TryGetValue(c, out image);
			if (image == null)
			{
				left = left + 10;
				continue;
			}
			else
			{
				Draw(image, left, y, color ?? Color.white, layerDepth, color2);
				// Advances by the image width plus space, with no scaling.
				left = left + image.Width + space;
				if (height < image.Height)
					height = image.Height;
			}
		}
	}

	/// <summary>
	/// Sums the glyph advances and takes the tallest glyph height, using the same 10-unit gap as
	/// Text. It does not guard against a null string.
	/// </summary>
	public static Vector2 MeasureString(string text)
	{
		float totalWidth = 0f;
		int totalHeight = 0;
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			LGlyphImage glyphImage = LContent.LoadFontImage(c);
			if (glyphImage == null)
			{
				totalWidth = totalWidth + 10;
				continue;
			}
			else
			{
				totalWidth = totalWidth + glyphImage.HorizontalAdvance;
				if (totalHeight < glyphImage.Height)
					totalHeight = glyphImage.Height;
			}
		}
		return new Vector2(totalWidth, totalHeight);
	}

	/// <summary>
	/// The first Clip sets both the active clip and m_lastClipRect. Nested calls push the current
	/// clip and clamp to m_lastClipRect: with outer (0,0,100,100), a call of (-10,20,50,200)
	/// becomes (0,20,50,80).
	/// </summary>
	public void Clip(int x, int y, int width, int height)
	{
		if (m_enableClip)
		{
			m_clipStack.Push(m_clipRect);
			if (x < m_lastClipRect.x)
				x = (int)m_lastClipRect.x;
			if (y < m_lastClipRect.y)
				y = (int)m_lastClipRect.y;
			if (x + width > m_lastClipRect.xMax)
				width = (int)(m_lastClipRect.xMax - x);
			if (y + height > m_lastClipRect.yMax)
				height = (int)(m_lastClipRect.yMax - y);
			m_clipRect = new Rect(x, y, width, height);
		}
		else
		{
			m_lastClipRect = m_clipRect = new Rect(x, y, width, height);
			m_enableClip = true;
		}
		//Clip函数固定了剪切的逻辑尺寸，那么实际尺寸应该对应目前实际DPI修正后的屏幕尺寸

		float delta = (1f - DPI_FIXED) * Screen.width / 2;
		// Maps logical units onto the centered DPI_FIXED share of the screen width, offset by
		// delta, half the unused width.
		int cX = (int)(x / Loader.LOGIC_WIDTH * Screen.width * DPI_FIXED + delta);
		int cY = (int)(y / Loader.LOGIC_HEIGHT * Screen.height);
		float cWidth = width / Loader.LOGIC_WIDTH * (Screen.width - delta * 2);
		float cHeight = height / Loader.LOGIC_HEIGHT * Screen.height;
		m_screenClipRect = new Rect(cX, cY, cWidth, cHeight);
	}

	/// <summary>
	/// Pops the clip saved by a nested Clip; with nothing saved, it turns clipping off, which is
	/// also what ends the outermost Clip.
	/// </summary>
	public void EndClip()
	{
		if (m_clipStack.Count > 0)
			m_clipRect = m_clipStack.Pop();
		else
		{
			m_enableClip = false;
		}
	}

	/// <summary>
	/// Packs steps[offset .. offset+count) into one pooled mesh, projecting the corners on the CPU.
	/// It assumes the texture of the run's first step for all of them.
	/// </summary>
	void InternalFlush(int offset, int count, List<LGraphicsStep> steps)
	{
		if (count == 0)
		{
			return;
		}

		m_triangles_buffer_offset = 0;
        int vertexIndex = 0;
		//flush的次数根据texture来进行
		var mesh = m_meshPool.GetOne();
        mesh.Clear();
		Vector3[] mesh_vertices = new Vector3[count * 4];
		Color[] mesh_colors = new Color[count * 4];
		Vector2[] mesh_uvs = new Vector2[count * 4];
		int[] mesh_indices = new int[count * 6];

		//根据texture，依次进行单次渲染
		LTexture lastTexture = steps[offset].Texture;
		LTexture lastTextureB = steps[offset].AlphaTexture;
		for (int j = 0; j < count; j++)
		{
			LGraphicsStep step = steps[offset + j];
			Color tint = step.Tint;
			Color tint2 = step.Tint2;

			// Equals vertexIndex at the start of each pass; the indices below count from it.
			var startIndex = j * 4;
			// Top Left Vertex
			mesh_vertices[vertexIndex] = (Vector3)(m_modelViewProjectionMatrix * (Vector4)step.Conrners[0]);
			mesh_colors[vertexIndex] = tint;
			// The top corners take the v of BottomRightUV and the bottom corners that of
			// TopLeftUV, undoing the swap made in Draw.
			mesh_uvs[vertexIndex] = new Vector2(step.TopLeftUV.x, step.BottomRightUV.y);
			vertexIndex++;

			// Top Right Vertex   
			mesh_vertices[vertexIndex] = (Vector3)(m_modelViewProjectionMatrix * (Vector4)step.Conrners[1]);
			mesh_colors[vertexIndex] = tint;
			mesh_uvs[vertexIndex] = new Vector2(step.BottomRightUV.x, step.BottomRightUV.y);
			vertexIndex++;

			// Bottom Right Vertex
			mesh_vertices[vertexIndex] = (Vector3)(m_modelViewProjectionMatrix * (Vector4)step.Conrners[2]);
			mesh_colors[vertexIndex] = tint2;
			mesh_uvs[vertexIndex] = new Vector2(step.BottomRightUV.x, step.TopLeftUV.y);
			vertexIndex++;

			// Bottom Left Vertex
			mesh_vertices[vertexIndex] = (Vector3)(m_modelViewProjectionMatrix * (Vector4)step.Conrners[3]);
			mesh_colors[vertexIndex] = tint2;
			mesh_uvs[vertexIndex] = new Vector2(step.TopLeftUV.x, step.TopLeftUV.y);
			vertexIndex++;

			// Two triangles per quad, 0-2-3 and 0-1-2; for the second quad (j = 1) that is 4,6,7
			// and 4,5,6.
			mesh_indices[m_triangles_buffer_offset++] = startIndex + 0;
			mesh_indices[m_triangles_buffer_offset++] = startIndex + 2;
			mesh_indices[m_triangles_buffer_offset++] = startIndex + 3;
            											  
			mesh_indices[m_triangles_buffer_offset++] = startIndex + 0;
			mesh_indices[m_triangles_buffer_offset++] = startIndex + 1;
			mesh_indices[m_triangles_buffer_offset++] = startIndex + 2;
		}

		mesh.vertices = mesh_vertices;
		mesh.colors = mesh_colors;
		mesh.uv = mesh_uvs;
		mesh.triangles = mesh_indices;
		// The flush step pairs the mesh with the Unity textures behind the run's LTextures and the
		// Material.
		var flushStep = m_flushPool.GetOne();
		flushStep.m_texture = lastTexture.Texture;
		flushStep.m_alphaTexture = lastTextureB.Texture;
		flushStep.m_mesh = mesh;
		flushStep.m_material = Material;
		m_flushSteps.Add(flushStep);
	}

	public void FlushTexts()
	{
		// Later draws gain 10000 depth, e.g. depth 110 sorts as 10110, above earlier draws as long
		// as their depths stay below that.
		layerBaseValue += 10000;
	}

	public void End()
	{
		// Builds the flush steps and then stops accepting draws until the next Begin.
		InternalEnd();
		m_hasBegun = false;
	}

	public void CallDraw()
	{
		// Builds the flush steps like End but keeps m_hasBegun set, so more draws can follow and
		// add further flush steps this frame.
		InternalEnd();
	}

	public void Flush()
	{
		// Replays in build order, which is ascending layer depth; it can be repeated until the
		// next Begin clears the list.
		foreach (LTextureFlushStep step in m_flushSteps)
		{
			step.Draw();
		}
	}

	void InternalEnd()
	{
		//分批整合并渲染的开始的编号
		int start_index = 0;
		//先根据LayerDepth来进行排序
		List<LGraphicsStep> temp = m_steps.OrderBy(X => X.LayerDepth).ToList();
		for (int i = 0; i < temp.Count; i++)
		{
			LGraphicsStep step = temp[i];
			//如果没有到结尾
			if (i != temp.Count - 1)
			{
				LGraphicsStep next_step = temp[i + 1];
				//如果下一个步骤不是同一个纹理
				if (step.Texture != next_step.Texture)
				{//处理上一个
					InternalFlush(start_index, i - start_index + 1, temp);
					start_index = i + 1;
				}
				continue;
			}
			//获得结尾步骤
			InternalFlush(start_index, i - start_index + 1, temp);
		}
		// Clears the queue so that a following CallDraw or End builds only new draws.
		m_steps.Clear();
	}

	/// <summary>
	/// Active clip in logical units; m_lastClipRect holds the outermost one that nested clips are
	/// clamped to.
	/// </summary>
	Rect m_clipRect;
	Rect m_lastClipRect;
	Rect m_screenClipRect;
    int m_triangles_buffer_offset;
    Rect m_screenBounds;
	//逻辑尺寸范围
	Rect m_logicBounds;
	/// <summary>
	/// FillScreen area, including the side margins.
	/// </summary>
	Rect m_fillLogicBounds;
	/// <summary>
	/// Floats, so the ratio in Begin uses float division.
	/// </summary>
	float m_viewportWidth;
	float m_viewprotHeight;
	/// <summary>
	/// Reset by Begin, raised by FlushTexts, added to every draw's depth.
	/// </summary>
	int layerBaseValue;

	/// <summary>
	/// True from the first Clip until an EndClip finds the clip stack empty.
	/// </summary>
	bool m_enableClip;

}
