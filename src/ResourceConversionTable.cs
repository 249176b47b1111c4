using System.Collections.Generic;

/// <summary>
/// Lets a machine reuse another machine's assets. machineTagToAssetPrefixTable maps a machine tag
/// to (tag whose assets are used, suffix added to each asset name); soundRequestTagConversionTable
/// maps a sound request tag to the tag whose sounds are used. A tag without an entry loads its own
/// assets; no machine in this build shares another's.
/// </summary>
public static class ResourceConversionTable
{
	public static readonly Dictionary<string, KeyValuePair<string, string>> machineTagToAssetPrefixTable = new Dictionary<string, KeyValuePair<string, string>>();

	public static readonly Dictionary<string, string> soundRequestTagConversionTable = new Dictionary<string, string>();
}
