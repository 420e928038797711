/*
 * Models one playing card from a two-character id: the first character is the rank and the second
 * is the suit. Setting cardId does all the parsing and derives a point value, a rank order and a
 * suit order. An id that is empty, "__" or not two characters long marks the card facedown with
 * zero values. validCardId checks an id against the constants without building a card. The
 * CompareTo overloads order cards by point value, rank or suit.
 */
using System;
using System.Collections.Generic;

public class CardMdl : IComparable
{
	public const int SORT_TYPE_SUIT = 0;
	public const int SORT_TYPE_RANK = 1;

	public const string SUIT_SPADE = "S";
	public const string SUIT_HEART = "H";
	public const string SUIT_CLUB = "C";
	public const string SUIT_DIAMOND = "D";
	public const string RANK_ACE = "A";
	public const string RANK_2 = "2";
	public const string RANK_3 = "3";
	public const string RANK_4 = "4";
	public const string RANK_5 = "5";
	public const string RANK_6 = "6";
	public const string RANK_7 = "7";
	public const string RANK_8 = "8";
	public const string RANK_9 = "9";
	public const string RANK_10 = "T";
	public const string RANK_JACK = "J";
	public const string RANK_QUEEN = "Q";
	public const string RANK_KING = "K";

	public const string FACEDOWN_CARD = "__";

	/// <summary>
	/// Point value: ten and face cards count 10, ace counts 1, and other ranks count their number.
	/// </summary>
	public int val { get; protected set; }
	public int suitVal { get; protected set; }
	public int rankVal { get; protected set; }
	public bool facedown { get; protected set; }

	protected string _rank;
	protected string _suit;
	protected string _cardId;

	/// <summary>
	/// With a null argument the setter is skipped, so the card keeps zero values and facedown stays
	/// false.
	/// </summary>
	public CardMdl( string card = null )
	{
		if ( card != null )
		{
			cardId = card;
		}
	}

	public string cardId
	{
		get
		{
			return _cardId;
		}
		set
		{
			_cardId = value;
			// Example: "KH" gives rank "K", suit "H", val 10, suitVal 2 and rankVal 13. On the
			// facedown path, rank and suit keep whatever values they held before.
			if ( 
				_cardId != string.Empty && 
				_cardId != FACEDOWN_CARD && 
				_cardId.Length == 2 
			)
			{
				_rank = _cardId.Substring( 0, 1 );
				_suit = _cardId.Substring( 1, 1 );

				val = getVal();
				suitVal = getSuitVal();
				rankVal = getRankVal();

				facedown = false;
			}
			else
			{
				val = 0;
				suitVal = 0;
				rankVal = 0;
				facedown = true;
			}
		}
	}

	public string rank
	{
		get
		{
			return _rank;
		}
	}

	public string suit
	{
		get
		{
			return _suit;
		}
	}

	protected int getVal()
	{
		int val = 0;
		switch ( _rank )
		{
			case RANK_10:
			case RANK_JACK:
			case RANK_QUEEN:
			case RANK_KING:
				val = 10;
				break;
			case RANK_ACE:
				val = 1;
				break;
			default:
				val = int.Parse( _rank );
				break;
		}
		return val;
	}

	/// <summary>
	/// Suit order is spade 1, heart 2, club 3, diamond 4; any other suit gives 0.
	/// </summary>
	protected int getSuitVal()
	{
		int val = 0;

		switch ( _suit )
		{
			case SUIT_SPADE: val = 1;
				break;
			case SUIT_HEART: val = 2;
				break;
			case SUIT_CLUB: val = 3;
				break;
			case SUIT_DIAMOND: val = 4;
				break;
		}
		return val;
	}

	public string getSuitUnicode()
	{
		// An unrecognised suit falls through, and the stored letter is returned unchanged.
		string suit = _suit;
		switch ( _suit )
		{
			case SUIT_SPADE: suit = "♠";
				break;
			case SUIT_HEART: suit = "♥";
				break;
			case SUIT_DIAMOND: suit = "♦";
				break;
			case SUIT_CLUB: suit = "♣";
				break;
		}
		return suit;
	}

	/// <summary>
	/// Unlike getVal, face cards get distinct orders here: ten 10, jack 11, queen 12, king 13, and
	/// ace 1.
	/// </summary>
	protected int getRankVal()
	{
		int val = 0;
		switch ( _rank )
		{
			case RANK_10: val = 10;
				break;
			case RANK_JACK: val = 11;
				break;
			case RANK_QUEEN: val = 12;
				break;
			case RANK_KING: val = 13;
				break;
			case RANK_ACE: val = 1;
				break;
			default:
				val = int.Parse( _rank );
				break;
		}
		return val;
	}

	public static bool validCardId( string cardIdStr )
	{
		bool valid = false;
		List<string> allSuits = new List<string>();
		allSuits.Add( SUIT_SPADE );
		allSuits.Add( SUIT_HEART );
		allSuits.Add( SUIT_CLUB );
		allSuits.Add( SUIT_DIAMOND );

		List<string> allRanks = new List<string>();
		allRanks.Add( RANK_ACE );
		allRanks.Add( RANK_2 );
		allRanks.Add( RANK_3 );
		allRanks.Add( RANK_4 );
		allRanks.Add( RANK_5 );
		allRanks.Add( RANK_6 );
		allRanks.Add( RANK_7 );
		allRanks.Add( RANK_8 );
		allRanks.Add( RANK_9 );
		allRanks.Add( RANK_10 );
		allRanks.Add( RANK_JACK );
		allRanks.Add( RANK_QUEEN );
		allRanks.Add( RANK_KING );

		// Only length-2 ids can pass, and "__" counts as valid. Otherwise rank and suit must match
		// the constants exactly, so ten must be written "T" and lower-case letters fail.
		if ( cardIdStr.Length == 2 )
		{
			if ( cardIdStr == FACEDOWN_CARD )
			{
				valid = true;
			}
			else
			{
				string rank = cardIdStr.Substring( 0,1 );
				string suit = cardIdStr.Substring( 1,1 );
				valid = ( allRanks.IndexOf( rank ) >= 0 && allSuits.IndexOf( suit ) >= 0 ) ? true : false;
			}
		}
		return valid;
	}

	#region IComparable implementation

	public int CompareTo( object obj )
	{
		if ( obj is CardMdl )
		{
			// Cards are ordered by point value only, so ten, jack, queen and king compare equal;
			// any non-card argument compares as 0.
			return val.CompareTo( ( obj as CardMdl ).val );
		}
		return 0;
	}

	public int CompareTo( object obj, int type )
	{
		int val = 0;

		if ( obj is CardMdl )
		{
			// A type other than the two sort constants leaves the result at 0.
			switch ( type )
			{
				case SORT_TYPE_RANK:
					val = rankVal.CompareTo( ( obj as CardMdl ).rankVal );
					break;
				case SORT_TYPE_SUIT:
					val = suitVal.CompareTo( ( obj as CardMdl ).suitVal );
					break;
			}
		}
		return val;
	}

	#endregion
}
