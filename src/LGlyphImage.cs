/*
 * Adds a glyph's horizontal and vertical advance and bearing metrics to LImage; only code inside
 * the assembly can set them.
 */
using UnityEngine;

public class LGlyphImage : LImage
{
    public float HorizontalAdvance
    {
        get;
        internal set;
    }

    public float HorizontalBearingX
    {
        get;
        internal set;
    }

    public float HorizontalBearingY
    {
        get;
        internal set;
    }

    public float VerticalAdvance
    {
        get;
        internal set;
    }

    public float VerticalBearingX
    {
        get;
        internal set;
    }

    public float VerticalBearingY
    {
        get;
        internal set;
    }
}
