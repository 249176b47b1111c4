/*
 * Shows one inbox message and turns its claim and close presses into events that carry this
 * display, for the inbox to handle. DisplayMessage registers the display with the message's action
 * so a claimed gift's coins fly from here. The image loads from cache or web, and a failed load is
 * reported by event.
 */
using System;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// One message in the inbox list: shows its title, text, button label and image, and reports the claim and
	/// close buttons to the inbox.
	/// </summary>
	public class InboxMessageDisplay : MonoBehaviour
	{
		public event Action<InboxMessageDisplay> onClaim;
		public event Action<InboxMessageDisplay> onClose;
		public event Action<InboxMessageDisplay> onLoadImageFailed;

		[SerializeField] protected tk2dUIItem claimButton;
		[SerializeField] protected tk2dUIItem closeButton;
		[SerializeField] protected tk2dTextMesh buttonText;
		[SerializeField] tk2dTextMesh titleText;
		[SerializeField] tk2dTextMesh messageText;
		[SerializeField] Renderer imageRenderer;

		protected InboxMessage m_Message;

		public string id { get { return m_Message.id; } }

		public string type { get { return m_Message.type; } }

		void Awake()
		{
			init();
		}

		/// <summary>
		/// The button handlers are attached here from Awake, so a subclass that overrides init must
		/// call the base, or the claim and close buttons raise nothing.
		/// </summary>
		protected virtual void init()
		{
			claimButton.OnClick += claim;
			closeButton.OnClick += CloseButton_OnClick;
		}

		public virtual void DisplayMessage(InboxMessage message)
		{
			m_Message = message;
			message.action.RegisterMessageDisplay(this);
			// Each label is optional in the prefab, and an unassigned one is skipped.
			if (titleText) titleText.text = message.title;
			if (messageText) messageText.text = message.text;
			if (buttonText) buttonText.text = message.buttonText;
			if (!string.IsNullOrEmpty(message.imageUrl))
			{
				CachingManager.instance.LoadImageFromCacheOrWeb(message.imageUrl, this, (texture, sender) => loadImage(texture), sender =>
				{
					if (onLoadImageFailed != null) onLoadImageFailed(this);
				});
			}
		}

		public void loadImage(Texture2D texture)
		{
			if (imageRenderer) imageRenderer.material.SetTexture("_MainTex", texture);
		}

		protected void claim()
		{
			if (onClaim != null) onClaim(this);
		}

		protected void CloseButton_OnClick()
		{
			if (onClose != null) onClose(this);
		}
	}
}
