/*
 * Parses the server's record of the most recent move from a pipe-separated string
 * "position|name|type|data|connects". Which fields get filled depends on the move type. Dump moves
 * also collect the cards laid down with the dump into connectsCardsDict, keyed by card id.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using UnityEngine;

public class GameLastMoveMdl
{
	public const string MOVE_TYPE_DUMP = "dump";
	public const string MOVE_TYPE_PICK = "pick";
	public const string MOVE_TYPE_ANTE = "ante";
	public const string MOVE_TYPE_ANTE_START = "ante-start";
	public const string MOVE_TYPE_CALL_SHOW = "call-show";
	public const string MOVE_TYPE_SHOW = "show";
	public const string MOVE_TYPE_LEAVE = "leave";
	public const string MOVE_TYPE_JOIN = "join";

	public const int PICK_DECK = 0;
	public const int PICK_DUMP = 1;

	public GameLastMoveMdl () { }

	public int position { get; set; }
	public string playerName { get; set; }
	public string moveType { get; set; }
	public double amount { get; set; }
	public string dump_card { get; set; }
	public string picked_card { get; set; }
	public int picked_from { get; set; }
	public bool fight { get; set; }
	public Dictionary<string,CardMdl> connectsCardsDict { get; private set; }
	public bool hasConnects
	{
		get
		{
			return ( connectsCardsDict != null && connectsCardsDict.Count > 0 ) ? true : false;
		}
	}

	public void processData( string dataStr )
	{
		// The connects dictionary is rebuilt on each call. dump_card, picked_card, picked_from and
		// amount keep their earlier values when the new move type does not set them.
		connectsCardsDict = new Dictionary<string, CardMdl>();
		string[] dataArr = dataStr.Split( '|' );
		int len = dataArr.Length;
		position = int.Parse( dataArr[ 0 ] );
		playerName = dataArr [ 1 ];
		moveType = dataArr [ 2 ];
		string moveData = string.Empty;
		if ( len > 3 )
		{
			moveData = dataArr[ 3 ];
		}

		fight = false;
		switch ( moveType )
		{
			case MOVE_TYPE_DUMP:
				dump_card = moveData;
				// process connects
				if ( len > 4 )
				{
					string connects = dataArr[ 4 ];
					processConnectsCards( connects );
				}
				break;
			case MOVE_TYPE_PICK:
				// Pick data is the source, a '-', then the card id. Any source other than "deck"
				// counts as the dump pile.
				string[] moveDataArr = moveData.Split( '-' );
				picked_from = ( moveDataArr[ 0 ] == "deck" ) ? PICK_DECK : PICK_DUMP;
				picked_card = moveDataArr[ 1 ];
				break;
			case MOVE_TYPE_ANTE:
			case MOVE_TYPE_ANTE_START:
				// Uses the invariant culture, so '.' is always the decimal separator.
				amount = double.Parse( moveData, CultureInfo.InvariantCulture );
				break;
			case MOVE_TYPE_CALL_SHOW:
				fight = true;
				break;
			default:
				// Types such as show, leave and join are only logged.
				Debug.Log( "========== GameLastMoveMdl | Not handling: " + moveType + " ===========" );
				break;
		}
	}

	private void processConnectsCards( string connectsSetsStr )
	{
		if ( connectsSetsStr != string.Empty )
		{
			// Sets are backtick-separated, and each set is "label:cards" with apostrophe-separated
			// ids. The label before the colon is ignored. An id that appears in more than one set
			// makes Dictionary.Add throw.
			string[] connectSetsArr = connectsSetsStr.Split( '`' );
			if ( connectSetsArr.Length > 0 )
			{
				foreach ( string connectSetStr in connectSetsArr )
				{
					string[] connectSetArr = connectSetStr.Split( ':' );
					if ( 
						connectSetArr.Length > 1 && 
						connectSetArr[ 1 ] != string.Empty 
					)
					{
						string[] connectCardsArr = connectSetArr[ 1 ].Split( '\'' ); 
						foreach ( string cardIdStr in connectCardsArr )
						{
							if ( 
								cardIdStr != string.Empty && 
								cardIdStr != CardMdl.FACEDOWN_CARD && 
								CardMdl.validCardId( cardIdStr ) 
							)
							{
								CardMdl oCard = new CardMdl();
								oCard.cardId = cardIdStr;
								connectsCardsDict.Add( cardIdStr, oCard );
							}
						}
					}
				}
			}
		}
	}
}
