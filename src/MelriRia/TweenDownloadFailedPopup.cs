/*
 * Tween-based download-failed popup. The graphics start at zero scale. Show grows them in over
 * half a second, holds for three seconds and shrinks them out, then destroys the popup and calls
 * the close callback. SetText fills the title and description components found in Awake.
 */
using System;

using MelriRia;
using UnityEngine;

namespace MelriRia
{
	public class TweenDownloadFailedPopup : MonoBehaviour, IDownloadFailedPopup
	{
		public GameObject titleTextObject;
		private ITextComponent _titleTextMesh;
		public GameObject descriptionTexObject;
		private ITextComponent _descriptionTextMesh;
		public GameObject popupGraphics;

		void Awake()
		{
			_descriptionTextMesh = (ITextComponent) descriptionTexObject.GetComponent(typeof(ITextComponent));
			_titleTextMesh = (ITextComponent) titleTextObject.GetComponent(typeof(ITextComponent));
			popupGraphics.transform.localScale = Vector3.zero;
		}

		void Start()
		{
		}

		public void Show(Action onPopupClose)
		{
			GoTweenChain popupChain = new GoTweenChain();

			GoTween scaleInTween = popupGraphics.transform.scaleTo(0.5f, Vector3.one);
			scaleInTween.easeType = GoEaseType.BackOut;
			popupChain.append(scaleInTween);

			popupChain.appendDelay(3f);

			GoTween scaleOutTween = popupGraphics.transform.scaleTo(0.5f, Vector3.zero);
			scaleOutTween.easeType = GoEaseType.BackIn;
			popupChain.append(scaleOutTween);

			popupChain.setOnCompleteHandler((tween) =>
			{
				// Unity's overloaded equality makes this false once the component is destroyed, so
				// a popup torn down mid-tween calls neither Destroy nor the callback.
				if (this != null)
				{
					Destroy(gameObject);
					onPopupClose();
				}
			});

			popupChain.play();
		}

		public void SetText(string titleText, string descriptionText)
		{
			_titleTextMesh.text = titleText;
			_descriptionTextMesh.text = descriptionText;
		}
	}
}
