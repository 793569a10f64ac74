// Stand-in for Unity's Behaviour (the engine is not rebuilt): PlayerLoop runs enabled ones only.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }
}
