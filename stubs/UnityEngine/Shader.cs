// Stand-in for Unity's Shader (the engine is not rebuilt): a name.
namespace UnityEngine
{
    public class Shader : Object
    {
        public static Shader Find(string name)
        {
            return new Shader { name = name };
        }
    }
}
