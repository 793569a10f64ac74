// Stand-in for Unity's Transform (the engine is not rebuilt).
namespace UnityEngine
{
    public class Transform : Component
    {
        public Vector3 position { get; set; }
    }
}
