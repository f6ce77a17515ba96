/// <summary>
/// A running total of the player, such as the coins earned or the games played.
/// </summary>
public class PlayerCounter : PlayerValue<long>
{
	public PlayerCounter(string key) : base(key, 0L)
	{
	}

	public long TotalValue
	{
		get { return Value; }
	}

	public void AddAmount(long amount, string reason)
	{
		Value += amount;
	}
}
