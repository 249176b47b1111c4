// Stand-in for the Unity engine's MaterialPropertyBlock: per-renderer shader values, kept by name.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Holds only colours here; Unity's block also holds floats, vectors, textures and matrices.
    /// </summary>
    public sealed class MaterialPropertyBlock
    {
        readonly Dictionary<string, object> m_Values = new Dictionary<string, object>();

        public MaterialPropertyBlock() { }
        internal MaterialPropertyBlock(MaterialPropertyBlock other) { CopyFrom(other); }
        internal void CopyFrom(MaterialPropertyBlock other) { m_Values.Clear(); if (other != null) foreach (var kv in other.m_Values) m_Values[kv.Key] = kv.Value; }

        public void SetColor(string name, Color value) => m_Values[name] = value;
        public Color GetColor(string name) => m_Values.TryGetValue(name, out var v) && v is Color c ? c : default;
    }
}
