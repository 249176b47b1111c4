// Stand-in for the Unity engine's Material: keeps the shader values set on it by name (colours and vectors share one store, as in Unity); nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        Dictionary<string, Vector4> m_Vectors = new Dictionary<string, Vector4>();
        Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
        int m_Owner;

        // A blank material, like one whose shader has the usual white "_Color" tint.
        public Material() { m_Owner = GetInstanceID(); m_Vectors["_Color"] = Color.white; }

        public Material(Material source) { m_Owner = GetInstanceID(); name = source.name; CopyValues(source); }

        void CopyValues(Material source)
        {
            m_Floats = new Dictionary<string, float>(source.m_Floats);
            m_Vectors = new Dictionary<string, Vector4>(source.m_Vectors);
            m_Textures = new Dictionary<string, Texture>(source.m_Textures);
        }

        // A copy made by Instantiate gets its own values.
        void Own() { if (m_Owner != GetInstanceID()) { m_Owner = GetInstanceID(); CopyValues(this); } }

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }

        public void SetFloat(string name, float value) { Own(); m_Floats[name] = value; }
        public float GetFloat(string name) => m_Floats.TryGetValue(name, out float v) ? v : 0f;
        public void SetColor(string name, Color value) { Own(); m_Vectors[name] = value; }
        public Color GetColor(string name) => m_Vectors.TryGetValue(name, out Vector4 v) ? v : default(Vector4);
        public void SetVector(string name, Vector4 value) { Own(); m_Vectors[name] = value; }
        public Vector4 GetVector(string name) => m_Vectors.TryGetValue(name, out Vector4 v) ? v : default;
        public void SetTexture(string name, Texture value) { Own(); m_Textures[name] = value; }
        public Texture GetTexture(string name) => m_Textures.TryGetValue(name, out Texture v) ? v : null;
    }
}
