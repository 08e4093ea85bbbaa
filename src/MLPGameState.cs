/// <summary>
/// Result of a multiplayer round; the codes travel between the players, and the receiver mirrors
/// each win to the loss 3 above it and back (GameCenterManager.cs).
/// </summary>
public enum MLPGameState
{
	Playing = 0,
	WinBySolve = 1,
	WinByResigned = 2,
	WinByDisconnected = 3,
	LoseBySolve = 4,
	LoseByResigned = 5,
	LoseByDisconnected = 6
}
