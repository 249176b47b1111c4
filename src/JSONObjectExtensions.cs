/// <summary>
/// Safe reads from JSONObject: each Get*Safe follows a path of field names and returns false,
/// leaving the default value in its out parameter, when a field is missing or has another type.
/// </summary>
public static class JSONObjectExtensions
{
	/// <summary>
	/// Checks a single field with no path. It is false for a null object or a missing field, and
	/// otherwise compares only that field's own type.
	/// </summary>
	public static bool hasFieldOfType(this JSONObject json, string field, JSONObject.Type type)
	{
		if (json == null || !json.HasField(field))
		{
			return false;
		}
		JSONObject value = json.GetField(field);
		return value != null && value.type == type;
	}

	/// <summary>
	/// Every step needs the current value to be an OBJECT that holds the field. An empty path
	/// returns the object itself, which is true unless it is null. On failure value stays null,
	/// even when part of the path matched.
	/// </summary>
	public static bool GetFieldSafe(this JSONObject json, out JSONObject value, params string[] path)
	{
		value = null;
		JSONObject current = json;
		foreach (string field in path)
		{
			if (current == null || current.type != JSONObject.Type.OBJECT || !current.HasField(field))
			{
				return false;
			}
			current = current.GetField(field);
		}
		value = current;
		return value != null;
	}

	public static bool GetStringSafe(this JSONObject json, out string value, params string[] path)
	{
		JSONObject field;
		value = null;
		// GetOfType fails both for a broken path and for the wrong type, so a number stored as a
		// string reads as missing.
		if (!GetOfType(json, out field, JSONObject.Type.STRING, path))
		{
			return false;
		}
		value = field.str;
		return true;
	}

	public static bool GetFloatSafe(this JSONObject json, out float value, params string[] path)
	{
		JSONObject field;
		value = 0;
		if (!GetOfType(json, out field, JSONObject.Type.NUMBER, path))
		{
			return false;
		}
		value = (float)field.n;
		return true;
	}

	public static bool GetIntegerSafe(this JSONObject json, out int value, params string[] path)
	{
		JSONObject field;
		value = 0;
		if (!GetOfType(json, out field, JSONObject.Type.NUMBER, path))
		{
			return false;
		}
		// The cast truncates toward zero, so 2.9 reads as 2 and -2.9 as -2.
		value = (int)field.n;
		return true;
	}

	public static bool GetBoolSafe(this JSONObject json, out bool value, params string[] path)
	{
		JSONObject field;
		value = false;
		if (!GetOfType(json, out field, JSONObject.Type.BOOL, path))
		{
			return false;
		}
		value = field.b;
		return true;
	}

	/// <summary>
	/// All elements must be strings.
	/// </summary>
	public static bool GetStringArraySafe(this JSONObject json, out string[] value, params string[] path)
	{
		JSONObject field;
		value = null;
		if (!GetOfType(json, out field, JSONObject.Type.ARRAY, path))
		{
			return false;
		}
		string[] strings = new string[field.list.Count];
		for (int i = 0; i < strings.Length; i++)
		{
			// One non-string element fails the whole read. value then stays null rather than
			// holding a partial array.
			if (field.list[i].type != JSONObject.Type.STRING)
			{
				return false;
			}
			strings[i] = field.list[i].str;
		}
		value = strings;
		return true;
	}

	/// <summary>
	/// The short-circuit means value.type is read only after GetFieldSafe returned true, which
	/// guarantees value is not null.
	/// </summary>
	private static bool GetOfType(JSONObject json, out JSONObject value, JSONObject.Type type, string[] path)
	{
		return GetFieldSafe(json, out value, path) && value.type == type;
	}
}
