/*
 * Declares a public string constant and five private static string-to-integer dictionaries, each
 * null until assigned.
 */
using System.Collections.Generic;

public partial class ConstantReelsDefinitions
{
	public const string VARIABLE = "VARIABLE";
	/// <summary>
	/// Static, so shared across all instances.
	/// </summary>
	private static Dictionary<string, int> cfl;
	private static Dictionary<string, int> cfm;
	private static Dictionary<string, int> cfn;
	private static Dictionary<string, int> cfo;
	private static Dictionary<string, int> cfp;
}
