/*
 * Describes where one sprite sits in a sheet: the texture it names, its rectangle, offsets, pixel
 * size and draw scale, all settable only from inside the assembly.
 */
using UnityEngine;

public class LImageSheet
{
    public string TextureInculde
    {
        get;
        internal set;
    }

    public Rect Bounds
    {
        get;
        internal set;
    }

    public float X
    {
        get;
        internal set;
    }

    public float Y
    {
        get;
        internal set;
    }

    public int Width
    {
        get;
        internal set;
    }

    public int Height
    {
        get;
        internal set;
    }

    public Vector2 DrawScale
    {
        get;
        internal set;
    }
}
