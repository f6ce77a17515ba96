/*
 * Tables decoded by MicroJSON hold every number as a double. GetFloat and GetInt therefore accept
 * only double values, and they fall back to the default for a missing key or any other type.
 */
using System.Collections;

/// <summary>
/// Typed reads of decoded JSON, where numbers arrive as double.
/// </summary>
public static class HashtableExtensions
{
	public static bool HasAllKeys(this Hashtable table, params string[] keys)
	{
		foreach (string key in keys)
		{
			if (!table.ContainsKey(key))
			{
				return false;
			}
		}
		return true;
	}

	public static string GetString(this Hashtable table, string key, string defaultValue)
	{
		// A non-string value, such as a number, also yields the default.
		return table[key] as string ?? defaultValue;
	}

	public static float GetFloat(this Hashtable table, string key, float defaultValue)
	{
		return table[key] is double ? (float)(double)table[key] : defaultValue;
	}

	public static int GetInt(this Hashtable table, string key, int defaultValue)
	{
		// The cast truncates toward zero: 2.9 gives 2 and -2.9 gives -2.
		return table[key] is double ? (int)(double)table[key] : defaultValue;
	}
}
