using System.Globalization;

/// <summary>
/// A value of the player kept in PlayerVault under its key; the default until one is set.
/// </summary>
public class PlayerValue<T>
{
	private readonly string mKey;

	private readonly T mDefaultValue;

	public PlayerValue(string key, T defaultValue)
	{
		mKey = key;
		mDefaultValue = defaultValue;
	}

	public T Value
	{
		get
		{
			string stored = PlayerVault.GetString(mKey, null);
			return stored == null ? mDefaultValue : (T)Convert.ChangeType(stored, typeof(T), CultureInfo.InvariantCulture);
		}
		set
		{
			PlayerVault.SetString(mKey, Convert.ToString(value, CultureInfo.InvariantCulture));
		}
	}
}
