namespace MelriRia
{
	/// <summary>
	/// Put on each respin: how many respins are left counting this one, and whether it is the first.
	/// </summary>
	public class RespinsLeftResultData : ISideExperienceResultData
	{
		public RespinsLeftResultData(int numOfRespinsLeft, bool isFirstRespin)
		{
			NumOfRespinsLeft = numOfRespinsLeft;
			IsFirstRespin = isFirstRespin;
		}

		public int NumOfRespinsLeft { get; private set; }
		public bool IsFirstRespin { get; private set; }

		public SideExperienceDataType type { get { return SideExperienceDataType.RESPINS_LEFT; } }
	}
}
