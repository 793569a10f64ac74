// Stand-in for Unity's MonoBehaviour (the engine is not rebuilt): PlayerLoop calls its Start,
// FixedUpdate, Update and OnPostRender by name.
namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_started;

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }
}
