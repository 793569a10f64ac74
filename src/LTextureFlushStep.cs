/*
 * Single batched draw step that binds textures to a material and draws a mesh at once, using
 * identity projection and model matrices, so the mesh vertices must already be in clip space.
 * Dispose destroys only the mesh.
 */
using System;
using UnityEngine;

/// <summary>
/// 纹理批处理步骤实现
/// </summary>
internal class LTextureFlushStep : IDisposable, LIFlushStep
{
    public Material m_material;

    public Mesh m_mesh;

    public Texture2D m_texture;

    public Texture2D m_alphaTexture;


    public LTextureFlushStep()
    {
    }
    public LTextureFlushStep(Material material, Mesh mesh, Texture2D texture, Texture2D alpha)
    {
        m_material = material;
        m_mesh = mesh;
        m_texture = texture;
        m_alphaTexture = alpha;
    }
    //进行批绘制
    public void Draw()
    {
        GL.LoadProjectionMatrix(Matrix4x4.identity);
        m_material.mainTexture = m_texture;
        // The separate alpha texture is bound on every platform except iPhone.
        if (Application.platform != RuntimePlatform.IPhonePlayer)
        {
            m_material.SetTexture ("_AlphaMainTex", m_alphaTexture);
        }
        m_material.SetPass(0);
        Graphics.DrawMeshNow(m_mesh, Matrix4x4.identity);
    }

    public void Dispose()
    {
        m_mesh.Clear();
        UnityEngine.Object.DestroyObject(m_mesh);
    }
}
