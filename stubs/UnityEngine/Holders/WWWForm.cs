// Stand-in for the Unity engine's WWWForm: form fields for a web request, readable by other stand-ins (Fields) and as a URL-encoded body (data).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class WWWForm
    {
        readonly Dictionary<string, string> m_Fields = new Dictionary<string, string>();

        public IReadOnlyDictionary<string, string> Fields => m_Fields;

        public void AddField(string fieldName, string value) => m_Fields[fieldName] = value;
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());

        public byte[] data => Encoding.UTF8.GetBytes(string.Join("&", m_Fields.Select(kv => Uri.EscapeDataString(kv.Key) + "=" + Uri.EscapeDataString(kv.Value ?? ""))));
    }
}
