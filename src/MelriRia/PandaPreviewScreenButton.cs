using System;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// A choice on the Panda machine preview screen; a press reports it.
	/// </summary>
	public class PandaPreviewScreenButton : MonoBehaviour
	{
		public tk2dUIItem m_UiItem;
		public Action<PandaPreviewScreenButton> onPress;

		void Awake()
		{
			m_UiItem.OnClick += () => { if (onPress != null) onPress(this); };
		}
	}
}
