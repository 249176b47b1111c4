using System;
using UnityEngine;

namespace MelriRia
{
	// A choice on the Panda machine preview screen; a press reports it.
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
