// Stand-in for Unity's Texture2D (the engine is not rebuilt): nothing is rendered; LoadImage reads
// the size from the PNG header, LoadRawTextureData keeps the bytes.
namespace UnityEngine
{
    public class Texture2D : Object
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear) : this(width, height)
        {
            this.format = format;
        }

        public int width { get; private set; }

        public int height { get; private set; }

        public TextureFormat format { get; private set; }

        public FilterMode filterMode { get; set; }

        public TextureWrapMode wrapMode { get; set; }

        public byte[] rawData { get; private set; }

        /// <summary>
        /// Only data with a PNG signature is accepted, and its pixels are never decoded; Unity's
        /// LoadImage also loads JPG.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            if (data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G')
                return false;
            width = ReadBigEndian(data, 16);
            height = ReadBigEndian(data, 20);
            rawData = data;
            return true;
        }

        public void LoadRawTextureData(byte[] data)
        {
            rawData = data;
        }

        /// <summary>
        /// SetPixel and Apply are empty here, whereas Unity changes the pixel and Apply uploads it.
        /// </summary>
        public void SetPixel(int x, int y, Color color)
        {
        }

        public void Apply()
        {
        }

        static int ReadBigEndian(byte[] data, int offset)
        {
            return data[offset] << 24 | data[offset + 1] << 16 | data[offset + 2] << 8 | data[offset + 3];
        }
    }
}
