/*
 * An odds parser for the challenge manager that ignores its JSON, reports CHALLENGE_MANAGER as
 * both name and data type, and returns a null identifier.
 */
using UnityEngine;
using UI.Popups;

namespace MelriRia
{
	public class ChallengeMangerOdds : ISideExperienceOdds, ISideExperienceOddsDebug
	{
		public void Parse(JSONObject jsonObject)
		{

		}

		public string getOddsUniqueName() {
			return SideExperienceDataType.CHALLENGE_MANAGER.ToString();
		}

		public SideExperienceDataType getDataType() {
			return SideExperienceDataType.CHALLENGE_MANAGER;
		}

		public string getOddsIdentifier()
		{
			return null;
		}
	}
}
