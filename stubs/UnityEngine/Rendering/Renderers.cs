// Stand-in for Unity's renderers: Renderer (enabled, materials, sorting order, shadow casting, bounds),
// MeshRenderer, SkinnedMeshRenderer, SpriteRenderer, TrailRenderer, and the Mesh asset. Nothing is
// drawn; the values the scripts set are kept and read back. As in Unity, reading `materials` or
// `material` swaps the renderer onto its own copies of the shared materials the first time.
using System;
using UnityEngine.Rendering;

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off = 0, On = 1 }

    public enum BlendMode { SrcAlpha = 5, OneMinusSrcAlpha = 10 }
}

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] Material[] m_Materials = new Material[0];
        [SerializeField] int m_SortingOrder;
        [SerializeField] ShadowCastingMode m_CastShadows = ShadowCastingMode.On;
        /// <summary>Which slots already hold this renderer's own copy.</summary>
        [NonSerialized] bool[] m_Instanced = new bool[0];

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        /// <summary>World bounds: no geometry is kept, so an empty box at the transform's position.</summary>
        public Bounds bounds => new Bounds(transform.position, Vector3.zero);
        public int sortingOrder { get => m_SortingOrder; set => m_SortingOrder = value; }
        public ShadowCastingMode shadowCastingMode { get => m_CastShadows; set => m_CastShadows = value; }

        /// <summary>The materials as they are (shared assets, or this renderer's copies once made).</summary>
        public Material[] sharedMaterials
        {
            get => (Material[])m_Materials.Clone();
            set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); m_Instanced = new bool[m_Materials.Length]; }
        }

        /// <summary>This renderer's own copies of its materials, made on first access.</summary>
        public Material[] materials
        {
            get
            {
                if (m_Instanced == null || m_Instanced.Length != m_Materials.Length) m_Instanced = new bool[m_Materials.Length];
                for (int i = 0; i < m_Materials.Length; i++)
                    if (!m_Instanced[i] && m_Materials[i] != null)
                    {
                        m_Materials[i] = new Material(m_Materials[i]) { name = m_Materials[i].name + " (Instance)" };
                        m_Instanced[i] = true;
                    }
                return (Material[])m_Materials.Clone();
            }
            set => sharedMaterials = value;
        }

        /// <summary>The first material, as this renderer's own copy; setting it replaces the first slot.</summary>
        public Material material
        {
            get { var m = materials; return m.Length > 0 ? m[0] : null; }
            set
            {
                if (m_Materials.Length == 0) { m_Materials = new Material[1]; m_Instanced = new bool[1]; }
                m_Materials[0] = value;
                if (m_Instanced == null || m_Instanced.Length != m_Materials.Length) m_Instanced = new bool[m_Materials.Length];
                m_Instanced[0] = false;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer { }

    public sealed class SpriteRenderer : Renderer
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] Color m_Color = Color.white;
        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public Color color { get => m_Color; set => m_Color = value; }
    }

    public sealed class TrailRenderer : Renderer
    {
        [SerializeField] bool m_Emitting = true;
        public bool emitting { get => m_Emitting; set => m_Emitting = value; }
    }

    public sealed class Mesh : Object { }
}
