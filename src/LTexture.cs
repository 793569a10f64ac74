/*
 * Wraps a Unity Texture2D with its size and reciprocal size, and builds one from file bytes. PNG
 * data is decoded; PVR data is loaded raw using the caller's width, height and format. A name
 * containing "point" picks point filtering, and PVR textures also record the name of a companion
 * alpha texture.
 */
using System.IO;
using UnityEngine;

public class LTexture
{
    public LTexture(Texture2D texture, bool isCompress = true)
    {
        IsCompress = isCompress;
        SwapTexture(texture);
    }

    public float OneOverWidth { get; private set; }

    public float OneOverHeight { get; private set; }

    public int Width { get; private set; }

    public int Height { get; private set; }

    public Texture2D Texture { get; private set; }

    public bool IsCompress { get; private set; }

    public bool IsDone
    {
        get;
        internal set;
    }

    public string AlphaTexture
    {
        get;
        set;
    }

    /// <summary>
    /// Recomputes the cached size and reciprocals from the new texture; a zero width or height
    /// makes the reciprocal infinite rather than throwing.
    /// </summary>
    public void SwapTexture(Texture2D texture)
    {
        Width = texture.width;
        Height = texture.height;
        OneOverWidth = 1f / texture.width;
        OneOverHeight = 1f / texture.height;
        Texture = texture;
    }

    /// <summary>
    /// Extension matching is case-sensitive, so a name ending in ".PNG" throws; width, height and
    /// format are used only on the PVR path.
    /// </summary>
    public static LTexture LoadByBytes(string name, int width, int height, TextureFormat format, byte[] bytes)
    {
        string extension = Path.GetExtension(name);
        if (extension == ".png")
        {
                Texture2D texture = new Texture2D(0, 0);
                // LoadImage resizes the 0×0 texture to the image's own size.
                texture.LoadImage(bytes);
                if (name.Contains("point"))
                    texture.filterMode = FilterMode.Point;
                else
                    texture.filterMode = FilterMode.Bilinear;
                return new LTexture(texture, false)
                {
                    IsDone = true
                };
        }
        else if (extension == ".pvr" || extension == ".apvr")
        {
            Texture2D texture = LoadPvrTexture(width, height, format,bytes);

            if (name.Contains("point"))
                texture.filterMode = FilterMode.Point;
            else
                texture.filterMode = FilterMode.Bilinear;

            return new LTexture(texture, false)
            {
                AlphaTexture = name.Substring(0, name.Length - 3) + "apvr",
                IsDone = true
            };
        }
        else
        {
            throw new System.Exception();
        }
    }

    public static Texture2D LoadPvrTexture(int width, int height, TextureFormat format,byte[] bytes)
    {
        // bytes must match this size and format with no mipmaps; Apply uploads the data, and the
        // point filter set here is replaced by LoadByBytes.
        Texture2D texture = new Texture2D(width, height, format, false, true);
        texture.LoadRawTextureData(bytes);
        texture.wrapMode = TextureWrapMode.Repeat;
        texture.filterMode = FilterMode.Point;
        texture.Apply();

        return texture;
    }
}

public struct LTextureWarpInfo
{
    public int Width
    {
        get;
        set;
    }

    public int Height
    {
        get;
        set;
    }

    public TextureFormat Format
    {
        get;
        set;
    }
}
