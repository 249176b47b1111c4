namespace MelriRia
{
	/// <summary>
	/// The Panda lobby's lock layer: the Cleopatra layer (requirement tooltip, timed-unlock badge), whose text
	/// a trail machine can also set whole.
	/// </summary>
	public class PandaSlotsLobbyMachineLockLayer : CleopatraSlotsLobbyMachineLockLayer
	{
		public void SetLockLayerCompleteString(string text)
		{
			textComponent.text = text;
		}
	}
}
