using System.Linq;
using UnityEngine;

public class PlayerCar : MonoBehaviour
{
	public static PlayerCar active;

	public Unlockable unlockable;

	public long coinsCollected;

	public string modelName
	{
		get { return unlockable.modelName; }
	}

	public void MakeActive()
	{
		PlayerCar.active = this;
	}

	/// <summary>
	/// True when some car of the game costs more than the player's coins.
	/// </summary>
	public static bool CanTestDriveCar()
	{
		return PlayerCar.TestDriveCars().Length > 0;
	}

	/// <summary>
	/// One of the cars the player can't afford, at random; null when there is none.
	/// </summary>
	public static PlayerCar PickRandomTestDriveCar()
	{
		PlayerCar[] cars = PlayerCar.TestDriveCars();
		return cars.Length == 0 ? null : cars[(int)(UnityEngine.Random.value * cars.Length)];
	}

	private static PlayerCar[] TestDriveCars()
	{
		long coins = PlayerData.Instance.Coins.Balance;
		return GameDataManager.Active.Cars.Where(car => car.unlockable.price > coins).ToArray();
	}
}
