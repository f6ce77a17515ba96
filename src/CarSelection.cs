/// <summary>
/// A car and the configuration the player chose for it.
/// </summary>
[Serializable]
public class CarSelection
{
	public PlayerCar car;

	public CarConfiguration configuration;
}
