/// <summary>
/// Items the player holds; new players start with startCount.
/// </summary>
public class PlayerItem : PlayerValue<long>
{
	public PlayerItem(string key, long startCount) : base(key, startCount)
	{
	}

	public long Count
	{
		get { return Value; }
	}

	/// <summary>
	/// Adds count items and takes the price from the currency; without a currency they are free.
	/// </summary>
	public void PurchaseItem(long count, PlayerCurrency currency, long price)
	{
		if (currency != null)
		{
			currency.CreditAmount(-price, "purchase");
		}
		Value += count;
	}
}
