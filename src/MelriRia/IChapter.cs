using System.Collections.Generic;

namespace MelriRia
{
	/// <summary>
	/// A chapter of the trail map: its challenge nodes, unlocked when the chapter before it is
	/// complete.
	/// </summary>
	public interface IChapter
	{
		int GetChapterIndex();
		bool isChapterComplete();
		void Create(bool lastChapterComplete, BonanzaChapterData chapter_data, Dictionary<string, BonanzaChallengeData> challenge_data);
		IChallengeNode[] GetChallengeNodes();
	}
}
