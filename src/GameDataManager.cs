using UnityEngine;

/// <summary>
/// The game's cars and the player's selection; MakeActive makes it the one the game uses.
/// </summary>
public class GameDataManager : MonoBehaviour
{
	private static GameDataManager msActive;

	[SerializeField]
	private PlayerCar[] m_Cars;

	[SerializeField]
	private CarSelection m_SelectedCar;

	public static GameDataManager Active
	{
		get { return msActive; }
	}

	public PlayerCar[] Cars
	{
		get { return m_Cars; }
	}

	public CarSelection SelectedCar
	{
		get { return m_SelectedCar; }
	}

	public void MakeActive()
	{
		msActive = this;
	}

	public PlayerCar SpawnCar(CarSelection selection, Vector3 position, Quaternion rotation)
	{
		return UnityEngine.Object.Instantiate(selection.car, position, rotation);
	}
}
