// Stand-in for the Unity engine's Renderer: holds what the code sets (materials, property block, enabled); nothing is drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
        Material m_Material;
        int m_InstancedFor;
        MaterialPropertyBlock m_Block;

        public bool enabled { get; set; } = true;

        public Material sharedMaterial { get => m_Material; set { m_Material = value; m_InstancedFor = 0; } }

        // As in Unity, reading .material gives this renderer its own copy of the shared material (made once per renderer).
        public Material material
        {
            get
            {
                if (m_InstancedFor != GetInstanceID()) { m_Material = m_Material != null ? new Material(m_Material) { name = m_Material.name + " (Instance)" } : new Material(); m_InstancedFor = GetInstanceID(); }
                return m_Material;
            }
            set => sharedMaterial = value;
        }

        public void SetPropertyBlock(MaterialPropertyBlock properties) => m_Block = properties != null ? new MaterialPropertyBlock(properties) : null;
        public void GetPropertyBlock(MaterialPropertyBlock dest) => dest.CopyFrom(m_Block);

        // World-space box around what this renderer draws.
        public Bounds bounds => Bounds.ToWorld(transform, localBounds);
        protected virtual Bounds localBounds => new Bounds(Vector3.zero, Vector3.zero);
    }
}
