// Stand-in for Unity's Camera (the engine is not rebuilt): PlayerLoop calls OnPostRender on the
// objects that hold one; main is the first camera in the scene.
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public static Camera main
        {
            get { return PlayerLoop.Objects.Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null); }
        }
    }
}
