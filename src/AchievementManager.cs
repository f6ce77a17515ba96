using UnityEngine;

public class AchievementManager : MonoBehaviour
{
	private static string[] msEarned = new string[0];

	/// <summary>
	/// Reads the earned achievements, kept comma-separated in PlayerVault.
	/// </summary>
	public static void LoadFromVault()
	{
		AchievementManager.msEarned = PlayerVault.GetString("Achievements", string.Empty).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
	}
}
