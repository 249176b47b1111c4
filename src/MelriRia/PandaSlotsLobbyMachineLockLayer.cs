namespace MelriRia
{
	// The Panda lobby's lock layer: the Cleopatra layer (requirement tooltip, timed-unlock badge), whose text
	// a trail machine can also set whole.
	public class PandaSlotsLobbyMachineLockLayer : CleopatraSlotsLobbyMachineLockLayer
	{
		public void SetLockLayerCompleteString(string text)
		{
			textComponent.text = text;
		}
	}
}
