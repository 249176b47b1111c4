namespace MelriRia
{
	/// <summary>
	/// A cell a match-any wild landed on, with what it showed before.
	/// </summary>
	public class MatchAnySideExperienceSymbolData : ISideExperienceSymbolData
	{
		/// <summary>
		/// A regular wild or the special (dragon) wild.
		/// </summary>
		public enum matchExperienceType
		{
			REGULAR_WILD,
			SPECIAL_WILD,
		}

		public matchExperienceType experienceType;
		public bool identifierWasChanged;
		public string origItemIdentifier;
		public int origSymbolIdentifier;
		public Symbol symbol;

		public MatchAnySideExperienceSymbolData(matchExperienceType experienceType, bool identifierWasChanged, string origItemIdentifier, int origSymbolIdentifier)
		{
			this.experienceType = experienceType;
			this.identifierWasChanged = identifierWasChanged;
			this.origItemIdentifier = origItemIdentifier;
			this.origSymbolIdentifier = origSymbolIdentifier;
		}

		public SideExperienceDataType type { get { return SideExperienceDataType.MATCH_ANY_EXPERIENCE; } }
	}
}
