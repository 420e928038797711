/*
 * Holds one seated player's public details parsed from a pipe-separated string, with status flags
 * decoded by bit tests. GameMdl may later swap the parsed hand for the local player's private one
 * through setTongitsHand.
 */
using System;
using System.Globalization;
using UnityEngine;

public class GamePlayerMdl
{
	/// <summary>
	/// These are bit flags combined in statusVal. For example, 8448 is 8192 plus 256, so both
	/// folded and isBroke are true.
	/// </summary>
	public const int STATUS_FOLDED = 256;
	public const int STATUS_BROKE = 8388608;
	public const int STATUS_BROKE_OUT = 8192;

	public GamePlayerMdl () { }

	public int position { get; set; }
	public double worth { get; set; }
	public double bet { get; set; }
	public string playerName { get; set; }
	public int statusVal { get; set; }
	public int gender { get; set; }
	public int avatarId { get; set; }
	public string profilePicUrl { get; set; }
	public TongitsHandsMdl tongits_hand { get; private set; }
    public string tongits_hand_str { get; private set; }
	public bool folded
	{
		get
		{
			bool isFolded = false;
			// Zero or negative status values report not folded.
			if ( statusVal > 0 )
			{
				isFolded = ( ( statusVal & STATUS_FOLDED ) > 0 ) ? true : false;
			}

			return isFolded;
		}
	}

	public bool isBroke
	{
		get
		{
			bool isbroke = false;
			if ( statusVal > 0 )
			{
				// Either broke bit is enough.
				isbroke = ( ( statusVal & STATUS_BROKE ) > 0 || (statusVal & STATUS_BROKE_OUT) > 0 ) ? true : false;
			}

			return isbroke;
		}
	}

	public void processData( string dataStr )
	{
		// Fields are position, worth, bet, name, status, gender, hand and an optional avatar id
		// that defaults to 0; the first seven are required.
		string[] dataArr = dataStr.Split( '|' );
		position = int.Parse( dataArr [ 0 ] );
		worth = double.Parse( dataArr [ 1 ], CultureInfo.InvariantCulture );
		bet = double.Parse( dataArr [ 2 ], CultureInfo.InvariantCulture );
		playerName = dataArr [ 3 ];
		statusVal = int.Parse( dataArr [ 4 ] );
		gender = int.Parse( dataArr [ 5 ] );
		tongits_hand = new TongitsHandsMdl();
		tongits_hand.processData( dataArr [ 6 ] );
        tongits_hand_str = dataArr [ 6 ];
		avatarId = ( dataArr.Length > 7 ) ? int.Parse( dataArr [ 7 ] ) : 0;
	}

	public void setTongitsHand( TongitsHandsMdl t_hand )
	{
		tongits_hand = t_hand;
	}

	public int remainCards
	{
		get
		{
			// Counts the cards in playerFullPlayHand, returning 0 when any part of the chain is
			// missing.
			int cardCount = 0;
			if ( 
				tongits_hand != null && 
				tongits_hand.playerFullPlayHand != null && 
				tongits_hand.playerFullPlayHand.cards != null &&
				tongits_hand.playerFullPlayHand.cards.Count > 0
				)
			{
				cardCount = tongits_hand.playerFullPlayHand.cards.Count;
			}
			return cardCount;
		}
	}
}
