/// <summary>
/// The player's progress and reward settings, kept in PlayerVault; Synchronize saves them.
/// </summary>
public class PlayerData
{
	private static PlayerData msInstance;

	/// <summary>
	/// The start amount is read from GameSession when the singleton is built, and it applies only
	/// while the vault has no stored value under "Coins".
	/// </summary>
	public readonly PlayerCurrency Coins = new PlayerCurrency("Coins", GameSession.msStartCoinsAmount);

	public readonly PlayerCounter CoinsEarned = new PlayerCounter("CoinsEarned");

	public readonly PlayerItem Dynamite = new PlayerItem("Dynamite", GameSession.msStartDynamiteAmount);

	public readonly PlayerCounter GameTime = new PlayerCounter("GameTime");

	public readonly PlayerCounter GamesPlayed = new PlayerCounter("GamesPlayed");

	/// <summary>
	/// rewardsEnabled, rv_cra and rv_dra read as false and 0 until a value is stored under their
	/// keys.
	/// </summary>
	public readonly PlayerValue<bool> rewardsEnabled = new PlayerValue<bool>("rewardsEnabled", false);

	public readonly PlayerValue<long> rv_cra = new PlayerValue<long>("rv_cra", 0L);

	public readonly PlayerValue<long> rv_dra = new PlayerValue<long>("rv_dra", 0L);

	public readonly PlayerValue<string> TestDrive = new PlayerValue<string>("TestDrive", string.Empty);

	/// <summary>
	/// Built on first access, so the start amounts above take GameSession's values as they are at
	/// that moment.
	/// </summary>
	public static PlayerData Instance
	{
		get
		{
			if (PlayerData.msInstance == null)
			{
				PlayerData.msInstance = new PlayerData();
			}
			return PlayerData.msInstance;
		}
	}

	/// <summary>
	/// Setters only change the in-memory vault; this writes the whole vault to its file.
	/// </summary>
	public void Synchronize()
	{
		PlayerVault.Save(true);
	}
}
