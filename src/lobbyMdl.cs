
/// <summary>
/// Lobby counters for the number of games and the number of players.
/// </summary>
public class lobbyMdl
{
	public int GamesCount;
	public int PlayersCount;
}
