// Stand-in for the Unity engine's TextAsset: a data file from the Resources folder (text and bytes).
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		private string m_Text;
		private byte[] m_Bytes;

		public TextAsset()
			: this(string.Empty)
		{
		}

		public TextAsset(string text)
		{
			m_Text = text ?? string.Empty;
		}

		internal TextAsset(byte[] bytes)
		{
			m_Bytes = bytes;
		}

		public string text
		{
			get { return m_Text ??= DecodeText(m_Bytes); }
		}

		public byte[] bytes
		{
			get { return m_Bytes ??= Encoding.UTF8.GetBytes(m_Text); }
		}

		private static string DecodeText(byte[] data)
		{
			bool bom = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF;
			return bom ? Encoding.UTF8.GetString(data, 3, data.Length - 3) : Encoding.UTF8.GetString(data);
		}
	}
}
