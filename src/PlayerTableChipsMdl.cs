
/// <summary>
/// Extends BasicGameMdl with a player's chip amount and total worth.
/// </summary>
public class PlayerTableChipsMdl : BasicGameMdl
{	
	public double amount;
	public double player_worth;
}
