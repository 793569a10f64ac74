// Stand-in for Unity's AudioSource (the engine is not rebuilt): nothing is played.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
    }
}
