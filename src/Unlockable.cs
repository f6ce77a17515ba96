/// <summary>
/// What a car is sold as: its model name and price in coins.
/// </summary>
[Serializable]
public class Unlockable
{
	public string modelName;

	public long price;
}
