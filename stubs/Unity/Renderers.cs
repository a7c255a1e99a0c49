// Stand-in for the Unity engine: Renderer and MeshRenderer as plain components recording what they are given, and
// ParticleSystem, whose Play does nothing (nothing is drawn).
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [NonSerialized] Material m_Material; // each renderer, and each clone, gets its own

        public int sortingOrder { get; set; }

        // Unity gives the renderer its own material on first use.
        public Material material
        {
            get
            {
                if (m_Material == null)
                {
                    m_Material = new Material();
                }
                return m_Material;
            }
            set { m_Material = value; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class ParticleSystem : Component
    {
        public void Play(bool withChildren)
        {
        }
    }
}
