using System.Collections.Generic;

namespace MelriRia
{
	/// <summary>
	/// One entry of the player's inbox as the server sends it: {id, type, title, text, button_text, image, amount, ...}.
	/// </summary>
	public class InboxMessage
	{
		public string id;
		public string type;
		public string title;
		public string text;
		public string buttonText;
		public string imageUrl;
		public string discountPromoId;
		public IInboxAction action;

		public InboxMessage(JSONObject json)
		{
			json.GetStringSafe(out id, "id");
			json.GetStringSafe(out type, "type");
			json.GetStringSafe(out title, "title");
			json.GetStringSafe(out text, "text");
			json.GetStringSafe(out buttonText, "button_text");
			json.GetStringSafe(out imageUrl, "image");
			json.GetStringSafe(out discountPromoId, "discountpromoid");
			action = new InboxAction(type, json);
		}
	}
}
