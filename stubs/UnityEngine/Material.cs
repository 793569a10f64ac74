// Stand-in for Unity's Material (the engine is not rebuilt): SetPass makes it the one that
// Graphics.DrawMeshNow draws with.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        readonly Dictionary<string, Texture2D> m_textures = new Dictionary<string, Texture2D>();

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Shader shader { get; private set; }

        public Texture2D mainTexture { get; set; }

        public void SetTexture(string name, Texture2D texture)
        {
            m_textures[name] = texture;
        }

        public bool SetPass(int pass)
        {
            Graphics.s_current = this;
            return true;
        }
    }
}
