// Stand-in for Unity's Graphics (the engine is not rebuilt): nothing is rendered; each frame's
// DrawMeshNow calls are kept, with the texture of the material set last, so that the host can
// print what the last frame drew.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Graphics
    {
        internal static Material s_current;
        internal static readonly List<KeyValuePair<Texture2D, Mesh>> s_drawn = new List<KeyValuePair<Texture2D, Mesh>>();

        /// <summary>
        /// What the last frame drew: each mesh with the texture it was drawn with.
        /// </summary>
        public static IList<KeyValuePair<Texture2D, Mesh>> LastFrame { get { return s_drawn.AsReadOnly(); } }

        public static void DrawMeshNow(Mesh mesh, Matrix4x4 matrix)
        {
            var copy = new Mesh { vertices = mesh.vertices, colors = mesh.colors, uv = mesh.uv, triangles = mesh.triangles };
            s_drawn.Add(new KeyValuePair<Texture2D, Mesh>(s_current == null ? null : s_current.mainTexture, copy));
        }
    }
}
