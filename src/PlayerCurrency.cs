/// <summary>
/// A currency the player holds; new players start with startAmount.
/// </summary>
public class PlayerCurrency : PlayerValue<long>
{
	public PlayerCurrency(string key, long startAmount) : base(key, startAmount)
	{
	}

	public long Balance
	{
		get { return Value; }
	}

	public void CreditAmount(long amount, string reason)
	{
		Value += amount;
	}
}
