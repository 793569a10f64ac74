/*
 * Filled rectangles, drawn through LGraphics with a one-pixel white texture that is also the alpha
 * texture LGraphics' flush binds. The first colour is the top's, the second the bottom's.
 */
using UnityEngine;

public static class LPrimitives2D
{
    private static LTexture m_white;

    private static LTexture White
    {
        get
        {
            if (m_white == null)
            {
                var texture = new Texture2D(1, 1);
                texture.SetPixel(0, 0, Color.white);
                texture.Apply();
                m_white = new LTexture(texture) { IsDone = true };
            }
            return m_white;
        }
    }

    public static void FillRectangle(LGraphics g, Rect rect, Color color, Color? color2 = null, int layerDepth = 0)
    {
        g.Draw(White, White, rect.x, rect.y, color, null, 0, new Vector2(rect.width, rect.height), layerDepth, null, color2);
    }

    public static void FillRectangle(LGraphics g, float x, float y, float width, float height, Color color)
    {
        FillRectangle(g, new Rect(x, y, width, height), color);
    }
}
