using System.Collections;

public partial class GameSession
{
	/// <summary>
	/// Nothing sets a backup URL, so there is nothing to send.
	/// </summary>
	private IEnumerator DoBackupPlayerData()
	{
		yield break;
	}
}
