/// <summary>
/// The phases of one game, which the scene's state machine switches between.
/// </summary>
public enum GameState
{
	PreGame,
	Playing,
	GameOver
}
