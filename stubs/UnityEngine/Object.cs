// Stand-in for Unity's Object (the engine is not rebuilt): Destroy takes effect at the end of the
// frame, as in Unity.
namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }

        public HideFlags hideFlags { get; set; }

        public static void Destroy(Object obj)
        {
            PlayerLoop.QueueDestroy(obj);
        }

        public static void DestroyObject(Object obj)
        {
            Destroy(obj);
        }
    }
}
