/*
 * Holds the current and previous GameState in statics, beside two enums.
 */
using UnityEngine;

	
public enum IncidentType
{	
	None = 0,
	dolphin,
	Bird,
	workerEngine,
	EngineBreak,
	roller,
	fishBomber,
	seagullBomb
}
	
public enum PropState
{
	None = 0,
	Balance,
	ClearDrop,
	LevelBomb,
	FirstPieceBomb
}

public class GameStateManager
{	
	public static GameState curGameState = GameState.None;
	 
	public static GameState preGameState;
	
	public static void SetGameState(GameState state)
	{
		// Setting the same state twice makes preGameState equal curGameState.
		preGameState = curGameState;
		curGameState = state;
	}
}
