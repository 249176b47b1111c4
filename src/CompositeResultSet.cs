/*
 * Holds one ResultSet per child machine, in the same order as the composite's child views, plus a
 * growing list of side-experience result data.
 */
using System.Collections.Generic;
using MelriRia;


/// <summary>
/// Basic CompositeResultSet for handling and displaying spin results.
/// </summary>
public class CompositeResultSet 
{
	public List<ResultSet> resultSets;
	
 	private List<ISideExperienceResultData> sideExperiencesResultData;
	
	public CompositeResultSet ()
	{
		this.resultSets = new List<ResultSet>();
		this.sideExperiencesResultData = new List<ISideExperienceResultData>();
	}

	public void AddSideExperienceResultData (ISideExperienceResultData sideExperienceResultData)
	{
		this.sideExperiencesResultData.Add(sideExperienceResultData);
	}

	public List<ISideExperienceResultData> GetSideExperiencesResultData ()
	{
		// Returns the live list, not a copy, so callers' changes alter this set.
		return this.sideExperiencesResultData;
	}

}
