/*
 * Holds an ad's image URL, target URL and display duration in seconds, defaulting to empty strings
 * and 5.
 */
using UnityEngine;

public class AdData
{
	public AdData()
	{
		ImageURL = string.Empty;
		AdURL = string.Empty;
		Duration_Sec = 5;		
	}
	 
	public string ImageURL
	{
		get;
		set;
	}

	public string AdURL
	{
		get;
		set;
	}

	public int Duration_Sec 
	{ 
		get; 
		set;
	}
}
