// Stand-in for Unity's Touch (the engine is not rebuilt).
namespace UnityEngine
{
    public struct Touch
    {
        public TouchPhase phase { get; set; }

        public Vector2 position { get; set; }
    }
}
