/// <summary>
/// Tongits names shared by the table and the server: move ids, move groups, pile ids and seats.
/// </summary>
public class TongitsDictionary
{
	/// <summary>Card separator inside a move's details.</summary>
	public const string SEP_CRD = "'";

	/// <summary>Move ids; each equals the actions.OPTION_* number of its button.</summary>
	public enum ActionType
	{
		LEAVE = actions.OPTION_OPTOUT,
		ANTE = actions.OPTION_ANTE,
		PICK_DECK = actions.OPTION_PICK_DECK,
		PICK_DUMP = actions.OPTION_PICK_DUMP,
		DUMP = actions.OPTION_DUMP_CARD,
		CLOSE = actions.OPTION_MELD,
		SHOW = actions.OPTION_DRAW,
		FOLD = actions.OPTION_FOLD,
		FIGHT = actions.OPTION_FIGHT,
		MELD = actions.OPTION_TONGITS,
	}

	/// <summary>Keys of the next moves a table offers.</summary>
	public class ActionGroup
	{
		public const string ANTE = "ante";
		public const string PICK = "pick";
		public const string DUMP = "dump";
		public const string SHOW = "show";
	}

	/// <summary>Where a card comes from; CurrentHand is the player-cards mask of a hand.</summary>
	public enum PiledFrom
	{
		Deck = 0,
		DumpPile = 1,
		CurrentHand = TongitsHandMask.PLAYERS_CARDS_MASK,
	}

	/// <summary>Seats.</summary>
	public enum GameStatus
	{
		TP_A = 0,
		TP_B = 1,
		TP_C = 2,
	}

	public enum OpponentGap
	{
		PLR_VS_1 = 0,
	}
}
