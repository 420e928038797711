/// <summary>
/// Holds per-table settings that GameMdl fills in: direction, bonus card, deck state, stakes and
/// fees. A new instance starts clockwise with no bonus card.
/// </summary>
public class GameInfoMdl
{
	public const string BONUS_CARD_ACE = "A";
	public const string BONUS_CARD_KING = "K";

	public const int GAME_DIRECTION_CLOCKWISE = 1;
	public const int GAME_DIRECTION_COUNTER_CLOCKWISE = 0;

	public int gameDirection;
	public string bonusCard;
	public DeckInfoMdl deckInfo;
	public string tableName;
	public int type;
	public double rml;
	public double ante;
	public CardMdl gameDirectionCard;
	public double mjp_fee;
	public double game_jackpot;
	
	public GameInfoMdl()
	{
		deckInfo = new DeckInfoMdl();
		gameDirection = GAME_DIRECTION_CLOCKWISE;
		ante = 0.0f;
		rml = 0.0f;
		tableName = string.Empty;
		bonusCard = null;
		gameDirectionCard = null;
		mjp_fee = 0.0f;
	}

	/// <summary>
	/// Sum of ante and rml; for example, ante 5 with rml 1 gives 6.
	/// </summary>
	public double creditsToPlay
	{
		get
		{
			return ante + rml;
		}
	}

}
