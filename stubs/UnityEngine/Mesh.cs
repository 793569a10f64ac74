// Stand-in for Unity's Mesh (the engine is not rebuilt): keeps what it is given.
namespace UnityEngine
{
    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; }

        public Color[] colors { get; set; }

        public Vector2[] uv { get; set; }

        public int[] triangles { get; set; }

        public void Clear()
        {
            vertices = new Vector3[0];
            colors = new Color[0];
            uv = new Vector2[0];
            triangles = new int[0];
        }
    }
}
