using System.Collections.Generic;
using System.IO;
using System.Text.Json;

/// <summary>
/// The player's store: string values read from PlayerVault.json in the files folder at first use;
/// Save writes them back.
/// </summary>
public static class PlayerVault
{
	private static Dictionary<string, string> msValues;

	private static string FilePath
	{
		get { return Path.Combine(BundleVersionBindings.FilesDir, "PlayerVault.json"); }
	}

	private static Dictionary<string, string> Values
	{
		get
		{
			if (PlayerVault.msValues == null)
			{
				PlayerVault.msValues = File.Exists(PlayerVault.FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(PlayerVault.FilePath)) : new Dictionary<string, string>();
			}
			return PlayerVault.msValues;
		}
	}

	public static string GetString(string key, string defaultValue)
	{
		string value;
		return PlayerVault.Values.TryGetValue(key, out value) ? value : defaultValue;
	}

	public static void SetString(string key, string value)
	{
		PlayerVault.Values[key] = value;
	}

	/// <summary>
	/// Writes the file; there is no cloud copy here, so toCloud changes nothing.
	/// </summary>
	public static void Save(bool toCloud)
	{
		File.WriteAllText(PlayerVault.FilePath, JsonSerializer.Serialize(PlayerVault.Values));
	}
}
