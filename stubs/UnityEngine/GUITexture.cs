// Stand-in for Unity's GUITexture (the engine is not rebuilt): nothing is drawn.
namespace UnityEngine
{
    public class GUITexture : Behaviour
    {
        public Rect pixelInset { get; set; }
    }
}
